/*
 * Dialog announcing a weapon: Reset fills the name, power and icon from a WeaponBean, and the
 * check button closes this dialog, then opens the weapon screen with that same bean.
 */
using UnityEngine;

using jalriNor.Unity;
using jalriNor.Unity.GameObjects;
using jalriNor.UI;

public class UINewWeaponState : AbsDialogState {
	WeaponBean bean;
	UISprite iconWeapon;
	UILabel lbName, lbPower;
	
	public UINewWeaponState(string key, bool hasTopBar) : base(key, hasTopBar) {
		iconWeapon = transform.FindComponent<UISprite>("unlockweapon_gun_pic");
		lbName = transform.FindComponent<UILabel>("unlockweapon_gun_name");
		lbPower = transform.FindComponent<UILabel>("weapon_power");
		
		InitButton("unlockweapon_buy/unlockweapon_buy", BtnCheck, GameObjectHelper.BtnType.Normal);
		UIButton closeBtn = InitButton("unlockweapon_closepanel/unlockweapon_closebutton", delegate {
			MainUIManager.Instance.Last();
		} , GameObjectHelper.BtnType.Back);
		// Copying defaultColor into every other state keeps the close button's tint unchanged when
		// pressed, hovered or disabled.
		closeBtn.disabledColor = closeBtn.pressed = closeBtn.hover = closeBtn.defaultColor;
	}
	
	void BtnCheck() {		
		// This dialog is left before the weapon screen is opened with the stored bean.
		MainUIManager.Instance.Last();

		MainUIManager.Instance.Next(MainUIManager.UI_WEAPON, bean);
	}
	
	public override void Prepare() {
		gameObject.SetActiveRecursively(false);
	}

	public override void Reset(IUIState state, params object[] messages) {
		// With no messages, the bean from the previous Reset is reused.
		if(messages.Length > 0) {
			bean = (WeaponBean)messages[0];
		}

		lbName.text = bean.Name;
		lbPower.text = "POWER: [-][00ff00]" + model.Weapon.Power(bean.StringID) + "[-]/" + model.Weapon.GetMaxPowerOfEquiped();
		iconWeapon.spriteName = bean.StringID;
	}
}
