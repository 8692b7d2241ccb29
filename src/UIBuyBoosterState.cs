/*
 * Shows a purchase dialog for one booster or VIP item described by a PropBean. Reset takes the
 * bean from the first message and fills the price, currency icon, amount, title, description and
 * item icon, and it shows the sale badge and original price for "Weapon_VIP" only. BtnBuy and
 * BtnClose both leave the dialog through the UI manager for the current scene type. BtnBuy then
 * sends "RefillEnergy" to the energy purchase and every other bean to the prop purchase, and plays
 * a sound on success.
 */
using UnityEngine;
using jalriNor.Unity;
using jalriNor.UI;
using Cs = jalriNor.Cs;
using jalriNor.Unity.GameObjects;
using jalriNor.Unity.Scenes;

public class UIBuyBoosterState : AbsDialogState {
	PropBean bean;
	UILabel lbCostNum, lbDesc, lbTitle, lbNumProp;
	UISprite iconCurrencyType, iconProp, iconGrenade;
	GameObject iconAllWeapon, iconEnergy, iconDailyTrain, iconOnSale, iconGold;
	UILabel lbOriginPrice;

	public UIBuyBoosterState(string key, bool hasTopBar)
		: base(key, hasTopBar) {
		// Each child path below must exist under this transform; a missing one makes Find return
		// null and the lookup that follows throws.
		transform.Find ("buybooster_edit_ui_back").gameObject.AddMissingComponent<BoxCollider> ();
		iconOnSale = transform.Find ("on_sale_icon").gameObject;
		iconGold = transform.Find ("on_sale_gold").gameObject;
		lbOriginPrice = transform.FindComponent<UILabel> ("on_sale_lb_origin");
		// The original price text is set once here from config and is not refreshed per bean;
		// Reset only decides whether it is visible.
		lbOriginPrice.text = PMConfigReader.Instance.weapon.TotalGold.ToString ();
		iconDailyTrain = transform.Find ("buybooster_icon_daily_train").gameObject;
		iconAllWeapon = transform.Find ("buybooster_icon_all_weapon").gameObject;
		iconEnergy = transform.Find ("buybooster_icon_energy").gameObject;
		iconGrenade = transform.Find ("buybooster_icon_grenade_b").GetComponent<UISprite> ();
		iconProp = transform.Find ("buybooster_icon_health_kit_b").GetComponent<UISprite> ();
		lbNumProp = transform.Find ("buybooster_booster_amount").GetComponent<UILabel> ();
		lbTitle = transform.Find ("buybooster_title_booster").GetComponent<UILabel> ();
		lbDesc = transform.Find ("buybooster_booster_desc").GetComponent<UILabel> ();
		lbCostNum = transform.Find ("buybooster_bucks_buy/buybooster_bucks_num").GetComponent<UILabel> ();
		iconCurrencyType = transform.Find ("buybooster_bucks_buy/buybooster_bucks_icon").GetComponent<UISprite> ();

		var btn = InitButton ("buybooster_closepanel/buybooster_closebutton", BtnClose, GameObjectHelper.BtnType.Back);
		// Hover is set to the default color, then pressed takes hover, then disabled takes
		// pressed, so the close button keeps one tint in every state.
		btn.disabledColor = btn.pressed = btn.hover = btn.defaultColor;
		InitButton ("buybooster_bucks_buy/buybooster_buy_back", BtnBuy, GameObjectHelper.BtnType.Normal);
	}

	void BtnBuy() {

		WinTopBar.isNextTimeRefresh = false;//不会自动刷新弹窗，自动刷新弹窗 导致 BFController的回调 丢失

		if (Cs.Singleton<SceneManager>.Instance.IsPlayingScene ()) {
			// The dialog is dismissed before the purchase call below, so the purchase runs after
			// this state has been left.
			PlayingUIManager.Instance.Last ();
		} else {
			MainUIManager.Instance.Last ();
		}

		bool isOK;
		// "RefillEnergy" goes to BuyEnergy without the bean; every other ID passes the whole bean
		// to BuyProps.
		switch (bean.StringID) {
	
		case "RefillEnergy":
			isOK = BFController.Instance.BuyEnergy ();
			break;
		default:
			isOK = BFController.Instance.BuyProps (bean);
			break;
		}

		// No sound plays when the purchase returns false; "3_StoreBoosterPlus" items get the
		// purchased sound and all others get the add-item sound.
		if (isOK) {
			if (bean.PropType == "3_StoreBoosterPlus") {
				SoundManager.Instance.Play (SoundURI.fx_purchased);
			} else {
				SoundManager.Instance.Play (SoundURI.fx_add_item);
			}
		}
	}

	void BtnClose() {
		if (Cs.Singleton<SceneManager>.Instance.IsPlayingScene ()) {
			PlayingUIManager.Instance.Last ();
		} else {
			MainUIManager.Instance.Last ();
		}
	}

	public override void Prepare() {
		gameObject.SetActiveRecursively(false);
	}

	public override void Reset(IUIState state, params object[] messages) {
		// With no message the bean from the previous opening stays in use.
		if (messages.Length > 0) {
			bean = (PropBean)messages [0];
		}

		if (Cs.Singleton<SceneManager>.Instance.IsPlayingScene ()) {
			// Gameplay is frozen only when the dialog opens inside a playing scene.
			Time.timeScale = 0f;
		} 

		lbCostNum.text = bean.NumCurrency.ToString ();
		// The comparison ignores case, so "Gold" or "GOLD" shows "gems_icon"; any other currency
		// shows "bucks_icon".
		iconCurrencyType.spriteName = bean.CurrencyType.ToLower () == "gold" ? "gems_icon" : "bucks_icon";
		lbNumProp.text = "x" + bean.NumItem;
		// The amount label hides when NumItem is 0; NumItem 3 shows "x3".
		lbNumProp.gameObject.active = bean.NumItem != 0;
		// These two VIP IDs always show "x2", whatever NumItem holds.
		if (bean.StringID == "Enegy_VIP" || bean.StringID == "Training_VIP") {
			lbNumProp.gameObject.active = true;
			lbNumProp.text = "x2";
		}
		lbDesc.text = bean.Description;
		lbTitle.text = bean.Name.ToUpper ();

		//on sale
		iconOnSale.active = iconGold.active = false;
		// Sale visuals start hidden on every Reset so they do not carry over from an earlier
		// "Weapon_VIP" opening; only that branch turns them back on.
		lbOriginPrice.gameObject.SetActiveRecursively (false);

		if (bean.StringID == "Booster_Grenade") {
			iconEnergy.active = false;
			iconGrenade.active = true;
			iconProp.active = false;
			iconAllWeapon.active = false;
			iconDailyTrain.active = false;
		} else if (bean.StringID == "Weapon_VIP") {
			iconEnergy.active = false;
			iconGrenade.gameObject.active = false;
			iconProp.gameObject.active = false;
			iconAllWeapon.active = true;
			iconDailyTrain.active = false;

			//on sale
			iconOnSale.active = iconGold.active = true;
			lbOriginPrice.gameObject.SetActiveRecursively (true);
		} else if (bean.StringID == "Enegy_VIP") {
			iconEnergy.active = true;
			iconGrenade.gameObject.active = false;
			iconProp.gameObject.active = false;
			iconAllWeapon.active = false;
			iconDailyTrain.active = false;
		} else if (bean.StringID == "Training_VIP") {
			iconEnergy.active = false;
			iconGrenade.gameObject.active = false;
			iconProp.gameObject.active = false;
			iconAllWeapon.active = false;
			iconDailyTrain.active = true;
		} else {
			iconDailyTrain.active = false;
			iconEnergy.active = false;
			iconAllWeapon.active = false;
			iconGrenade.active = false;
			iconProp.active = true;
			iconProp.spriteName = GetSpriteName (bean.StringID);
		}
	}

	/// <summary>
	/// Maps an item ID to a sprite name in the atlas; an ID with no match returns null.
	/// </summary>
	string GetSpriteName(string stringID) {

		if (stringID == "RefillEnergy") {

			return "double_energy";

		} else if (stringID == "Booster_Grenade") {

			return "grenade_b";

		} else if (stringID == "Booster_HealthKit") {

			return "health_kit_b";
			
		} else if (stringID == "Booster_Grenade_HealthKit") {

			return "health_kitgrenade_big";
			
		} else if (stringID == "Enegy_VIP") {

			return "double_energy";
			
		} else if (stringID == "Training_VIP") {

			return "training";
			
		} else if (stringID == "Weapon_VIP") {

			return "allweapons";
			
		}
		return null;
	}
}
