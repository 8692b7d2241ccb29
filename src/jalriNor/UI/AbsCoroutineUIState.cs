/*
 * Adapts coroutine-based UI state transitions to the callback-style AbsUIState contract. Each
 * public PushIn, PushOut, PopIn or PopOut override starts a wrapper coroutine on the Handler
 * singleton and returns at once. The wrapper calls onStart, marks the state unavailable, steps the
 * subclass's IEnumerator overload to its end, then marks it available again and calls onFinish.
 * While the state is unavailable, AbsUIManager refuses to start any transition in which this state
 * is current or the target, so the flag keeps transitions from overlapping.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using jalriNor.Unity;

namespace jalriNor.UI
{
    public abstract class AbsCoroutineUIState : AbsUIState
    {
        /// <summary>
        /// Fixed when constructed and returned unchanged by Key, which AbsUIManager reads as
        /// CurrentStateKey.
        /// </summary>
        protected string key;

        protected AbsCoroutineUIState(string key)
        {
            this.key = key;
        }

        public abstract IEnumerator PushIn(IUIState state, params object[] messages);

        public abstract IEnumerator PushOut(IUIState state, params object[] messages);

        public abstract IEnumerator PopIn(IUIState state, params object[] messages);

        public abstract IEnumerator PopOut(IUIState state, params object[] messages);
        
        public override void PushIn(IUIState state, Action onStart, Action onFinish, params object[] messages)
        {
            SingletonScript<Handler>.Instance.StartCoroutineWrapper(UsurpC(state, onStart, onFinish, messages));
        }

        protected virtual IEnumerator UsurpC(IUIState state, Action onStart, Action onFinish, params object[] messages)
        {
            if (onStart != null) onStart();
            // Records where the transition came from unless that state already points back here,
            // which keeps two states from naming each other. Example: A pushes to B, so
            // B.LastState becomes A; going back with Last() pops into A with state B, but
            // B.LastState is A, so A keeps its earlier LastState instead of pointing at B.
            if (state != null && state.LastState != this)
                LastState = state;
            IsAvailable = false;

            var coroutine = PushIn(state, messages);
            // Pumping the inner enumerator by hand passes each yielded value on to the Unity
            // scheduler; if it throws, the lines after the loop never run, so IsAvailable stays
            // false and onFinish is not called.
            while (coroutine.MoveNext())
                yield return coroutine.Current;

            IsAvailable = true;
            if (onFinish != null) onFinish();
        }
        
        public override void PushOut(IUIState nextState, Action onStart, Action onFinish, params object[] messages)
        {
            SingletonScript<Handler>.Instance.StartCoroutineWrapper(UsurpedC(nextState, onStart, onFinish, messages));
        }

        protected virtual IEnumerator UsurpedC(IUIState nextState, Action onStart, Action onFinish, params object[] messages)
        {
            if (onStart != null) onStart();
            // Outgoing transitions never touch LastState; only the incoming side records it.
            IsAvailable = false;

            var coroutine = PushOut(nextState, messages);
            while (coroutine.MoveNext())
                yield return coroutine.Current;

            IsAvailable = true;
            if (onFinish != null) onFinish();
        }

        public override void PopIn(IUIState state, Action onStart, Action onFinish, params object[] messages)
        {
            SingletonScript<Handler>.Instance.StartCoroutineWrapper(SuppressC(state, onStart, onFinish, messages));
        }
        
        protected virtual IEnumerator SuppressC(IUIState state, Action onStart, Action onFinish, params object[] messages)
        {
            if (onStart != null) onStart();
            if (state != null && state.LastState != this)
                LastState = state;
            IsAvailable = false;

            var coroutine = PopIn(state, messages);
            while (coroutine.MoveNext())
                yield return coroutine.Current;

            IsAvailable = true;
            if (onFinish != null) onFinish();
        }
        
        public override void PopOut(IUIState nextState, Action onStart, Action onFinish, params object[] messages)
        {
            SingletonScript<Handler>.Instance.StartCoroutineWrapper(SuppressedC(nextState, onStart, onFinish, messages));
        }

        protected virtual IEnumerator SuppressedC(IUIState nextState, Action onStart, Action onFinish, params object[] messages)
        {
            if (onStart != null) onStart();
            IsAvailable = false;

            var coroutine = PopOut(nextState, messages);
            while (coroutine.MoveNext())
                yield return coroutine.Current;

            IsAvailable = true;
            if (onFinish != null) onFinish();
        }

        public override string Key()
        {
            return key;
        }
    }
}
