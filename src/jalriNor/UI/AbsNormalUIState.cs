/*
 * Synchronous counterpart of the coroutine UI state: each four-argument override calls onStart,
 * runs the subclass's two-argument method to completion within the same call, then calls onFinish.
 * IsAvailable is false only during that call, so AbsUIManager sees the state as busy only if the
 * subclass code calls back into it.
 */
using System;
using UnityEngine;

namespace jalriNor.UI
{
    public abstract class AbsNormalUIState : AbsUIState
    {
        public override void PushIn(IUIState state, Action onStart, Action onFinish, params object[] messages)
        {
            if (onStart != null)
                onStart();
            IsAvailable = false;

            // Only PushIn records the previous state here; PopIn leaves LastState untouched, so a
            // pop keeps whatever the state held before. The check against this avoids two states
            // pointing at each other.
            if (state != null && state.LastState != this)
                LastState = state;
            PushIn(state, messages);

            IsAvailable = true;
            if (onFinish != null)
                onFinish();
        }

        public override void PushOut(IUIState state, Action onStart, Action onFinish, params object[] messages)
        {
            if (onStart != null)
                onStart();
            IsAvailable = false;
            PushOut(state, messages);

            IsAvailable = true;
            if (onFinish != null)
                onFinish();
        }

        public override void PopIn(IUIState state, Action onStart, Action onFinish, params object[] messages)
        {
            if (onStart != null)
                onStart();
            IsAvailable = false;
            PopIn(state, messages);

            IsAvailable = true;
            if (onFinish != null)
                onFinish();
        }

        public override void PopOut(IUIState state, Action onStart, Action onFinish, params object[] messages)
        {
            if (onStart != null)
                onStart();
            IsAvailable = false;
            PopOut(state, messages);

            IsAvailable = true;
            if (onFinish != null)
                onFinish();
        }
    
        public abstract void PushIn(IUIState state, params object[] messages);

        public abstract void PushOut(IUIState state, params object[] messages);

        public abstract void PopIn(IUIState state, params object[] messages);

        public abstract void PopOut(IUIState state, params object[] messages);
    }
}
