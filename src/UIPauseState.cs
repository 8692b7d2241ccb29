/*
 * Runs the in-game pause panel, which has exit, resume and HUD-customize buttons plus music, sound
 * effect and joystick toggles and a touch sensitivity slider. The constructor resumes time, reads
 * the initial control states from the model's settings and routes later changes to SettingManager.
 * Opening the panel (Reset) unlocks exit, may hide exit during early tutorial levels, and freezes
 * time. Closing it restores time, and the static Pause and StopPause keep Time.timeScale and
 * isPausing in step.
 */
using UnityEngine;
using jalriNor.Cs;
using jalriNor.UI;
using jalriNor.Unity;
using jalriNor.Unity.GameObjects;
using Game;

public class UIPauseState : AbsPanelState
{
	/// <summary>
	/// Set by the first exit press and cleared on each Reset, so repeated presses call
	/// GameLoop.Exit only once per opening.
	/// </summary>
	public static bool lockExit;
	const string strCBMusic = "pause_music_checkbox/pause_setting_off";
	const string strCBSfx = "pause_sfx_checkbox/pause_setting_off";
	const string strCBJoystic = "pause_notification_checkbox/pause_setting_off";
	const string strTouchSlider = "pause_setting_progressbar/pause_setting_progressbar_back";
	const string strCustomizeHud = "pause_setting_customize_hudpanel/pause_setting_customize_hudbutton";
	UIToggle music, sfx, staticJoystick;
	UISlider touchSensitivitySlider;
	GameObject gpExit;

	public static bool isPausing;

	public UIPauseState(string key,bool hasTopBar)
		:base(key,hasTopBar){
		// Starts with time running and isPausing false, whatever a prior pause left behind.
		StopPause ();
		gpExit = transform.Find ("pause_exit").gameObject;

		//input button event
		InitButton ("pause_exit/pause_blue_s", BtnExit, GameObjectHelper.BtnType.Back);
		InitButton ("pause_resume/pause_yellow_s", BtnResume, GameObjectHelper.BtnType.Normal);
		InitButton (strCustomizeHud, BtnCustomizeHud, GameObjectHelper.BtnType.Normal);

		music = transform.Find (strCBMusic).GetComponent<UIToggle> ();
		sfx = transform.Find (strCBSfx).GetComponent<UIToggle> ();
		staticJoystick = transform.Find (strCBJoystic).GetComponent<UIToggle> ();
		touchSensitivitySlider = transform.Find (strTouchSlider).GetComponent<UISlider> ();

		// startsActive only gives each toggle its starting state, while the slider value is set
		// directly.
		music.startsActive = model.Setting.ToggleMusic;
		sfx.startsActive = model.Setting.ToggleSfx;
		staticJoystick.startsActive = model.Setting.ToggleStaticJoystick;
		touchSensitivitySlider.value = model.Setting.Sensitive;

		// AddWithClear replaces any handler already registered, so each control ends up with just
		// the one SettingManager callback.
		EventDelegate.AddWithClear (music.onChange, new EventDelegate.Callback(
		()=>{
			SettingManager.Instance.OnMusicChange();
		}));
		EventDelegate.AddWithClear (sfx.onChange, new EventDelegate.Callback(
		()=>{
			SettingManager.Instance.OnSfxChange();
		}));
		EventDelegate.AddWithClear (staticJoystick.onChange, new EventDelegate.Callback(
		()=>{
			SettingManager.Instance.OnJoystickChange();
		}));
		EventDelegate.AddWithClear (touchSensitivitySlider.onChange, new EventDelegate.Callback(
		()=>{
			SettingManager.Instance.OnTouchSensitivityChange();
		}));
	}

	void BtnExit(){

		if (lockExit) {
			return;
		}
		lockExit = true;

		GameLoop.Instance.Exit ();
	}

	void BtnResume() {
		GameLoop.Instance.Resume ();
	}

	public void BtnCustomizeHud() {
		PlayingUIManager.Instance.Next(PlayingUIManager.UI_CUSTOMIZE_HUD);
	}

	public override void Prepare() {
		gameObject.SetActiveRecursively(false);
	}

	protected override void OnClose() {
		base.OnClose();
		StopPause();
	}

	public override void Reset(IUIState state, params object[] messages) {
		lockExit = false;

		SoundManager.Instance.TurnLowHP (false);

		DoodlePlatform.ShowFeatureviewRect (DoodlePlatform.LAND_TOP);

		LevelBean levelBean = LevelLoader.Instance.LevelBean;
		// The exit group is hidden when the level order is five or lower, the level at index Order
		// − 1 has no stars, and the playing tutorial is enabled; for example, Order 3 with zero
		// stars at index 2.
		if (levelBean.Order <= (int)LevelBean.Level.Five && model.GetStarOfLevel(levelBean.Order - 1) <= 0 && DoodlePlatform.isOpenPlayingTutor()) {
			
			gpExit.SetActiveRecursively (false);

		}

		Singleton<FlurryLogger>.Instance.Setting_Open ("game");
		Pause ();
	}

	/// <summary>
	/// Both static methods can be called from outside the panel; pausing sets timeScale to 0, and
	/// StopPause sets it back to 1.
	/// </summary>
	public static void Pause(){
		Time.timeScale = 0f;
		isPausing = true;
	}

	public static void StopPause(){
		Time.timeScale = 1f;
		isPausing = false;
	}
}
