/*
 * Rate dialog: the rate button passes a fixed store identifier to DoodlePlatform.Rate, and the
 * close button goes back through the in-play UI manager or the main one, whichever matches the
 * current scene.
 */
using UnityEngine;

using jalriNor.Unity;
using jalriNor.Unity.Scenes;
using jalriNor.UI;

public class UIRateState : AbsDialogState {
	public UIRateState(string key, bool hasTopBar) : base(key, hasTopBar) {		
		UIButton closeBtn = InitButton("rate_closepanel/rate_closebutton", BtnClose, GameObjectHelper.BtnType.Back);
		closeBtn.disabledColor = closeBtn.pressed = closeBtn.hover = closeBtn.defaultColor;
		
		InitButton("rate_rate", BtnRate, GameObjectHelper.BtnType.Normal);
	}
	
	void BtnRate() {
		DoodlePlatform.Rate("com.example.CounterTerrorist");
	}
	
	void BtnClose() {
		if(SceneManager.Instance.IsPlayingScene()) {
			PlayingUIManager.Instance.Last();
		} else {
			MainUIManager.Instance.Last();
		}
	}
	
	public override void Prepare() {
		gameObject.SetActiveRecursively(false);
	}

	/// <summary>
	/// The dialog has no content that needs refreshing.
	/// </summary>
	public override void Reset(IUIState state, params object[] messages) {
	}
}
