/*
 * Holds one parameter per scene name and runs scene loads as a coroutine on the Handler instance.
 * LoadLevelAsync records the target and sets isLoading; the coroutine then calls onStart, loads
 * the optional loading scene, loads the target while reporting progress, and finally clears
 * isLoading and calls onFinish.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace jalriNor.Unity.Scenes
{
	/// <summary>
	/// Keeps one parameter per scene name and loads scenes, through a loading scene when one is
	/// given.
	/// </summary>
	public class SceneManager : jalriNor.Cs.Singleton<SceneManager>, ISceneManager
	{
		private Dictionary<string, ISceneParam> sceneParams = new Dictionary<string, ISceneParam>();
		private string targetSceneName;
		private bool isLoading;

		public ISceneParam GetSceneParam(string sceneName)
		{
			ISceneParam sceneParam;
			// Gives null for a scene that has no parameter set.
			sceneParams.TryGetValue(sceneName, out sceneParam);
			return sceneParam;
		}

		public void SetSceneParam(string sceneName, ISceneParam sceneParam)
		{
			// Overwrites any earlier parameter; entries stay after the scene loads.
			sceneParams[sceneName] = sceneParam;
		}

		public bool IsLoading()
		{
			return isLoading;
		}

		public int GetCurrentSceneId()
		{
			return Application.loadedLevel;
		}

		public string GetCurrentSceneName()
		{
			return Application.loadedLevelName;
		}

		public string GetTargetSceneName()
		{
			return targetSceneName;
		}

		public bool IsPlayingScene()
		{
			// True only while the loaded scene is named "Loading".
			return GetCurrentSceneName() == "Loading";
		}

		public void LoadLevelAsync(string targetLevelName, string loadingLevelName = null, Action onStart = null, Action<float> onProgress = null, Action onFinish = null)
		{
			targetSceneName = targetLevelName;
			isLoading = true;
			SingletonScript<Handler>.Instance.StartCoroutine(LoadLevelC(targetLevelName, loadingLevelName, onStart, onProgress, onFinish));
		}

		private IEnumerator LoadLevelC(string targetLevelName, string loadingLevelName, Action onStart, Action<float> onProgress, Action onFinish)
		{
			if (onStart != null)
				onStart();
			if (loadingLevelName != null)
				yield return Application.LoadLevelAsync(loadingLevelName);
			AsyncOperation operation = Application.LoadLevelAsync(targetLevelName);
			// Progress goes out once per frame until isDone; the final call after the loop always
			// passes exactly 1.
			while (!operation.isDone)
			{
				if (onProgress != null)
					onProgress(operation.progress);
				yield return null;
			}
			// A second load started before this one ends replaces targetSceneName, and whichever
			// coroutine finishes first clears isLoading.
			isLoading = false;
			if (onProgress != null)
				onProgress(1f);
			if (onFinish != null)
				onFinish();
		}
	}
}
