/*
 * Common base for UI states. It holds the predecessor reference and the availability flag that
 * AbsUIManager checks before any transition, and it declares the four callback-style transition
 * methods that the coroutine and synchronous subclasses implement.
 */
using System;
using UnityEngine;

namespace jalriNor.UI
{
    public abstract class AbsUIState : IUIState
    {
        protected AbsUIState lastState = null;
        
        public virtual IUIState LastState
        {
            get { return lastState; }
            // The cast accepts null but throws InvalidCastException for an IUIState that does not
            // derive from this class.
            set { lastState = (AbsUIState) value; }
        }
        
        protected bool isAvailable = true;
        
        public virtual bool IsAvailable
        {
            get { return isAvailable;}
            set { isAvailable = value; }
        }
        
        public abstract void Prepare();

        public abstract string Key();

        public abstract void PushIn(IUIState state, Action onStart, Action onFinish, params object[] messages);

        public abstract void PushOut(IUIState state, Action onStart, Action onFinish, params object[] messages);

        public abstract void PopIn(IUIState state, Action onStart, Action onFinish, params object[] messages);

        public abstract void PopOut(IUIState state, Action onStart, Action onFinish, params object[] messages);
    }
}
