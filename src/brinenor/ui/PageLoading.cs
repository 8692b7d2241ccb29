/*
 * Full-screen global loading page. It eases a progress bar toward the value SceneSwitcher reports,
 * shows a random tip and, for the Loading scene, lists three star targets of the level. Show
 * resets the bar and fills in the tip and targets, and SceneSwitcher calls UpdateProgress each
 * frame while loading.
 */
using brinenor.scene;
using System;
using UnityEngine;
using jalriNor.Cs;
using jalriNor.Unity;
using jalriNor.Unity.GameObjects;
using jalriNor.Unity.Scenes;
using Random = UnityEngine.Random;

namespace brinenor.ui {
    internal class CfgPageLoading {
        public const string lbTipPath = "loadingstart_loading/loadingstart_loadingtips";
        public const string lbLoadingPath = "loadingstart_loading/loadingstart_loadingbigtxt";
    }

    public class PageLoading : AbsPage {
        private UISlider slider;
        private UILabel lbLoading;
        private UILabel lbTip;
        private Transform gpTarget;

        private UILabel[] lbTargetTypes;
        private UILabel[] lbTargetCondition;

        /// <summary>
        /// Global life keeps the page across scene loads and in SDUIManager's global cache.
        /// </summary>
        public PageLoading() : base(UILife.Global, PageType.FullScreen, false, "loading") {
        }

        protected override void Initiate() {
            slider = Transform.FindComponent<UISlider>("loadingstart_loading/loadingstart_loadingbar_back");
            lbLoading = Transform.FindComponent<UILabel>("loadingstart_loading/loadingstart_loadingbigtxt");
            lbTip = Transform.FindComponent<UILabel>("loadingstart_loading/loadingstart_loadingtips");
            gpTarget = Transform.FindChild("targets");
            this.lbTargetCondition = new UILabel[3];
            this.lbTargetTypes = new UILabel[3];
            // Rows are found by the names winlose_target1 to winlose_target3. Row 0 shows kills,
            // row 1 seconds, and row 2 either headshots or the pistol rule.
            for (int i = 0; i < 3; i++) {
                this.lbTargetTypes[i] = this.gpTarget.FindComponent<UILabel>("winlose_target" + (i + 1) + "/winlose_target_text");
                this.lbTargetCondition[i] = this.gpTarget.FindComponent<UILabel>("winlose_target" + (i + 1) + "/winlose_target_count");
            }
        }

        public void SetTargets() {
            // Targets show only when SceneSwitcher is heading to the Loading scene.
            if(SceneSwitcher.Instance.targetSceneName != "Loading") {
                this.gpTarget.gameObject.SetActiveRecursively(false);
                return;
            }
            LevelBean level = LevelLoader.Instance.LevelBean;
            // Free training and the daily event level also hide them.
            if(level.MissionType == "Bot_FreeTraining" || level.LevelID == Level.DailyEventLevelID) {
                this.gpTarget.gameObject.SetActiveRecursively(false);
                return;
            }
            this.gpTarget.gameObject.SetActiveRecursively(true);
            lbTargetCondition[0].text = level.Star1Kill.ToString();
            // Example: a Star2Secs of 90 reads "90s".
            lbTargetCondition[1].text = level.Star2Secs + "s";
            // A negative Star3Headshots means the pistol-only rule, so the count label is hidden
            // instead of filled.
            if(level.Star3Headshots < 0) {
                lbTargetTypes[2].text = "USE PISTOL ONLY";
                lbTargetCondition[2].gameObject.active = false;
            }
            else {
                lbTargetTypes[2].text = "HEADSHOT:";
                lbTargetCondition[2].text = level.Star3Headshots.ToString();
            }
        }

        public void UpdateProgress(float progress) {
            progress = Mathf.Clamp01(progress);
            // Each call moves the bar 10% of the remaining gap. At 0.5 with a target of 1 it
            // becomes 0.55 and reads "Loading 55%".
            slider.value = Mathf.Lerp(slider.value, progress, 0.1f);
            // Lerp only approaches the target, so values at or above 0.99 snap to 1.
            if (slider.value >= 0.99) {
                slider.value = 1;
            }
            lbLoading.text = string.Format("Loading {0}%", (int) (slider.value*100));
        }

        public override void Show() {
            base.Show();
            // The reset comes after base.Show so each load starts from an empty bar.
            slider.value = 0;
            lbTip.text = PMConfigReader.Instance.loadingTips.GetRandomBean().Text;
            SetTargets();
        }


        private void Prepare() {
            Manager.MySceneParm parm = SceneManager.Instance.GetSceneParam("Loading") as Manager.MySceneParm;
            LevelBean level = null;
            if (parm != null)
                level = PMConfigReader.Instance.level.GetLevel(parm.levelId);

            if (level == null || level.MissionType == "Bot_FreeTraining") {
                this.gpTarget.gameObject.SetActiveRecursively(false);
            } else {
                for (int i = 0; i < lbTargetCondition.Length; i++) {
                    lbTargetCondition[i].gameObject.active = lbTargetTypes[i].gameObject.active = false;
                }
            }
        }
    }
}
