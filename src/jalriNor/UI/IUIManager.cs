/*
 * Declares a UI navigation contract where states are found by string key, Next moves forward and
 * Last moves back, and each call carries optional callbacks and message arguments.
 */
namespace jalriNor.UI
{
	public interface IUIManager
	{
		bool IsLocked { get; set; }

		IUIState CurrentState { get; set; }

		string CurrentStateKey { get; }

		IUIState GetState(string key);

		bool Next(string key, params object[] messages);

		/// <summary>
		/// This overload requires every callback and isParallel to be given, and Next reports
		/// success as a bool.
		/// </summary>
		bool Next(string key, System.Action onLastStart, System.Action onLastFinish, System.Action onStart, System.Action onFinish, bool isParallel, params object[] messages);

		bool Next(IUIState uiState, System.Action onLastStart = null, System.Action onLastFinish = null, System.Action onStart = null, System.Action onFinish = null, bool isParallel = true, params object[] messages);

		/// <summary>
		/// The key is optional here, and Last returns nothing.
		/// </summary>
		void Last(string key = null, params object[] messages);

		void Last(string key, System.Action onLastStart, System.Action onLastFinish, System.Action onStart, System.Action onFinish, bool isParallel, params object[] messages);

		void Last(IUIState uiState, System.Action onLastStart = null, System.Action onLastFinish = null, System.Action onStart = null, System.Action onFinish = null, bool isParallel = true, params object[] messages);
	}
}
