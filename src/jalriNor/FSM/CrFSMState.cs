/*
 * Base for a state of the coroutine state machine: subclasses supply Enter, Exit, Pause and
 * Continue as enumerators plus a per-frame Update, and the machine steps them through the four
 * properties. Each getter keeps one enumerator so stepping resumes across frames, and each setter
 * discards the value given and builds a fresh enumerator.
 */
using System;
using System.Collections;

namespace jalriNor.FSM
{
	public abstract class CrFSMState<TTarget, TEnum>
	{

		public CrFSMMachine<TTarget, TEnum> machine;

		public TTarget target;
		public TEnum enumValue;

		public CrFSMState<TTarget, TEnum> previous;
		public CrFSMState<TTarget, TEnum> next;
        /// <summary>
        /// Set by ChangeState or InterruptState when the request is queued, so the state can read
        /// them once the machine runs it.
        /// </summary>
        public Object[] messageParams;

		public CrFSMState(TTarget target, TEnum enumValue, CrFSMMachine<TTarget, TEnum> machine)
		{
			Init(target, enumValue, machine);
		}

		protected IEnumerator enter;
		protected IEnumerator exit;
		protected IEnumerator pause;
		protected IEnumerator continu;

		/// <summary>
		/// Assigning any value, null included, restarts the phase; the machine rewinds enter, exit,
		/// pause and continue this way.
		/// </summary>
		public virtual IEnumerator EnterCr
		{
			set
			{
				enter = Enter();
			}
			get
			{
				enter = enter ?? Enter();
				return enter;
			}
		}

		public virtual IEnumerator ExitCr
		{
			set
			{
				exit = Exit();
			}
			get
			{
				exit = exit ?? Exit();
				return exit;
			}
		}

		public virtual IEnumerator PauseCr
		{
			set
			{
				pause = Pause();
			}
			get
			{
				pause = pause ?? Pause();
				return pause;
			}
		}

		public virtual IEnumerator ContinueCr
		{
			set
			{
				continu = Continue();
			}
			get
			{
				continu = continu ?? Continue();
				return continu;
			}
		}

		protected abstract IEnumerator Enter();
		protected abstract IEnumerator Exit();
		protected abstract IEnumerator Pause();
		protected abstract IEnumerator Continue();

		public abstract void Update();

		protected virtual void Init(TTarget target, TEnum enumValue, CrFSMMachine<TTarget, TEnum> machine)
		{
			if (!typeof(TEnum).IsEnum)
			{
				throw new ArgumentException("TEnum must be an enumerated entityType");
			}

			this.machine = machine;
			this.target = target;
			this.enumValue = enumValue;
		}

		/// <summary>
		/// 重置状态行为，用于被中断后能重头开始或者接着上一次状态继续执行状态行为
		/// </summary>
		public virtual void Reset()
		{
			EnterCr = null;
			ExitCr = null;
			PauseCr = null;
			ContinueCr = null;
		}

        public virtual void SetMessage(params object[] messageParams)
        {
            this.messageParams = messageParams;
        }
	}

}
