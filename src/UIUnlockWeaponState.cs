/*
 * Confirmation dialog for unlocking a weapon. Reset takes the WeaponBean passed as the first
 * message and shows its unlock price and sprite, the buy button asks the controller to unlock it,
 * and close returns to the previous state.
 */
using UnityEngine;
using jalriNor.UI;
using jalriNor.Unity;
using jalriNor.Unity.Scenes;
using jalriNor.Unity.GameObjects;


/// <summary>
/// 解锁武器确认界面
/// </summary>
public class UIUnlockWeaponState : AbsDialogState
{

    public UIUnlockWeaponState(string key, bool hasTopBar)
        : base(key, hasTopBar)
    {
        lbCostNum = transform.FindComponent<UILabel>("unlockweapon_buy/unlockweapon_bucks_num");
        iconWeapon = transform.FindComponent<UISprite>("unlockweapon_gun_pic");

        InitButton("unlockweapon_buy/unlockweapon_buy", BtnBuy,GameObjectHelper.BtnType.Back);
        UIButton closeButton = InitButton("unlockweapon_closepanel/unlockweapon_closebutton", delegate()
        {
            SingletonScript<MainUIManager>.Instance.Last();
        }, GameObjectHelper.BtnType.Normal);
        // Every button colour is set to the default, so the close button never changes tint on
        // hover, press or disable.
        closeButton.disabledColor = closeButton.pressed = closeButton.hover = closeButton.defaultColor;
    }

    private WeaponBean bean;

    private UILabel lbCostNum;
    
    private UISprite iconWeapon;

    private void BtnBuy()
    {
        // The callback passed in also returns to the previous state; a true result plays the
        // purchase sound and returns at once.
        if (SingletonScript<BFController>.Instance.UnlockWeapon(bean,delegate
        {
            SingletonScript<MainUIManager>.Instance.Last();
        }))
        {
            SingletonMonoBehaviour<SoundManager>.Instance.Play(SoundURI.fx_purchased);
            SingletonScript<MainUIManager>.Instance.Last();
        }
    }

    public override void Prepare()
    {
        gameObject.SetActiveRecursively(false);
    }

    public override void Reset(IUIState state, params object[] messages)
    {
        // Without a message the previous bean is kept, so the first show must pass one.
        if (messages.Length > 0)
        {
            bean = (WeaponBean)messages[0];
        }

        lbCostNum.text = bean.UnlockGold + "";
        // The weapon's StringID doubles as its sprite name.
        iconWeapon.spriteName = bean.StringID;
    }
}
