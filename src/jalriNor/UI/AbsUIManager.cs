/*
 * Singleton manager that switches among named UI states kept in a dictionary, with one current
 * state at a time. Awake runs the base singleton setup and then the subclass's Init, which must
 * create and fill uiStates because nothing here assigns it. Next moves forward with the
 * PushOut/PushIn pair and Last moves back with PopOut/PopIn. Both refuse to act while IsLocked is
 * set, when the target is already current, or when either state reports IsAvailable false. The
 * onLast callbacks go to the outgoing state and the others to the incoming one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using jalriNor.Devs;
using jalriNor.Unity;

namespace jalriNor.UI
{
    public abstract class AbsUIManager<T> : SingletonScript<T>, IUIManager where T : AbsUIManager<T>
    {
        protected bool isLocked = false;
        protected IUIState currentState = null;
        protected Dictionary<string, IUIState> uiStates;
        
        public virtual bool IsLocked
        {
            get { return isLocked; }
            set { isLocked = value;}
        }

        public virtual IUIState CurrentState
        {
            get { return currentState; }
            set { currentState = value; }
        }

        /// <summary>
        /// Throws NullReferenceException before any state is current or after ClearState.
        /// </summary>
        public virtual string CurrentStateKey
        {
            get { return currentState.Key();}
        }

        /// <summary>
        /// Drops the current reference without calling PushOut or PopOut on it, so the next Next
        /// starts the target with a null previous state.
        /// </summary>
        public void ClearState()
        {
            currentState = null;
        }
        
        protected override void Awake()
        {
            base.Awake();
            Init();
        }

        public abstract void Init();
        
        public virtual void Update()
        {
        }

        /// <summary>
        /// Returns null for an unknown key; a null key makes the dictionary throw
        /// ArgumentNullException.
        /// </summary>
        public virtual IUIState GetState(string key)
        {
            IUIState uiState = null;
            uiStates.TryGetValue(key, out uiState);
            return uiState;
        }

        /// <summary>
        /// Yields null both for an unknown key and for a state that is not a T1.
        /// </summary>
        public T1 GetState<T1>(string key) where T1 : class, IUIState
        {
            IUIState uiState = null;
            uiStates.TryGetValue(key, out uiState);
            return uiState as T1;
        }

        /// <summary>
        /// Shortest form, with parallel mode and no callbacks; it returns false for an unknown key
        /// as well as for a refused transition.
        /// </summary>
        public virtual bool Next(string key, params object[] messages)
        {
            if (IsLocked)
                return false;

            IUIState uiState = null;
            if (uiStates.TryGetValue(key, out uiState))
                return Next(uiState, isParallel:true, messages:messages);
            return false;
        }

        public virtual bool Next(string key, Action onLastStart, Action onLastFinish, Action onStart, Action onFinish, bool isParallel, params object[] messages)
        {
            if (IsLocked)
                return false;

            IUIState uiState = null;
            if (uiStates.TryGetValue(key, out uiState))
                return Next(uiState, onLastStart, onLastFinish, onStart, onFinish, isParallel, messages);
            return false;
        }

        public virtual void SimulateNext(IUIState uiState)
        {
        }
        
        /// <summary>
        /// Returns true only when a transition was started, not when it finished. Example: current
        /// A and target B are both available and isParallel is false, so A.PushOut(B) runs first
        /// and only its finish callback sets CurrentState to B and calls B.PushIn(A); until then
        /// CurrentState is still A.
        /// </summary>
        public virtual bool Next(IUIState uiState, Action onLastStart=null, Action onLastFinish=null, Action onStart=null, Action onFinish=null, bool isParallel=true, params object[] messages)
        {
            if (IsLocked)
                return false;

            if (currentState != uiState)
            {
                // A busy current state blocks the switch, which keeps overlapping transitions from
                // starting.
                if (currentState == null || currentState.IsAvailable)
                {
                    if (uiState != null && uiState.IsAvailable)
                    {
                        if (!isParallel)
                        {
                            if (currentState != null)
                                currentState.PushOut(uiState, onLastStart, ()=>
                                {
                                    if (onLastFinish != null)
                                        onLastFinish();

                                    if (uiState != null)
                                    {
                                        var state = CurrentState;
                                        CurrentState = uiState;
                                        uiState.PushIn(state, onStart, onFinish, messages);
                                    }
                                }, messages);
                            else if (uiState != null)
                            {
                                // With nothing current the target receives a null previous state,
                                // so neither base class sets its LastState.
                                AbsUIState state = null;
                                CurrentState = uiState;
                                uiState.PushIn(state, onStart, onFinish, messages);
                            }
                        }
                        else
                        {
                            // Parallel mode starts the outgoing and incoming transitions back to
                            // back without waiting, so with coroutine states both run at once.
                            if (CurrentState != null)
                                CurrentState.PushOut(uiState, onLastStart, onLastFinish, messages);
                            if (uiState != null)
                            {
                                var state = CurrentState;
                                // CurrentState is switched before PushIn so the target becomes
                                // current immediately while still receiving the old state as its
                                // predecessor.
                                CurrentState = uiState;
                                uiState.PushIn(state, onStart, onFinish, messages);
                            }
                        }

                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// With no key, goes back to the current state's LastState, and does nothing if either is
        /// missing. It returns no result, so callers cannot tell whether a transition started.
        /// </summary>
        public virtual void Last(string key=null, params object[] messages)
        {
            if (IsLocked)
                return;

            if (string.IsNullOrEmpty(key))
            {
                if (CurrentState != null && CurrentState.LastState != null)
                    Last(CurrentState.LastState, isParallel:true, messages:messages);
            }
            else
            {
                IUIState uiState = null;
                if (uiStates.TryGetValue(key, out uiState))
                    Last(uiState, isParallel:true, messages:messages);
            }
        }

        /// <summary>
        /// Unlike the optional-key overload, a null key here reaches the dictionary and throws.
        /// </summary>
        public virtual void Last(string key, Action onLastStart, Action onLastFinish, Action onStart, Action onFinish, bool isParallel, params object[] messages)
        {
            if (IsLocked)
                return;

            IUIState uiState = null;
            if (uiStates.TryGetValue(key, out uiState))
                Last(uiState, onLastStart, onLastFinish, onStart, onFinish, isParallel, messages);
        }

        /// <summary>
        /// Mirror of Next, using PopOut on the current state and PopIn on the target with the same
        /// lock, identity and availability checks; sequential mode defers the switch to PopOut's
        /// finish callback.
        /// </summary>
        public virtual void Last(IUIState uiState, Action onLastStart=null, Action onLastFinish=null, Action onStart=null, Action onFinish=null, bool isParallel=true, params object[] messages)
        {
            if (IsLocked)
                return;

            if (CurrentState != uiState)
            {
                if (CurrentState == null || CurrentState.IsAvailable)
                {
                    if (uiState != null && uiState.IsAvailable)
                    {
                        if (!isParallel)
                        {
                            if (CurrentState != null)
                                CurrentState.PopOut(uiState, onLastStart, ()=> 
                                    {
                                        if (onLastFinish != null)
                                            onLastFinish();

                                        if (uiState != null)
                                        {
                                            var state = CurrentState;
                                            CurrentState = uiState;
                                            uiState.PopIn(state, onStart, onFinish, messages);
                                        }
                                    }, messages);
                            else if (uiState != null)
                            {
                                IUIState state = null;
                                CurrentState = uiState;
                                uiState.PopIn(state, onStart, onFinish, messages);
                            }
                        }
                        else
                        {
                            if (CurrentState != null)
                                CurrentState.PopOut(uiState, onLastStart, onLastFinish, messages);
                            if (uiState != null)
                            {
                                var state = CurrentState;
                                CurrentState = uiState;
                                uiState.PopIn(state, onStart, onFinish, messages);
                            }
                        }
                    }
                }
            }
        }
        
    }
}
