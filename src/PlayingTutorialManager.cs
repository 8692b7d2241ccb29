/*
 * Runs a step-by-step in-game tutorial for the current level, using config beans looked up by
 * level order and step number. TriggerTutor decides whether a tutorial applies and shows the bean
 * for the current step. Each shown step limits which HUD widgets are visible, blinks some of them
 * with arrows, may show a finger animation and dialogue, and records the signals that finish it.
 * Signal and an optional timer both advance the tutorial through MoveNextStep, which clears the
 * shown step before showing the next one. HUD widgets are added through AddWidget.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using jalriNor;
using jalriNor.Unity;
using jalriNor.Unity.GameObjects;
using jalriNor.Unity.Scenes;

public class PlayingTutorialManager : SingletonMonoBehaviour<PlayingTutorialManager>
{

	public bool IsTutoring { get { return isTutoring; } }

	private Transform panel;
	private Dictionary<string, HudWidget> widgets = new Dictionary<string, HudWidget>();
	private Dictionary<string, GameObject> blinkArrows = new Dictionary<string, GameObject>();
	private bool isTutoring;
	/// <summary>
	/// Index of the current step within the level's tutorial beans. It only grows, and Hide does
	/// not reset it.
	/// </summary>
	private int step;
	/// <summary>
	/// Signals that finish the current step, filled from the bean's '|'-separated WaitNextSignal.
	/// </summary>
	private List<string> waitSignal = new List<string>();
	private FingerMove finger;
	private UILabel lbDialogue;
	private GameObject btnPause;
	private GameObject btnCustomizeHud;
	private GameObject bgBlack;
	private GameObject bgRotate;
	private GameObject bgMove;
	private TweenAlpha tweenMove;
	private TweenAlpha tweenRotate;
	private UIPlayingState _playingState;
	/// <summary>
	/// Shown when a step lists "playing_pause". This class never assigns it, so it must be set from
	/// outside before such a step runs.
	/// </summary>
	[HideInInspector]
	public GameObject playingPause;
	public UIPlayingState PlayingState {
		set {
			this._playingState = value;
		}
		get {
			// Fetched from PlayingUIManager on first use and cached after that.
			if (_playingState == null) {
				this._playingState = (UIPlayingState) PlayingUIManager.Instance.GetState(PlayingUIManager.UI_PLAYING);
			}
			return this._playingState;
		}
	}



	#region life circle

	protected override void Awake() {
		base.Awake();
		_instance = this;

		this.panel = this.transform.Find ("Camera/Anchor/tutorialpanel");
		bgRotate = panel.Find ("bg_rotate").gameObject;
		bgMove = panel.Find ("bg_move").gameObject;
		this.bgBlack = panel.FindChild ("bg_black").gameObject;
		this.btnPause = panel.FindChild ("gameplay_pause").gameObject;
		this.lbDialogue = panel.FindComponent<UILabel> ("dialogue_top/lb_text");
		this.finger = panel.FindComponent<FingerMove> ("finger");
		this.blinkArrows.Add (BFHudPosition.KEY_POS_GRENADE, panel.Find ("arrow_grenade").gameObject);
		this.blinkArrows.Add (BFHudPosition.KEY_POS_SWITCH_GUN, panel.Find ("arrow_switch_gun").gameObject);
		// The tutorial's own pause button does the real pause and then sends "btn_pause", so a
		// step waiting for that signal advances.
		this.btnPause.transform.AddButtonScriptInChild ("gameplay_idle", delegate
			{
				this.PlayingState.BtnPause();
				Signal("btn_pause");
			});
		this.btnCustomizeHud = panel.FindChild ("pause_setting_customize_hudpanel").gameObject;
		this.btnCustomizeHud.transform.AddButtonScriptInChild ("pause_setting_customize_hudbutton", delegate
			{
				UIPauseState s = (UIPauseState) PlayingUIManager.Instance.GetState(PlayingUIManager.UI_PAUSE);
				s.BtnCustomizeHud();
				Signal("btn_customize_hud");
			});
	}
	#endregion






	/// <summary>
	/// Sets up a pulse from 0.4 to 0.1 alpha every half second, but does not start the tween.
	/// </summary>
	private void AddTweenAlpha(TweenAlpha tween) {
		tween.from = 0.4f;
		tween.to = 0.1f;
		tween.style = UITweener.Style.PingPong;
		tween.duration = 0.5f;
	}
	public void AddWidget (HudWidget widget) {
		// Dictionary.Add throws on a duplicate key, so each widget key can be added only once.
		widgets.Add (widget.key, widget);
	}
	public void Hide() {
		this.panel.gameObject.SetActiveRecursively(false);
		this.isTutoring = false;
		this.waitSignal.Clear ();
		foreach (var item in widgets) {
			item.Value.StopBlink();
		}
	}
	public void MoveNextStep() {
		// Clearing must come before step++, because ClearCurrentTutor looks up the bean at the
		// current step to stop its blinking.
		ClearCurrentTutor();
		PlayingTutorBean currentBean = PMConfigReader.Instance.playingTutor.GetTutorBean(LevelLoader.Instance.LevelBean.Order, step);
		if (currentBean != null) {
            FlurryLogger.Instance.Tutorial_Complete(currentBean.Step.ToString());
		}
		step++;
		PlayingTutorBean nextBean = PMConfigReader.Instance.playingTutor.GetTutorBean(LevelLoader.Instance.LevelBean.Order, step);
		// When no bean exists for the new step, SetTutorStep does nothing, and the tutorial stays
		// cleared with isTutoring false.
		SetTutorStep(nextBean);
	}
	private void ClearCurrentTutor() {
		this.isTutoring = false;
		this.waitSignal.Clear ();
		this.bgMove.active = this.bgRotate.active = false;
		this.finger.Hide ();
		if (this.lbDialogue.active) {
			this.lbDialogue.parent.gameObject.SetActiveRecursively(false);
		}
		if (this.btnCustomizeHud.active) {
			this.btnCustomizeHud.SetActiveRecursively(false);
		}
		if (this.btnPause.active) {
			this.btnPause.SetActiveRecursively(false);
		}
		if (this.bgBlack.active) {
			this.bgBlack.SetActiveRecursively(false);
		}
		PlayingTutorBean prevBean = PMConfigReader.Instance.playingTutor.GetTutorBean(LevelLoader.Instance.LevelBean.Order, step);
		StopBlink(prevBean);
	}
	private void StopBlink(PlayingTutorBean prevBean) {
		if (prevBean == null) {
			return;
		}
		// BlinkButton is comma-separated. Each name gets a KEY_POS_ prefix, and names with no
		// matching widget or arrow are skipped.
		string[] blinkBtns = prevBean.BlinkButton.Split(new char[]{ ',' });
		for (int i = 0; i < blinkBtns.Length; i++) {
			string key = "KEY_POS_" + blinkBtns[i].Trim();
			HudWidget w;
			widgets.TryGetValue(key, out w);
			if (w != null) {
				w.StopBlink();
			}
			GameObject arrow;
			blinkArrows.TryGetValue(key, out arrow);
			if (arrow != null) {
				arrow.SetActiveRecursively (false);
			}
		}
	}
	private void BlinkSwitchGun() {
		HudWidget w;
		string key = BFHudPosition.KEY_POS_SWITCH_GUN;
		widgets.TryGetValue(key, out w);
		if (w != null) {
			w.Blink();
		}
		// The switch gun widget blinks for five seconds and then stops.
		Handler.Instance.ExecDelay(5f, delegate {
			if (w != null) {
				w.StopBlink();
			}
		});
	}
	public bool TriggerTutor() {
		LevelBean currentLevel = LevelLoader.Instance.LevelBean;
		if (currentLevel.LevelID == Level.DailyEventLevelID) {
			return false;
		}
		// For levels with order 6 or 7 whose previous level has no stars, only the switch gun
		// button blinks, and the method returns true without showing a step.
		if (currentLevel.Order >5 && currentLevel.Order <= 7) {
			if (BFController.Instance.model.GetStarOfLevel(currentLevel.Order - 1) <= 0 ){
				BlinkSwitchGun();
				return true;
			}
		}
		if (!HasTutorial() || !DoodlePlatform.isOpenPlayingTutor() || !SceneManager.Instance.IsPlayingScene()) {
			Hide();
			return false;
		}
		PlayingTutorBean bean = PMConfigReader.Instance.playingTutor.GetTutorBean(currentLevel.Order, step);
		// A step is shown only while the UI state named in its Panel is the current one.
		if (bean == null || bean.Panel != PlayingUIManager.Instance.CurrentStateKey) {
			Hide();
			return false;
		}

		// Beans for levels 1000 to 1002 are shown only once; a saved one-shot flag blocks them on
		// later calls.
		if (bean != null && bean.Level >= 1000 && bean.Level <= 1002) {
			if (Database.BFOneShot.IsShowFreeTrainHPTutor)
			{
				return false;
			}
			Database.BFOneShot.IsShowFreeTrainHPTutor = true;
		}

		SetTutorStep(bean);
		return true;
	}
	public bool HasTutorial() {
		LevelBean currentLevel = LevelLoader.Instance.LevelBean;
		// Any star on the previous level turns the tutorial off. Otherwise a tutorial exists only
		// if step 0 is configured.
		int prevLevelStar = BFController.Instance.model.GetStarOfLevel(currentLevel.Order - 1);
		if (prevLevelStar > 0) {
			return false;
		}
		PlayingTutorBean tutorBean = PMConfigReader.Instance.playingTutor.GetTutorBean(currentLevel.Order, 0);
		return tutorBean != null;
	}
	private void SetTutorStep(PlayingTutorBean bean) {
		if (bean == null) {
			return;
		}
		if (bean.Level >=1000 || bean.Level == 5) {
			finger.SetLeftRotate();
			if (bean.Level == 5) {
				BlinkSwitchGun();
			}
		}
        FlurryLogger.Instance.Tutorial_start(bean.Step.ToString());
		this.panel.gameObject.active = true;
		this.isTutoring = true;
		this.bgMove.active = this.bgRotate.active = false;
		ShowTutorWidgets(bean);
		BlinkTutorWidgets(bean);
		// Steps with AutoNextStepSec > 0 advance on a timer as well as on a signal. The timer moves
		// on only from its own step, while that step is still shown.
		if (bean.AutoNextStepSec > 0) {
			int timerStep = step;
			Handler.Instance.ExecDelay(bean.AutoNextStepSec, delegate {
				if (this.isTutoring && this.step == timerStep) {
					this.MoveNextStep();
				}
			});
		}
		this.waitSignal.Clear ();
		string[] signals = bean.WaitNextSignal.Split (new char[]{ '|' });
		for (int i = 0; i < signals.Length; i++) {
			this.waitSignal.Add(signals[i].Trim());
		}
		// A rotate action shows bgMove and a joystick action shows bgRotate; other actions show
		// neither.
		switch (bean.Action) {
		case "fingermove:rotate":
			this.finger.SetRotate ();
			bgMove.active = true;
			break;
		case "fingermove:joystick":
			this.finger.SetMove ();
			bgRotate.active = true;
			break;
		default:
			break;
		}
		string dlg = bean.Dialogue.Trim();
		// A dialogue of "0" leaves the dialogue box as it is instead of showing it.
		if (dlg != "0") {
			this.lbDialogue.parent.gameObject.SetActiveRecursively(true);
			this.lbDialogue.text = dlg;
		}
	}

	private void BlinkTutorWidgets (PlayingTutorBean bean) {
		string[] blinkBtns = bean.BlinkButton.Split(new char[]{ ',' });
		for (int i = 0; i < blinkBtns.Length; i++) {
			string key = "KEY_POS_" + blinkBtns[i].Trim();
			HudWidget w;
			widgets.TryGetValue(key, out w);
			if (w != null) {
				w.Blink();
			}
			GameObject arrow;
			blinkArrows.TryGetValue(key, out arrow);
			if (arrow != null) {
				arrow.SetActiveRecursively (true);
			}
		}
	}

	private void ShowTutorWidgets (PlayingTutorBean bean) {
		string[] btns = bean.Button.Split(new char[]{ ',' });
		// Every widget is hidden first, so only those listed in the bean's comma-separated Button
		// field are shown. Four names refer to tutorial objects, and the rest are HUD keys given
		// the KEY_POS_ prefix.
		this.btnPause.gameObject.SetActiveRecursively(false);
		foreach (var item in this.widgets) {
			item.Value.Hide();
		}
		for (int i = 0; i < btns.Length; i++) {
			string key = btns[i].Trim ();
			if (key == "playing_pause") {
				this.playingPause.SetActiveRecursively(true);
			} else if (key == "pause") {
				this.btnPause.gameObject.SetActiveRecursively(true);
			} else if (key == "bg_black") {
				this.bgBlack.gameObject.SetActiveRecursively(true);
			} else if (key == "customize_hud") {
				this.btnCustomizeHud.gameObject.SetActiveRecursively(true);
			} else {
				key = "KEY_POS_" + btns[i].Trim();
				HudWidget w;
				widgets.TryGetValue(key, out w);
				if (w != null) {
					w.Show();
				}
			}
		}
		PlayingState.UpdateStandOrCrouch( );
		HudWidget binding;
		// The aim widget is hidden after the listed widgets are shown, so listing it in a bean has
		// no lasting effect.
		widgets.TryGetValue(BFHudPosition.KEY_POS_AIM, out binding);
		if (binding != null) {
			binding.Hide();
		}
		PlayingState.UpdateProps();
	}
	public void Signal (string signal) {
		if (!this.isTutoring || signal == null) {
			return;
		}
		for (int i = 0; i < this.waitSignal.Count; i++) {
			if (this.waitSignal[i] == signal) {
				MoveNextStep();
				// The break is needed because MoveNextStep clears waitSignal and refills it for
				// the next step while this loop is still running.
				break;
			}
		}
	}
	public void SetUIRunOutTutor() {
		if (!HasTutorial() || !DoodlePlatform.isOpenPlayingTutor()) {
			return;
		}
		PlayingTutorBean bean = PMConfigReader.Instance.playingTutor.GetShowingButton(LevelLoader.Instance.LevelBean.Order);
		if (bean != null) {
			ShowTutorWidgets(bean);
		}
		// The pause button and black background are hidden after the widgets are shown, even when
		// the bean listed them.
		this.btnPause.gameObject.SetActiveRecursively(false);
		this.bgBlack.gameObject.SetActiveRecursively(false);

	}
}
