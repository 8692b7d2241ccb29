/*
 * Declares a screen state that links to an earlier state through LastState, with push and pop
 * steps that each take the other state, two callbacks and messages.
 */
namespace jalriNor.UI
{
	public interface IUIState
	{
		IUIState LastState { get; set; }

		bool IsAvailable { get; set; }

		string Key();

		void Prepare();

		void PushIn(IUIState state, System.Action onStart, System.Action onFinish, params object[] messages);

		void PushOut(IUIState state, System.Action onStart, System.Action onFinish, params object[] messages);

		void PopIn(IUIState state, System.Action onStart, System.Action onFinish, params object[] messages);

		void PopOut(IUIState state, System.Action onStart, System.Action onFinish, params object[] messages);
	}
}
