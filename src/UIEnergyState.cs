/*
 * Runs the energy refill dialog. The constructor caches labels, anchors and buttons by child path,
 * plus an optional video-ad group. Reset fills in the refill price, refreshes the energy display,
 * registers UpdateEnergy as the controller's energyWinUpdate callback and lays out the purchase
 * buttons. OnClose clears that callback and removes the video-ad-ready handler that OnShow added.
 * The dialog closes itself once energy is full, and hides the double-energy offer once it is
 * owned.
 */
using UnityEngine;
using jalriNor.Cs;
using jalriNor.Unity.Scenes;
using jalriNor.UI;
using jalriNor.Unity.GameObjects;
using jalriNor.Unity;

public class UIEnergyState : AbsDialogState {
	/// <summary>
	/// Child paths are relative to this dialog's transform.
	/// </summary>
	const  string strClose = "energy_closepanel/energy_closebutton";
	const  string strBtnRefillEnergy = "energy_buy/energy_buy";
	const  string strBtnDoubleEnergy = "buy_double_energy/energy_buy";
	const  string strTimeRemain = "energy_energy/energy_time/energy_st_time";
	const  string strNumEnergy = "energy_energy/energy_left/energy_num_st";
	const  string strNumGold = "energy_buy/energy_bucks_num";
	UILabel lbNumEnergy;
	UILabel lbRefillNumGold;
	UILabel lbDoubleNumGold;
	UILabel lbTimeRemain;
	BFController controller;
	BFModel model;
	/// <summary>
	/// These are the anchor offsets captured at construction; UpdateUI restores them when double
	/// energy is not owned.
	/// </summary>
	Vector2 originPosBtn;
	Vector2 originPosDesc;

	Transform doubleEnergyBtn;
	Transform doubleEnergyDesc;

	UIAnchor refillEnergyBtn;
	UIAnchor refillEnergyDesc;

	Transform gpVideoAd;
	UIButton videoButton;

	public UIEnergyState(string key, bool hasTopBar) : base(key, hasTopBar) {
		controller = SingletonScript<BFController>.Instance;
		model = controller.model;

		gpVideoAd = transform.Find("gp_video_ad");
		// The video-ad group is optional, and every later use of it checks for null.
		if(gpVideoAd != null) {
			videoButton = GameObjectHelper.AddButtonScript(gpVideoAd.gameObject, BtnVideoAd, GameObjectHelper.BtnType.Normal);
			TweenHelper.AddStretchScaleTween(gpVideoAd.FindChild("icon_energy").gameObject, 1, 1.2f, 1);
			TweenHelper.AddStretchScaleTween(gpVideoAd.Find("icon_add").gameObject, 1, 1.2f, 1);
		}



		doubleEnergyBtn = transform.Find("buy_double_energy");
		doubleEnergyDesc = transform.Find("lb_double_energy");
		refillEnergyBtn = transform.FindComponent<UIAnchor>("energy_buy");
		refillEnergyDesc = transform.FindComponent<UIAnchor>("energy_st_desc2");
		// With runOnlyOnce off and the anchors enabled, they keep re-applying relativeOffset, so
		// the offsets UpdateUI writes take effect.
		refillEnergyBtn.runOnlyOnce = refillEnergyDesc.runOnlyOnce = false;
		refillEnergyBtn.enabled = refillEnergyDesc.enabled = true;

		lbTimeRemain = transform.Find(strTimeRemain).GetComponent<UILabel>();
		lbNumEnergy = transform.Find(strNumEnergy).GetComponent<UILabel>();
		lbDoubleNumGold = transform.FindComponent<UILabel>("buy_double_energy/energy_bucks_num");
		// The double-energy price is written once here, while the refill price is rewritten on
		// every Reset.
		lbDoubleNumGold.text = SingletonScript<PMConfigReader>.Instance.prop.DoubleEnergy.NumCurrency.ToString();
		lbRefillNumGold = transform.Find(strNumGold).GetComponent<UILabel>();



		UIButton btnClose = InitButton(strClose, Last, GameObjectHelper.BtnType.Back);
		btnClose.disabledColor = btnClose.pressed = btnClose.hover = btnClose.defaultColor;
		InitButton(strBtnRefillEnergy, new EventDelegate.Callback(BtnBuyEnergy), GameObjectHelper.BtnType.Normal);
		InitButton(strBtnDoubleEnergy, new EventDelegate.Callback(BtnDoubleEnergy), GameObjectHelper.BtnType.Normal);

		originPosDesc = transform.FindComponent<UIAnchor>("energy_st_desc2").relativeOffset;
		originPosBtn = transform.FindComponent<UIAnchor>("energy_buy").relativeOffset;
	}

	void BtnVideoAd() {
		// Last runs before the ad is shown, so the dialog is closed first. If no ad is ready or
		// the model refuses another energy ad, only a toast appears.
		if(DoodlePlatform.IsVideoAdsReady() && model.UnityAd.CanWatchEnergyAd()) {
			Last();
			model.UnityAd.ShowUnityAd("TYPE_ENERGY");
			DoodlePlatform.ShowVideoAds();
		} else {
			DoodlePlatform.ShowToast("No video clips available! Please try it later.");
		}
	}
	void UpdateEnergy() {
		// The controller can call this through energyWinUpdate, so it returns early while the
		// dialog is hidden.
		if(!gameObject.active) {
			return;
		}
		// Wraps the current energy in an NGUI color tag, followed by "/" and the full-energy
		// amount from config.
		lbNumEnergy.text = "[ff9292]" + model.Energy + "[-]/" + SingletonScript<PMConfigReader>.Instance.exGlobal.NumFullEnergy;
		if(model.IsEnergyFull()) {
			Last();
		} else {
			int remainTime = SingletonScript<BFController>.Instance.model.EnergyManager.RemainRecoveryTimeSec();
			// Example: remainTime = 125 gives "02 M 05 S". D2 pads to two digits, and minutes
			// above 99 print more digits.
			lbTimeRemain.text = string.Format("{0:D2} M {1:D2} S", remainTime/60, remainTime % 60);

		}
	}
	void BtnDoubleEnergy() {
		Last();
		if(controller.BuyProps(SingletonScript<PMConfigReader>.Instance.prop.DoubleEnergy))
			UpdateUI();
	}

	void BtnBuyEnergy() {
		Last();
		if(controller.BuyEnergy()) 
			SingletonMonoBehaviour<SoundManager>.Instance.Play("fx_energy_refill");
	}

	/// <summary>
	/// Returns to the previous screen through the UI manager of the current scene type. The
	/// inactive check makes a second call after the dialog is hidden do nothing.
	/// </summary>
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
		// Clearing the callback stops the controller from updating this dialog after it closes.
		// The unsubscribe pairs with the subscription in OnShow.
		SingletonScript<BFController>.Instance.energyWinUpdate = null;
		if(gpVideoAd != null) {
			UnityHandler.Instance.onVideoAdReady -= SetUnityAdReady;
		}
	}

	public override void Reset(IUIState state, params object[] messages) {
		lbRefillNumGold.text = SingletonScript<PMConfigReader>.Instance.prop.Energy.NumCurrency.ToString();
		UpdateEnergy();
		// Registered after the first UpdateEnergy, so the labels are already current when
		// controller updates begin.
		SingletonScript<BFController>.Instance.energyWinUpdate = UpdateEnergy;
		UpdateUI();

		if(gpVideoAd != null) {
			// The group is visible only when video ads are supported and the model allows another
			// energy ad; SetUnityAdReady then tints it.
			gpVideoAd.gameObject.SetActiveRecursively(DoodlePlatform.isSupportVideoAd() && model.UnityAd.CanWatchEnergyAd());
			SetUnityAdReady();

		}
	}

	protected override void OnShow (params object[] messages)
	{
		base.OnShow (messages);

		if(gpVideoAd != null) {
			UnityHandler.Instance.onVideoAdReady += SetUnityAdReady;
		}
	}

	void SetUnityAdReady() {
		if(gpVideoAd != null && model.UnityAd.CanWatchEnergyAd()) {
			// When the ad is ready, the group is white and the button gets distinct hover and
			// pressed colors. Otherwise every button color is gray, and a click only reaches the
			// toast branch in BtnVideoAd.
			bool isReady = DoodlePlatform.IsVideoAdsReady();
	
			GameObjectHelper.SetColor(gpVideoAd.gameObject, isReady?Color.white:Color.gray);
			if(videoButton != null) {
				if(isReady) {
					videoButton.hover = new Color(225/255f, 200/255f, 150/255f );
					videoButton.defaultColor = Color.white;
					videoButton.disabledColor = Color.gray;
					videoButton.pressed = new Color(183/255f, 163/255f, 123/255f);
				} else {
					videoButton.hover = videoButton.defaultColor = videoButton.disabledColor = videoButton.pressed =Color.gray;

				}

			}
		}
	}

	void UpdateUI() {
		// Does nothing if either double-energy object is missing from the prefab.
		if(doubleEnergyBtn == null || doubleEnergyDesc == null){return;}
		doubleEnergyBtn.gameObject.SetActiveRecursively(!model.Props.IsDoubleEnergy);
		doubleEnergyDesc.gameObject.active = !model.Props.IsDoubleEnergy;

		if(model.Props.IsDoubleEnergy) {
			// Changes only x. Example: an original offset of (0.3, 0.2) becomes (0.5, 0.2).
			refillEnergyDesc.relativeOffset = new Vector2(0.5f, originPosDesc.y);
			refillEnergyBtn.relativeOffset = new Vector2(0.5f, originPosBtn.y);
		} else {
			refillEnergyDesc.relativeOffset = originPosDesc;
			refillEnergyBtn.relativeOffset = originPosBtn;
		}
	}
}
