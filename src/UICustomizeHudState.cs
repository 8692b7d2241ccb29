/*
 * Lets the player drag the in-game HUD controls to new positions and saves them. The constructor
 * puts a draggable HudWidget on nine child objects, each tagged with a position key. Reset
 * activates the panel and loads each widget's saved offset from the model's HUD position store.
 * Save writes the offsets back and leaves through the cancel path. Reset-layout calls Reset on
 * each widget, and cancel returns to the previous panel.
 */
using System;
using UnityEngine;
using jalriNor.Cs;
using jalriNor.UI;
using jalriNor.Unity;
using jalriNor.Unity.GameObjects;
using jalriNor.Unity.Scenes;

public class UICustomizeHudState : AbsPanelState
{	
	HudWidget[] _hudWidgets;
	const string strCrouch = "widgets/customizehud_couch_stand/customizehud_booster_back";
	const string strGrenade = "widgets/customizehud_grenade/customizehud_booster_back";
	const string strHealthKit = "widgets/customizehud_health_kit/customizehud_booster_back";
	const string strJoyStick = "widgets/customizehud_joystick/customizehud_joystick";
	const string strJump = "widgets/customizehud_jump/customizehud_booster_back";
	const string strReload = "widgets/customizehud_reload/customizehud_reload_back";
	const string strShoot = "widgets/customizehud_shoot/customizehud_booster_back2";
	const string strSwitchGun = "widgets/customizehud_switch_gun/customizehud_booster_back";
	const string strRadar = "widgets/customizehud_radar/customizehud_radar";

	/// <summary>
	/// Each constant path must exist under this transform, since InitHudWidget uses the Find result
	/// without checking it.
	/// </summary>
	public UICustomizeHudState(string key, bool hasTopBar)
		: base(key, hasTopBar) {
		transform.AddComponentInChild<BoxCollider> ("customizehud_edit_ui_back");
		InitButton ("customizehud_edit_ui_top/customizehud_cancel/customizehud_cancel", BtnCancelHud, GameObjectHelper.BtnType.Back);
		InitButton ("customizehud_edit_ui_top/customizehud_finish/customizehud_finish", BtnSaveHud, GameObjectHelper.BtnType.Normal);
		InitButton ("customizehud_edit_ui_top/customizehud_reset/customizehud_reset", BtnResetHud, GameObjectHelper.BtnType.Normal);

		InitHudWidget (strCrouch, BFHudPosition.KEY_POS_CROUCH);
		InitHudWidget (strGrenade, BFHudPosition.KEY_POS_GRENADE);
		InitHudWidget (strHealthKit, BFHudPosition.KEY_POS_HEALTHKIT);
		InitHudWidget (strJoyStick, BFHudPosition.KEY_POS_JOYSTICK);
		InitHudWidget (strJump, BFHudPosition.KEY_POS_JUMP);
		InitHudWidget (strReload, "KEY_POS_RELOAD");
		InitHudWidget (strShoot, "KEY_POS_SHOOT");
		InitHudWidget (strSwitchGun, BFHudPosition.KEY_POS_SWITCH_GUN);
		InitHudWidget (strRadar, BFHudPosition.KEY_POS_RADAR);
	}

	/// <summary>
	/// Filled on first access and never refreshed afterward. GetComponentsInChildren without
	/// arguments skips inactive objects, so Reset activates the panel before it first reads this.
	/// </summary>
	public HudWidget[] HudWidgets {
		get {
			if (_hudWidgets == null) {
				_hudWidgets = gameObject.GetComponentsInChildren<HudWidget> ();
			}
			return _hudWidgets;
		}
	}
	void InitHudWidget(string path, string key) {
		Transform tfWidget = transform.Find (path);
		HudWidget hw = tfWidget.gameObject.AddComponent<HudWidget> ();
		hw.Anchor.runOnlyOnce = false;
		hw.key = key;
		hw.enableDrag = true;

		// The reload widget keeps its configured height; every other widget gets y = x × width /
		// height. For example, x 0.1 on 1920×1080 gives y ≈ 0.178, and both are 192 pixels of a
		// 1920 by 1080 area.
		if (key != "KEY_POS_RELOAD") {
			hw.ParentStretch.relativeSize.y = hw.ParentStretch.relativeSize.x * ((float)Screen.width / Screen.height);
		}
	}


	public override void Prepare() {
		gameObject.SetActiveRecursively(false);
	}

	void BtnCancelHud(){
		// A current scene named "Loading" counts as gameplay and returns through PlayingUIManager;
		// any other scene returns through MainUIManager.
		if(SceneManager.Instance.GetCurrentSceneName().Equals("Loading")){
			Debug.Log("playing cancel");
			PlayingUIManager.Instance.Last ();
		}else{
			Debug.Log("main cancel");
			MainUIManager.Instance.Last ();
		}
	}

	void BtnSaveHud() {

		for (int i = 0; i < HudWidgets.Length; i++) {
			// The aim widget is skipped, so its forced position from Reset is never saved.
			if (HudWidgets[i].key != BFHudPosition.KEY_POS_AIM) {
				BFController.Instance.model.BfHudPosition.SetPrefV2 (HudWidgets[i].key, HudWidgets[i].CurrentAnchorOffset);
			}
		}

		// Saving also closes the panel in the same way as cancel.
		BtnCancelHud ();
	}

	void BtnResetHud() {
		for (int i = 0; i < HudWidgets.Length; i++) {
			// This only moves the widgets on screen; nothing is stored until BtnSaveHud runs.
			HudWidgets [i].Reset ();
		}
	}

	protected override void OnClose ()
	{
		base.OnClose ();
		gameObject.SetActiveRecursively (false);
	}

	public override void Reset(IUIState state, params object[] messages) {
		gameObject.SetActiveRecursively (true);
		for (int i = 0; i < HudWidgets.Length; i++) {
			
			Vector2 pos = BFController.Instance.model.BfHudPosition.GetPrefV2 (HudWidgets [i].key);
			HudWidgets [i].SetAnchor (pos);
			if (HudWidgets [i].key == BFHudPosition.KEY_POS_AIM) {
				// After loading, the aim widget is moved to (-100, -100) and hidden, which leaves
				// it out of editing.
				HudWidgets [i].SetAnchor (new Vector2(-100, -100));
				HudWidgets [i].Hide ();
			}

		}
		// Sends the "DIY_HUD" setting action to the analytics logger each time the panel opens.
		Singleton<FlurryLogger>.Instance.Setting_Action ("DIY_HUD");
	}
}
