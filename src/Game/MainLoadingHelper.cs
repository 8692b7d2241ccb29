/*
 * Prepares the main menu scene. PreLoad queues callbacks that touch several config and controller
 * singletons through their Instance properties, queues loading the main interface scene resource
 * only when IsGoodPhone is true, then queues eight 0.1-second waits before handing off to the base
 * PreLoad. OnFinished resets the UI, ad timer and music, then uses the "Main" scene parameter to
 * choose which main UI state opens first.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using brinenor.scene;
using brinenor.ui;
using jalriNor.Unity.Scenes;

namespace Game
{
	public class MainLoadingHelper : BaseLoadingHelper<MainLoadingHelper>
	{
		public MainLoadingHelper()
		{
		}

		public override IEnumerator PreLoad() {
			DoodlePlatform.EnableInput(true);

			// Each callback only reads Instance into a local that is never used, so the read
			// itself is the point of the step.
			AddProcess(new EventDelegate.Callback(() => {
				DebugConfig p = PrefabSingleton<DebugConfig>.Instance;
			}));
			AddProcess(new EventDelegate.Callback(() => {
				GlobalConfig p = PrefabSingleton<GlobalConfig>.Instance;
			}));
			AddProcess(new EventDelegate.Callback(() => {
				PMConfigReader p = PMConfigReader.Instance;
			}));
			AddProcess(new EventDelegate.Callback(() => {
				BFController p = BFController.Instance;
			}));

			if(DoodlePlatform.IsGoodPhone()) {
				AddProcess(new brinenor.scene.ResourcesLoadProcess(10, "Scene/Main_interface", Vector3.zero, null));
			}

			for(int i = 0; i < 8; i++) {
				AddProcess(Wait(0.1f));
			}
			return base.PreLoad();
		}

		private IEnumerator Wait(float value) {
			yield return new WaitForSeconds(value);
		}

		public override void OnFinished()
		{
			base.OnFinished();
			DoodlePlatform.FlushMainPageAdTime();
			SDUIManager.Instance.CloseAll();
			SoundManager.Instance.TurnBgMusic(true);
			// The as cast yields null when no parameter was stored or it is another type, which
			// sends control to the loading state with the daily bonus ad.
			Manager.MySceneParm mySceneParam = jalriNor.Cs.Singleton<SceneManager>.Instance.GetSceneParam("Main") as Manager.MySceneParm;
			UILevelModeState.lockStart = false;
			WinTopBar.Instance.Refresh();
			int numRLoginDay = BFController.Instance.model.DailyBonus.NumConsecutiveLoginDay;
			if (mySceneParam == null) {
				MainUIManager.Instance.Next(MainUIManager.UI_LOADING);
				MainUIManager.Instance.GetState<UILoadingState>(MainUIManager.UI_LOADING).PopDailyBonus2Ad();
				return;
			}
			switch (mySceneParam.battleMode)
			{
				case "back":
					// Returning from the daily event level opens the main page, while any other
					// level reopens level selection with its id and first-win flag.
					if (mySceneParam.levelId == Level.DailyEventLevelID)
					{
						MainUIManager.Instance.Next(MainUIManager.UI_MAIN_PAGE);
					}
					else
					{
						MainUIManager.Instance.Next(MainUIManager.UI_CHOOSE_LEVEL, new object[]{mySceneParam.levelId, mySceneParam.isFirstWin});
					}
					// Clearing battleMode means a later finish with this same parameter object
					// falls to the default branch.
					mySceneParam.battleMode = string.Empty;
					break;
				case "train_hp":
					MainUIManager.Instance.Next(MainUIManager.UI_STORE);
					mySceneParam.battleMode = string.Empty;
					break;
				default:
					MainUIManager.Instance.Next(MainUIManager.UI_LOADING);
					break;
			}
		}
	}
}
