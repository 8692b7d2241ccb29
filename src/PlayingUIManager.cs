/*
 * Builds and readies the in-game panel states. Start first calls LateInit, which activates the
 * panel tree and fills uiStates with one state per panel key. It then calls Prepare, which walks
 * every state, closes the shared top bar and resets the effect and tutorial managers. Prepare
 * depends on the dictionary that LateInit builds.
 */
using UnityEngine;
using System.Collections.Generic;
using jalriNor.UI;
using jalriNor.Cs;
using jalriNor.Unity;

public class PlayingUIManager : AbsUIManager<PlayingUIManager> {

    public static string UI_WIN_LOSE		= "winlosepanel";
	public static string UI_PAUSE   		= "pausepanel";
    public static string UI_BUY_BOOSTER     = "buyboosterpanel";
    public static string UI_PLAYING 		= "gameplaypanel";
    public static string UI_ENERGY	        = "energypanel";
    public static string UI_NOCURRENCY      = "nocurrencypanel";
    public static string UI_CURRENCY        = "currencyspanel";
    public static string UI_CUSTOMIZE_HUD   = "customizehudpanel";
    public static string UI_RATE            = "ratepanel";
    public override void Init()
    {
    }

    public void LateInit() {
        gameObject.SetActiveRecursively(true);

        uiStates = new Dictionary<string, IUIState>();
        uiStates[UI_WIN_LOSE] = new UIWinLoseState(UI_WIN_LOSE, false);
        uiStates[UI_BUY_BOOSTER] = new UIBuyBoosterState(UI_BUY_BOOSTER, false);
        uiStates[UI_PAUSE] = new UIPauseState(UI_PAUSE, false);
        uiStates[UI_PLAYING] = new UIPlayingState(UI_PLAYING, false);
        uiStates[UI_ENERGY] = new UIEnergyState(UI_ENERGY, false);
        uiStates[UI_NOCURRENCY] = new UINOCurrencyState(UI_NOCURRENCY, false);
        // Only the currency panel is created with the top bar flag set. Building it also assigns
        // the purchase-success callbacks on UnityHandler, replacing any earlier ones.
        uiStates[UI_CURRENCY] = new UICurrencyState(UI_CURRENCY, true);
        uiStates[UI_CUSTOMIZE_HUD] = new UICustomizeHudState(UI_CUSTOMIZE_HUD, false);
        uiStates[UI_RATE] = new UIRateState(UI_RATE, false);

        SingletonScript<BFController>.Instance.freeHPUpdate = null;
    }

    void Start() {
        LateInit();

        Prepare();        
    }

    // Preparing calls Prepare() in every state in uiStates dictionary
    private void Prepare()
    {
        // The whole tree is switched on first, so the states can then hide their own panels in
        // Prepare, as UICurrencyState does.
        gameObject.SetActiveRecursively(true);


        foreach (IUIState state in uiStates.Values) {
            state.Prepare();
        }

		// The top bar exists only once a WinTopBar has run Awake, hence the null check.
		if (WinTopBar.Instance != null) {
			WinTopBar.Instance.Close();
		}

        SingletonMonoBehaviour<UIEffectManager>.Instance.Init();

        SingletonMonoBehaviour<PlayingTutorialManager>.Instance.Hide();
	}
}
