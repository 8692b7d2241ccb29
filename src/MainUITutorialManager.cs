using System;
using System.Collections.Generic;
using UnityEngine;
using jalriNor.Unity.GameObjects;

/// <summary>
/// Runs the menu tutorial. The saved BFModel.TutorialStep is the Order of the current Tutorial
/// row; its Event names the screen the step waits for and the button that is laid over it. A tap
/// on that button completes the step and does the real button's work.
/// </summary>
public class MainUITutorialManager : SingletonMonoBehaviour<MainUITutorialManager>
{

	public bool IsTutoring { get { return isTutoring; } }

	private Transform panel;
	private bool isTutoring;
	private FingerMove finger;
	private GameObject bgBlack;
	private Dictionary<string, TutorEvent> events = new Dictionary<string, TutorEvent>();

	private class TutorEvent
	{
		public string panelKey;
		public GameObject button;
		public Action action;
	}

	#region life circle

	protected override void Awake() {
		base.Awake();

		this.panel = this.transform.Find ("Camera/Anchor/tutorialpanel");
		this.bgBlack = panel.FindChild ("bg_black").gameObject;
		this.finger = panel.FindComponent<FingerMove> ("finger");

		AddEvent ("start", MainUIManager.UI_LOADING, "tutor_start", delegate {
			MainUIManager.Instance.GetState<UILoadingState>(MainUIManager.UI_LOADING).TutorBtnStart();
		});
		AddEvent ("upgrade", MainUIManager.UI_CHOOSE_LEVEL, "tutor_upgrade", delegate {
			MainUIManager.Instance.GetState<UILevelModeState>(MainUIManager.UI_CHOOSE_LEVEL).TutorBtnUpgrade();
		});
		AddEvent ("train", MainUIManager.UI_STORE, "tutor_train", delegate {
			MainUIManager.Instance.GetState<UIStoreState>(MainUIManager.UI_STORE).FreeTrain();
		});
	}
	#endregion

	private void AddEvent(string name, string panelKey, string buttonPath, Action action) {
		TutorEvent e = new TutorEvent ();
		e.panelKey = panelKey;
		e.button = panel.Find (buttonPath).gameObject;
		e.action = action;
		e.button.AddButtonScript (delegate {
			OnTutorButton (e);
		}, GameObjectHelper.BtnType.Normal);
		events.Add (name, e);
	}

	public void Hide() {
		this.panel.gameObject.SetActiveRecursively(false);
		this.isTutoring = false;
	}

	/// <summary>
	/// Shows the current step when its screen is the current one; otherwise hides the tutorial.
	/// Steps with an event of another scene or screen (e.g. "sale") are completed by that screen.
	/// </summary>
	public bool TriggerTutor() {
		TutorialBean bean = PMConfigReader.Instance.tutorial.GetBean(BFController.Instance.model.TutorialStep);
		TutorEvent e = null;
		if (bean != null && bean.Event != null) {
			events.TryGetValue(bean.Event.Trim().ToLower(), out e);
		}
		if (e == null || e.panelKey != MainUIManager.Instance.CurrentStateKey) {
			Hide();
			return false;
		}

		FlurryLogger.Instance.Tutorial_start(bean.Step.ToString());
		this.panel.gameObject.SetActiveRecursively(true);
		foreach (var item in events) {
			item.Value.button.SetActiveRecursively(item.Value == e);
		}
		this.bgBlack.SetActiveRecursively(true);
		this.finger.SetClick(e.button.transform);
		this.isTutoring = true;
		return true;
	}

	/// <summary>
	/// The step is saved as done before the action runs, since the action may leave the scene.
	/// </summary>
	private void OnTutorButton(TutorEvent e) {
		if (!this.isTutoring) {
			return;
		}
		Hide();
		BFController.Instance.model.TutorialStep++;
		e.action();
	}
}
