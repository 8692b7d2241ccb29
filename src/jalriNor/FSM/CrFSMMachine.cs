/*
 * Runs a state machine whose transitions are coroutines: callers register states, queue switches
 * with ChangeState and interruptions with InterruptState, and drive MainLoop as a coroutine. Each
 * pass first serves a pending interruption: it pauses the current or incoming state, runs the
 * interrupting state's enter and exit, then continues the paused one. Next it serves a pending
 * switch, exiting the current state and entering the next. Only when nothing is pending does it
 * call Update on the current state. Each phase steps the state's enumerator and passes its yielded
 * values out, and a queued interruption cuts a switch phase short.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace jalriNor.FSM
{
	public class CrFSMMachine<TTarget, TEnum> 
	{
		protected TTarget target;
		protected List<CrFSMState<TTarget, TEnum>> states;
		protected CrFSMState<TTarget, TEnum> currentState;
		protected CrFSMState<TTarget, TEnum> lastState;
		

		/// <summary>
		/// State being switched to; it stays set across passes until its entry runs, so a switch
		/// delayed by an interruption is resumed rather than re-queued.
		/// </summary>
		protected CrFSMState<TTarget, TEnum> changingState;
		protected CrFSMState<TTarget, TEnum> interruptingState;
		
		protected Queue<CrFSMState<TTarget, TEnum>> waitForChangeStates = new Queue<CrFSMState<TTarget, TEnum>>();
		protected Queue<CrFSMState<TTarget, TEnum>> waitForInterruptStates = new Queue<CrFSMState<TTarget, TEnum>>();
		public bool running = true;

		public CrFSMMachine()
		{
			if (!typeof(TEnum).IsEnum)
			{
				throw new ArgumentException("TEnum must be an enumerated entityType");
			}
			Init();
		}

		public CrFSMMachine(TTarget target)
		{
			if (!typeof(TEnum).IsEnum)
			{
				throw new ArgumentException("TEnum must be an enumerated entityType");
			}
			this.target = target;
			Init();
		}

		protected virtual void Init()
		{
			states = new List<CrFSMState<TTarget, TEnum>>();
		}

		public virtual CrFSMState<TTarget, TEnum> Current
		{
			set
			{
				currentState = value;
			}
			get
			{
				return currentState;
			}
		}
		public virtual TEnum CurrentEnum
		{
			get
			{
				// For an enum TEnum the default is value 0, so no current state and a state whose
				// enumValue is 0 read the same.
				return currentState == null ? default(TEnum) : currentState.enumValue;
			}
		}

		public virtual CrFSMState<TTarget, TEnum> Last
		{
			set
			{
				lastState = value;
			}
			get
			{
				return lastState;
			}
		}

		public virtual TEnum LastEnum
		{
			get
			{
				return lastState == null ? default(TEnum) : lastState.enumValue;
			}
		}


		public virtual void AddState(params CrFSMState<TTarget, TEnum>[] newStates)
		{
			for (int i = 0; i < newStates.Length; i++)
			{
				AddState(newStates[i]);
			}
		}

		/// <summary>
		/// A state already in the list is skipped, but different states with the same enumValue are
		/// both kept and FindState returns the earlier one.
		/// </summary>
		public virtual void AddState(CrFSMState<TTarget, TEnum> state)
		{
			if (!states.Contains(state))
			{
				states.Add(state);
			}
		}

		public virtual void RemoveState(TEnum enumValue)
		{
			CrFSMState<TTarget, TEnum> state = FindState(enumValue);
			RemoveState(state);
		}

		public virtual void RemoveState(CrFSMState<TTarget, TEnum> state)
		{
			states.Remove(state);
		}

		public virtual CrFSMState<TTarget, TEnum> FindState(TEnum enumValue)
		{
			for (int i = 0; i < states.Count; i++)
			{
				if (states[i].enumValue.Equals(enumValue))
				{
					return states[i];
				}
			}
			return null;
		}

		/// <summary>
		/// Unknown values are ignored. The target's EnterCr and the current state's ExitCr setters
		/// build fresh enumerators whatever is assigned, so both phases run from the start when the
		/// switch is served.
		/// </summary>
		public virtual void ChangeState(TEnum enumValue, params object[] messageParams)
		{
			CrFSMState<TTarget, TEnum> state = FindState(enumValue);
			if (state != null)
			{
				waitForChangeStates.Enqueue(state);
                state.SetMessage(messageParams);
				state.EnterCr = null;
			}

			if (Current != null)
			{
				Current.ExitCr = null;
			}
		}

		public virtual void ChangeState(params TEnum[] enumValues)
		{
			for (int i = 0; i < enumValues.Length; i++)
			{
				TEnum enumValue = enumValues[i];
				CrFSMState<TTarget, TEnum> state = FindState(enumValue);
				if (state != null)
				{
					waitForChangeStates.Enqueue(state);
					state.EnterCr = null;
				}
			}
		}

		/// <summary>
		/// Rewinds the interrupting state's enter and exit, and the pause and continue of any state
		/// being switched to.
		/// </summary>
		public virtual void InterruptState(TEnum enumValue, params object[] messageParams)
		{
			CrFSMState<TTarget, TEnum> state = FindState(enumValue);
			if (state != null)
			{
				waitForInterruptStates.Enqueue(state);
				state.SetMessage(messageParams);
				state.EnterCr = null;
				state.ExitCr = null;
			}

			if (changingState != null)
			{
				changingState.PauseCr = null;
				changingState.ContinueCr = null;
			}
			else if (Current != null)
			{
			}
		}

		/// <summary>
		/// A pending interruption blocks switching, which is how MainLoop cuts an exit or entry
		/// short.
		/// </summary>
		public virtual bool CanChange()
		{
			return ((waitForChangeStates.Count > 0 || changingState != null) && (!CanInterrupt()));
		}

		public virtual bool CanInterrupt()
		{
			return (waitForInterruptStates.Count > 0 || interruptingState != null);
		}

		public virtual bool CanUpdate()
		{
			return (Current != null && (!CanChange() && !CanInterrupt()));
		}

		public virtual IEnumerator MainLoop()
		{
			while (running)
			{
				//响应中断
				if (CanInterrupt())
				{
					// Keeps a half-served interruption across passes; Dequeue is reached only with
					// a non-empty queue, because CanInterrupt held while interruptingState was
					// null.
					interruptingState = interruptingState ?? waitForInterruptStates.Dequeue();
					if (interruptingState != null)
					{
						//暂停
						if (changingState != null)
						{
							if (changingState != null) changingState.next = interruptingState;
							// The repeated null checks end a phase once
							// ClearChangingAndInterrution has nulled its field between steps.
							while (changingState != null && changingState.PauseCr.MoveNext() && CanInterrupt())
							{
								if (changingState != null) yield return changingState.PauseCr.Current;
							}
							if (changingState != null) changingState.PauseCr = null;
						}
						else if (Current != null)
						{
							if (Current != null) Current.next = interruptingState;
							while (Current != null && Current.PauseCr.MoveNext() && CanInterrupt())
							{
								if (Current != null) yield return Current.PauseCr.Current;
							}
							if (Current != null) Current.PauseCr = null;
						}

						//进入被中断状态
						while (interruptingState != null && interruptingState.EnterCr.MoveNext() && CanInterrupt())
						{
							if (interruptingState != null) yield return interruptingState.EnterCr.Current;
						}
						// The interrupting state only enters and exits; it never becomes Current
						// or Last, so the paused state carries on afterwards.
						if (interruptingState != null) interruptingState.EnterCr = null;

						//退出被中断状态
						while (interruptingState != null && interruptingState.ExitCr.MoveNext() && CanInterrupt())
						{
							if (interruptingState != null) yield return interruptingState.ExitCr.Current;
						}
						if (interruptingState != null) interruptingState.ExitCr = null;

						//继续
						if (changingState != null)
						{
							while (changingState != null && changingState.ContinueCr.MoveNext() && CanInterrupt())
							{
								if (changingState != null) yield return changingState.ContinueCr.Current;
							}
							if (changingState != null) changingState.ContinueCr = null;
						}
						else if (Current != null)
						{
							while (Current != null && Current.ContinueCr.MoveNext() && CanInterrupt())
							{
								if (Current != null) yield return Current.ContinueCr.Current;
							}
							if (Current != null) Current.ContinueCr = null;
						}

					}
					// Cleared only once the whole sequence is done, so the next queued
					// interruption is taken on a later pass.
					interruptingState = null;
				}

                //切换状态
				if (CanChange())
				{
					changingState = changingState ?? waitForChangeStates.Dequeue();
					if (changingState != null)
					{
						if (Current != null)
						{
							Current.next = changingState;
							// Stops early if an interruption is queued; the reset below then makes
							// the exit start over when the switch resumes.
							while (Current.ExitCr.MoveNext() && CanChange())
							{
								yield return Current.ExitCr.Current;
							}
							if (Current != null) Current.ExitCr = null;
						}
						// Checked again because an interruption may have cut the exit short; the
						// switch then waits for a later pass with changingState kept.
						if (CanChange())
						{
							// With A current and B incoming, Last becomes A, B.previous becomes A
							// and Current becomes B before B's entry runs.
							Last = Current;
							if (changingState != null) changingState.previous = Current;
							Current = changingState;
							while (Current != null && Current.EnterCr.MoveNext() && CanChange())
							{
								if (Current != null) yield return Current.EnterCr.Current;
							}

							if (Current != null) Current.EnterCr = null;

							changingState = null;
						}
					}
				}

				//更新当前状态
				if (CanUpdate () && Current != null)
				{
					Current.Update();
				}

				yield return null;

			}
		}

		/// <summary>
		/// 清空正在切换以及被中断的状态
		/// </summary>
		public void ClearChangingAndInterrution()
		{
			// Drops queued requests and any switch or interruption in progress; MainLoop's loop
			// conditions then end a running phase on its next step.
			waitForChangeStates.Clear();
			waitForInterruptStates.Clear();
			changingState = null;
			interruptingState = null;
		}

	}
}
