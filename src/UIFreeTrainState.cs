/*
 * Runs the free-training refill dialog. The constructor caches its labels and wires the close and
 * buy buttons. Reset writes the price, refreshes the count and registers UpdateFreeTrain as the
 * controller's buyFreeHPUpdate callback, which OnClose clears. The dialog closes itself as soon as
 * a free training is available. Otherwise it shows an hours-minutes-seconds countdown when server
 * time is synced, or an offline label when it is not.
 */
using UnityEngine;
using jalriNor.Cs;
using jalriNor.Unity.Scenes;
using jalriNor.UI;
using jalriNor.Unity.GameObjects;
using jalriNor.Unity;

public class UIFreeTrainState : AbsDialogState {
	const  string strClose = "energy_closepanel/energy_closebutton";
	const  string strBtnBuy = "energy_buy/energy_buy";
	const  string strTimeRemain = "energy_energy/energy_time/energy_st_time";
	const  string strNumEnergy = "energy_energy/energy_left/energy_num_st";
	const  string strNumGold = "energy_buy/energy_bucks_num";
	UILabel lbNumFreeTrain;
	UILabel lbNumGold;
	UILabel lbTimeRemain;
	/// <summary>
	/// The offline label and the wait label with its timer are shown as alternatives.
	/// </summary>
	GameObject lbOffline;
	GameObject lbPlusWait;

	public UIFreeTrainState(string key, bool hasTopBar) : base(key, hasTopBar) {
		lbPlusWait = transform.Find("energy_energy/energy_time/energy_st_desc1").gameObject;
		lbOffline = transform.Find("energy_energy/energy_time/lb_offline").gameObject;
		lbTimeRemain = transform.Find(strTimeRemain).GetComponent<UILabel>();
		lbNumFreeTrain = transform.Find(strNumEnergy).GetComponent<UILabel>();
		lbNumGold = transform.Find(strNumGold).GetComponent<UILabel>();

		UIButton btnClose = InitButton(strClose, Last, GameObjectHelper.BtnType.Back);
		btnClose.disabledColor = btnClose.pressed = btnClose.hover = btnClose.defaultColor;
		InitButton(strBtnBuy, new EventDelegate.Callback(BtnBuyFreeTrain), GameObjectHelper.BtnType.Normal);
	}

	void UpdateFreeTrain() {
		// The controller can call this while the dialog is hidden, so it returns early in that
		// case.
		if(!gameObject.active) {
			return;
		}
		lbNumFreeTrain.text = "[ff9292]" + model.RemainFreeHPNum + "[-]/" + model.MaxFreeTrainNum;
		if( model.RemainFreeHPNum > 0 ) {
			Last();
		} else {
			if(DoodlePlatform.IsSynServerTime()) {
				int remainTime = SingletonScript<BFController>.Instance.model.FreeHPManager.RemainRecoveryTimeSec();
				// Example: remainTime = 3725 gives 3725/60/60 = 1, 3725/60 % 60 = 2 and 3725 % 60
				// = 5, shown as "01 H 02 M 05 S".
				lbTimeRemain.text = string.Format("{0:D2} H {1:D2} M {2:D2} S", remainTime/60/60,remainTime/60 % 60, remainTime % 60);
				lbPlusWait.active = lbTimeRemain.gameObject.active = true;
				lbOffline.active = false;
			} else {
				lbOffline.active = true;
				lbPlusWait.active = lbTimeRemain.gameObject.active = false;
			}
		}
	}

	void BtnBuyFreeTrain() {
		// Closes the dialog before buying; the sound plays only if the purchase succeeds.
		Last();
		if(controller.BuyFreeTrain()) 
			SingletonMonoBehaviour<SoundManager>.Instance.Play("fx_energy_refill");
	}

	void Last() {
		if(!gameObject.active) {
			return;
		}
		if(SceneManager.Instance.IsPlayingScene()) {
			SingletonScript<PlayingUIManager>.Instance.Last();
		} else {
			SingletonScript<MainUIManager>.Instance.Last();
		}
		
	}

	public override void Prepare() {
	 	gameObject.SetActiveRecursively(false);
	}

	protected override void OnClose () {
		base.OnClose ();
		SingletonScript<BFController>.Instance.buyFreeHPUpdate = null;
	}

	public override void Reset(IUIState state, params object[] messages) {
		lbNumGold.text = SingletonScript<PMConfigReader>.Instance.prop.FreeTrain.NumCurrency.ToString();
		UpdateFreeTrain();
		// Registered after the first refresh, so the controller's later calls keep the countdown
		// current until OnClose clears it.
		SingletonScript<BFController>.Instance.buyFreeHPUpdate = UpdateFreeTrain;
		
	}
}
