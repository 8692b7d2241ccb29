/*
 * Runs the main menu's panels as named states: Init creates one IUIState per panel key, and Start
 * calls Prepare, which readies every state and opens the loading panel through Next. Update makes
 * Escape a back key, but only when no tutorial runs, the top bar accepts presses, loading has
 * finished and the scene switcher's page loading is inactive. Escape then hides a full-screen ad
 * if one shows, otherwise steps back with Last.
 */
using UnityEngine;
using System.Collections.Generic;
using jalriNor.Unity;
using UI;
using jalriNor.UI;
using Game;
using brinenor.scene;


public class MainUIManager : AbsUIManager<MainUIManager> 
{
    /// <summary>
    /// These names key the uiStates dictionary and are what Next receives to open a panel.
    /// </summary>
    public const string UI_DAILY_EVENT = "dailyeventpanel";
	public static string UI_CURRENCY = "currencyspanel";
	public static string UI_LOADING = "loadingstartpanel";
	public static string UI_SETTING = "settingpanel";
	public static string UI_MAIN_PAGE ="mainpanel";
	public static string UI_UPGRADE = "upgradepanel";        
	public static string UI_NOCURRENCY = "nocurrencypanel";
	public static string UI_ENERGY = "energypanel";
	public static string UI_DAILY_GIFT = "dailygiftpanel";
	public static string UI_CHOOSE_LEVEL = "levelmodepanel";
	public static string UI_WEAPON = "weaponpanel";	
	public static string UI_STORE = "storepanel";
	public static string UI_BUY_BOOSTER = "buyboosterpanel";
	public static string UI_UNLOCK_WEAPON = "unlockweaponpanel";
	public static string UI_SPIN = "spinpanel";
	public static string UI_SPIN_REWARD = "spinrewardpanel";
    public static string UI_SPECIAL_OFFER = "salepanel";
    public static string UI_CUSTOMIZE_HUD = "customizehudpanel";
	public static string UI_LEVEL_WARN = "levelwarningpanel";
	public static string UI_QUIT = "quitpanel";
	public static string UI_FREE_TRAIN = "trainpanel";
	public static string UI_NEW_WEAPON = "newweaponpanel";
	public static string UI_BOSS_REWARD = "bossrewardpanel";
	public static string UI_BONUS_199 = "bonus199panel";
    public static string UI_VIDEO_REWARD = "videorewardpanel";
	public static string UI_INVITE = "invitepanel";
	
	/// <summary>
	/// Holds 18 of the 26 keys registered in Init, in its own order.
	/// </summary>
	public static string[] allKeys = new string[] { 
		UI_CURRENCY,
		UI_LOADING,
		UI_SETTING,
		UI_MAIN_PAGE,
		UI_UPGRADE,
		UI_NOCURRENCY,
		UI_ENERGY,
		UI_DAILY_GIFT,
		UI_CHOOSE_LEVEL,
		UI_WEAPON,		
		UI_STORE,
		UI_BUY_BOOSTER,
		UI_UNLOCK_WEAPON,		
		UI_SPECIAL_OFFER,
		UI_SPIN_REWARD,
        UI_CUSTOMIZE_HUD,
		UI_LEVEL_WARN,
		UI_QUIT
    };

	/// <summary>
	/// Static, so it keeps its value across instances; each Init flips it, making it false after
	/// the first call.
	/// </summary>
	private static bool isBack = true;

	public override void Init()
	{
		isBack = !isBack;
		this.gameObject.SetActiveRecursively(true);
		
		// Each Init builds a new dictionary, dropping any earlier states; 26 panels are
		// registered, seven of them with true as the second argument.
		uiStates = new Dictionary<string, IUIState>();
		uiStates[UI_CURRENCY] = new UICurrencyState(UI_CURRENCY, true);
		uiStates[UI_SETTING] = new UISettingState(UI_SETTING, false);
		uiStates[UI_MAIN_PAGE] = new UIMainPageState(UI_MAIN_PAGE, true);
		uiStates[UI_UPGRADE] = new UIUpgradeState(UI_UPGRADE, true);
		uiStates[UI_LOADING] = new UILoadingState(UI_LOADING, false);
		uiStates[UI_NOCURRENCY] = new UINOCurrencyState(UI_NOCURRENCY, false);
		uiStates[UI_DAILY_GIFT] = new UIDailyGiftState(UI_DAILY_GIFT, false);
		uiStates[UI_ENERGY] = new UIEnergyState(UI_ENERGY, false);
		uiStates[UI_CHOOSE_LEVEL] = new UILevelModeState(UI_CHOOSE_LEVEL, true);
		uiStates[UI_WEAPON] = new UIWeaponState(UI_WEAPON, true);		
		uiStates[UI_STORE] = new UIStoreState(UI_STORE, true);        
		uiStates[UI_BUY_BOOSTER] = new UIBuyBoosterState(UI_BUY_BOOSTER, false);
		uiStates[UI_UNLOCK_WEAPON] = new UIUnlockWeaponState(UI_UNLOCK_WEAPON, false);        
		uiStates[UI_SPIN] = new UISpinState(UI_SPIN, true);
		uiStates[UI_SPIN_REWARD] = new UISpinRewardState(UI_SPIN_REWARD, false);
		uiStates[UI_SPECIAL_OFFER] = new UISpecialOfferState(UI_SPECIAL_OFFER, false);
		uiStates[UI_CUSTOMIZE_HUD] = new UICustomizeHudState(UI_CUSTOMIZE_HUD, false);
		uiStates[UI_LEVEL_WARN] = new UILevelWarnState(UI_LEVEL_WARN, false);
		uiStates[UI_QUIT] = new UIQuitState(UI_QUIT, false);
		uiStates[UI_FREE_TRAIN] = new UIFreeTrainState(UI_FREE_TRAIN, false);
		uiStates[UI_NEW_WEAPON] = new UINewWeaponState(UI_NEW_WEAPON, false);
		uiStates[UI_BOSS_REWARD] = new UIBossRewardState(UI_BOSS_REWARD, false);
		uiStates[UI_BONUS_199] = new UIBonus199State(UI_BONUS_199, false);
		uiStates[UI_VIDEO_REWARD] = new UIVideoRewardState(UI_VIDEO_REWARD, false);
		uiStates[UI_INVITE] = new UIInviteState(UI_INVITE, false);
		
		uiStates[UI_DAILY_EVENT] = new UI.MyUIState.Main.UIDailyEventState(UI_DAILY_EVENT, false);
        PMConfigReader pmConfigReader = SingletonScript<PMConfigReader>.Instance;
        BFController bfController = SingletonScript<BFController>.Instance;
        // Time.timeScale is global, so any scale left from before is set back to 1 here.
        Time.timeScale = 1f;
	}	
	
	public void Start()
	{
		Prepare();		
	}
	
	public void Prepare()
	{
		// Every state is prepared, the effect manager set up and the top bar closed before Next
		// opens the loading panel.
		SingletonMonoBehaviour<MainUITutorialManager>.Instance.Hide();
		foreach (IUIState state in uiStates.Values)
		{
			state.Prepare();
		}	
		
		SingletonMonoBehaviour<UIEffectManager>.Instance.Init();

		WinTopBar.Instance.Close();

		Next(UI_LOADING);
	}
	
	public override void Update()
	{		
		// GetKeyUp fires on the frame the key is released, so one press steps back once.
		if(Input.GetKeyUp(KeyCode.Escape) && SingletonMonoBehaviour<MainUITutorialManager>.Instance.IsTutoring == false && WinTopBar.Instance.canPress
            && SingletonScript<MainLoadingHelper>.Instance != null && SingletonScript<MainLoadingHelper>.Instance.IsLoadingFinished 
            && SingletonScript<SceneSwitcher>.Instance.pageLoading != null 
            && SingletonScript<SceneSwitcher>.Instance.pageLoading.isActive == false)
		{			
			//现在的后退键逻辑就是：关闭弹出窗口
			if (DoodlePlatform.IsFullScreenShowing() || DoodlePlatform.IsFullScreenSmallIsShowing())
			{
				// An open full-screen ad takes the Escape first; only without one is Last called.
				DoodlePlatform.HideAds();
			}
			else
			{
				Last();
			}
		}
		
	}
}
