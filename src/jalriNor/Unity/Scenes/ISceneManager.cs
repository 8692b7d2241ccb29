/*
 * Declares scene services: parameters stored per scene name, loading and scene-name queries, and
 * an asynchronous load.
 */
using System;

namespace jalriNor.Unity.Scenes
{
	public interface ISceneManager
	{
		ISceneParam GetSceneParam(string sceneName);
		void SetSceneParam(string sceneName, ISceneParam sceneParam);
		bool IsLoading();
		int GetCurrentSceneId();
		string GetCurrentSceneName();
		string GetTargetSceneName();
		/// <summary>
		/// The loading level and every callback may be left null, and progress arrives as a float.
		/// </summary>
		void LoadLevelAsync(string targetLevelName, string loadingLevelName = null, Action onStart = null, Action<float> onProgress = null, Action onFinish = null);
	}
}
