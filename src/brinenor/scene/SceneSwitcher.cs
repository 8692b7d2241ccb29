/*
 * Switches scenes in a fixed sequence while a global loading page shows progress. EnterScene
 * starts the coroutine EnterC, which clears pooled and UI state, loads a Transit scene, unloads
 * unused assets, loads the target scene, runs the helper's PreLoad and finally calls its
 * OnFinished. The coroutine writes progress, and Update pushes it to PageLoading each frame while
 * isLoading is set.
 */
using brinenor.ui;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using jalriNor.Cs;
using jalriNor.Unity;

namespace brinenor.scene {
    public class SceneSwitcher : GlobalSingleton<SceneSwitcher> {
        private bool isLoading;
        public PageLoading pageLoading;
        private float progress;
        public string targetSceneName;

        private void Update() {
            if (!this.isLoading) {
                return;
            }
            if (this.pageLoading == null) {
                this.pageLoading = SDUIManager.Instance.GetOrNewPage<PageLoading>();
            }
            this.pageLoading.UpdateProgress(this.progress);
        }

        public void EnterScene(string sceneName) {
            if (WinTopBar.Instance != null) {
                WinTopBar.Instance.canPress = false;
            }
            // targetSceneName must be set before the coroutine starts, because its first step
            // shows PageLoading, whose SetTargets reads this value.
            this.targetSceneName = sceneName;
            this.isLoading = false;
            // The waits in EnterC use WaitForSeconds, which runs on scaled time, so a timeScale of
            // 0 would stall the load.
            Time.timeScale = 1f;
            // Only Main and Loading start a load; other names start nothing.
            switch (sceneName) {
                case "Main":
                    base.StartCoroutine(this.EnterC<Game.MainLoadingHelper>(sceneName,
                        Game.MainLoadingHelper.Instance));
                    break;
                case "Loading":
                    base.StartCoroutine(this.EnterC<Game.PlayLoadingHelper>(sceneName,
                        Game.PlayLoadingHelper.Instance));
                    break;
            }
        }

        private void Test<T>(BaseLoadingHelper<T> t) where T : SingletonScript<T> {
        }

        private IEnumerator EnterC<T>(string sceneName, BaseLoadingHelper<T> loadingHelper)
            where T : SingletonScript<T> {
            this.DirtyClear();
            float startTime = Time.realtimeSinceStartup;
            // Loading Transit first replaces the previous scene, so its objects are gone before
            // UnloadUnusedAssets runs.
            var loadingOperation = Application.LoadLevelAsync("Transit");
            while (!loadingOperation.isDone) {
                // Each phase maps its own 0..1 progress onto a band of the bar, using the
                // CfgSceneSwicher weights and fixed offsets.
                progress = CfgSceneSwicher.TransitWeight*loadingOperation.progress;
                yield return null;
            }

            startTime = Time.realtimeSinceStartup;
            var unloadUnusedAssets = Resources.UnloadUnusedAssets();
            while (!unloadUnusedAssets.isDone) {
                progress = CfgSceneSwicher.TransitWeight + unloadUnusedAssets.progress*CfgSceneSwicher.UnloadWeight;
                yield return null;
            }

            startTime = Time.realtimeSinceStartup;
            var sceneAO = Application.LoadLevelAsync(sceneName);
            while (!sceneAO.isDone) {
                progress = 0.16774194f + sceneAO.progress*CfgSceneSwicher.SceneWeight;
                yield return null;
            }
            startTime = Time.realtimeSinceStartup;
            loadingHelper.ClearProcess();
            var ie = this.PreLoad(loadingHelper);
            if (ie != null) {
                while (ie.MoveNext()) {
                    // Nested yield values are forwarded, so Unity still honours instructions such
                    // as WaitForSeconds that the helper yields.
                    yield return ie.Current;
                }
            }

            // UpdateProgress clamps 1.1 to 1, and the five 0.1-second waits give the eased bar
            // time to reach full.
            progress = 1.1f;
            for (var i = 0; i < 5; i++) {
                yield return new WaitForSeconds(0.1f);
            }
            OnFinished(loadingHelper.OnFinished);
        }

        private IEnumerator PreLoad<T>(BaseLoadingHelper<T> loadingHelper) where T : SingletonScript<T> {
            var ie = loadingHelper.PreLoad();
            while (ie.MoveNext()) {
                this.progress = 0.75483865f + CfgSceneSwicher.PreLoadWeight*loadingHelper.Progress;
                yield return ie.Current;
            }
        }

        private void OnFinished(Action onFinished) {
            // Clearing isLoading stops Update from pushing progress.
            this.isLoading = false;
            if (onFinished != null) {
                onFinished();
            }
            if (WinTopBar.Instance != null) {
                WinTopBar.Instance.canPress = true;
            }
        }

        private void DirtyClear() {
            PrefabManager.Instance.Clear();
            SdGameObjectPool.Instance.Clear();
            SDUIManager.Instance.ClearOnLoading();
            // The loading page is shown only after ClearOnLoading has closed every global page and
            // dropped the local ones.
            this.pageLoading = SDUIManager.Instance.Show<PageLoading>(new object[0]);
            this.isLoading = true;
            this.progress = 0f;
        }
    }
}
