/*
 * Drives the title panel, with buttons for start, settings, daily gift and more games, and red
 * dots marking an unclaimed bonus or an unvisited more-games link. Each Reset hides the feature
 * view and refreshes the dots. Once the main loading helper reports that loading has finished,
 * Reset also runs PopDailyBonus2Ad. Static flags make the welcome sound, the first bonus-or-ad
 * choice and the daily-gift auto-popup happen once per run rather than on every visit, and the
 * tutorial trigger runs on each call outside a playing scene.
 */
using jalriNor.Cs;
using jalriNor.UI;
using UnityEngine;
using jalriNor.Unity;
using jalriNor.Unity.Scenes;
using jalriNor.Unity.GameObjects;


public class UILoadingState: AbsPanelState
{
	
	/// <summary>
	/// Static, so the first-visit branch runs only once per process, however many instances are
	/// created.
	/// </summary>
	private static bool isFirst=true;

	private UnityEngine.Transform moreGameRedDot;

	public GameObject dailyGiftRedDot;

	public UILoadingState(string key, bool hasTopBar):base(key, hasTopBar)
	{
		this.moreGameRedDot=transform.Find("loadingstart_start_panel/loadingstart_new");

		this.dailyGiftRedDot=transform.Find("loadingstart_start_panel/loadingstart_start_dailygift/red_dot").gameObject;

		InitButton("loadingstart_start_panel/loadingstart_start_startpanel/loadingstart_start_startbutton",BtnStart,GameObjectHelper.BtnType.Normal);
		InitButton("loadingstart_start_panel/loadingstart_start_setting",BtnSetting,GameObjectHelper.BtnType.Normal);
		InitButton("loadingstart_start_panel/loadingstart_start_dailygift",BtnDailyGift,GameObjectHelper.BtnType.Normal);
		InitButton("loadingstart_start_panel/loadingstart_start_moregamespanel/loadingstart_start_moregamesbutton",BtnMoreGames,GameObjectHelper.BtnType.Normal);

		var startPanel=transform.Find("loadingstart_start_panel/loadingstart_start_startpanel");
		// Adds a scale tween from 1 to 1.05 to the start panel.
		TweenHelper.AddScaleTween(startPanel.gameObject,1,1.05f,1);
	}
	
	public override void Prepare()
	{
		gameObject.SetActiveRecursively(false);
	}
	
	public override IUIState LastState {
		get {

			// In the Main scene, with both managers present, back opens the quit dialog; otherwise
			// it returns to the stored previous state.
			if(SceneManager.Instance.GetCurrentSceneName()=="Main"
			   && MainUIManager.Instance != null
			   && SingletonMonoBehaviour<LoadingManager>.Instance!=null)
			{
				return MainUIManager.Instance.GetState(MainUIManager.UI_QUIT);
			}
			else
			{
				return lastState;
			}

		}
	}


	#region 按钮
	public void BtnStart()
	{
		MainUIManager.Instance.Next(MainUIManager.UI_MAIN_PAGE);
	}


	public void TutorBtnStart()
	{
		SingletonMonoBehaviour<TransitionManager>.Instance.Transition(()=>
		{
			SceneManager.Instance.SetSceneParam("Loading",new Manager.MySceneParm(0,false));
			SingletonScript<brinenor.scene.SceneSwitcher>.Instance.EnterScene("Loading");
		},true);
	}


	private void BtnMoreGames()
	{
		DoodlePlatform.MoreGames();
		// The clicked flag is stored, so Refresh keeps this red dot hidden on later visits.
		Database.BFOneShot.IsClickMoreGame=true;
		this.moreGameRedDot.gameObject.active=false;
	}

	private void BtnSetting()
	{
		MainUIManager.Instance.Next(MainUIManager.UI_SETTING);
	}

	public void BtnDailyGift()
	{
		// Requests the time first, then opens the gift screen only when the network check passes;
		// otherwise a toast explains why.
		DoodlePlatform.GetTime();
		if(DoodlePlatform.IsNetworkOk())
		{
			MainUIManager.Instance.Next(MainUIManager.UI_DAILY_GIFT);
		}
		else
		{
			DoodlePlatform.ShowToast("You're currently offline. Please check your connection to claim your bonus.");
		}
	}

	#endregion

	public void SetTargets()
	{
	}

	private static bool isShowDailyBonus=false;

	public override void Reset(IUIState state,params object[] messages)
	{
		DoodlePlatform.HideFeatureview();

		Refresh();

		// The popups wait until loading has finished, so an earlier Reset only refreshes the red
		// dots.
		if(SingletonScript<Game.MainLoadingHelper>.Instance.IsLoadingFinished)
		{
			PopDailyBonus2Ad();
		}
		
	}
	
	/// <summary>
	/// 首次进入游戏首页时弹出签到界面,弹二次
	/// </summary>
	public void PopDailyBonus2Ad()
	{
		// The first call plays the welcome sound and then opens the daily gift, passing true, if
		// the tutorial is past step 2 and a bonus is unclaimed; otherwise it shows an ad.
		if(isFirst)
		{
			isFirst=false;

			SingletonMonoBehaviour<SoundManager>.Instance.Play (SoundURI.vx_welcomeback);


			if(model.TutorialStep>2 && SingletonScript<BFController>.Instance.model.DailyBonus.HasUnClaimed())
			{
				isShowDailyBonus=true;
				Handler.Instance.ExecDelay(0.1f,()=>
				{
					MainUIManager.Instance.Next(MainUIManager.UI_DAILY_GIFT,true);
				});
			}
			else
			{
				DoodlePlatform.ShowAds(true);
			}

		}
		else if(!isShowDailyBonus && SingletonScript<BFController>.Instance.model.DailyBonus.HasUnClaimed())
		{
			// After the first call, the gift screen opens by itself at most once per process while
			// a bonus is unclaimed.
			isShowDailyBonus=true;
			Handler.Instance.ExecDelay(0.1f,()=>
			{
				MainUIManager.Instance.Next(MainUIManager.UI_DAILY_GIFT);
			});
		}

		// The tutorial trigger runs on every call made outside a playing scene.
		if(!SceneManager.Instance.IsPlayingScene())
		{
			SingletonMonoBehaviour<MainUITutorialManager>.Instance.TriggerTutor();
		}
		
	}

	/// <summary>
	/// 显示红点。
	/// </summary>
	private void Refresh() {
		// Each red dot is updated only if its object was found in the constructor.
		BFDailyBonus dailyBonus = BFController.Instance.model.DailyBonus;
		if(this.dailyGiftRedDot != null)
		dailyGiftRedDot.gameObject.active = dailyBonus.HasUnClaimed();

		if(this.moreGameRedDot!=null)
		{
			moreGameRedDot.active = !Database.BFOneShot.IsClickMoreGame;
		}
	}
	
}
