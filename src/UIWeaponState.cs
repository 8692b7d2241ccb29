/*
 * Drives the weapon page: the constructor binds the detail widgets and builds one list entry per
 * weapon-table row, Reset picks the weapon to show from the opening message, and Select redraws
 * the list marks and detail groups for it. selectBean is the shared state the equip, upgrade and
 * unlock buttons all act on. Equip changes the model and redraws in place; upgrade and unlock open
 * other pages with the selected bean.
 */
using UnityEngine;
using jalriNor.UI;
using jalriNor.Unity;
using jalriNor.Unity.GameObjects;

/// <summary>
/// Weapon list: owned weapons are equipped or upgraded, weapons reached by level are unlocked
/// with gold, the others stay locked until their level.
/// </summary>
public class UIWeaponState : AbsPanelState
{
    /// <summary>
    /// Same order as the Upgrade table types "0_Damage" to "3_ClipSize".
    /// </summary>
    public enum GunComponentType
    {
        Damage,
        FireRate,
        Reload,
        ClipSize
    }

    /// <summary>
    /// Entry i holds row i of the weapon table and the child weapon_item_(i+1), so the prefab needs
    /// an item slot for every row.
    /// </summary>
    private WeaponItem[] items;

    /// <summary>
    /// Not cleared when the page closes, so a Reset without messages shows the last weapon again.
    /// </summary>
    private WeaponBean selectBean;

    private UILabel lbGunName;
    private UILabel lbPower;
    private UILabel lbUnlockGold;
    private UILabel lbUnlockLevel;
    private UISprite gunPic;

    private GameObject gpEquip;
    private GameObject gpEquiped;
    private GameObject gpUpgrade;
    private GameObject gpUnlock;
    private GameObject gpLock;

    /// <summary>
    /// Read through model on each use, so equips and purchases made elsewhere show on the next
    /// redraw.
    /// </summary>
    private BFWeapon weapon
    {
        get { return model.Weapon; }
    }

    public UIWeaponState(string key, bool hasTopBar)
        : base(key, hasTopBar)
    {
        lbGunName = transform.FindComponent<UILabel>("weapon_detail/weapon_gun_name");
        lbPower = transform.FindComponent<UILabel>("weapon_detail/weapon_power");
        gunPic = transform.FindComponent<UISprite>("weapon_detail/weapon_gun_pic");

        gpEquip = transform.Find("weapon_detail/weapon_equip").gameObject;
        gpEquiped = transform.Find("weapon_detail/weapon_equiped").gameObject;
        gpUpgrade = transform.Find("weapon_detail/weapon_upgrade").gameObject;
        gpUnlock = transform.Find("weapon_detail/weapon_unlock").gameObject;
        gpLock = transform.Find("weapon_detail/weapon_lock").gameObject;
        lbUnlockGold = transform.FindComponent<UILabel>("weapon_detail/weapon_unlock/weapon_gems_num");
        lbUnlockLevel = transform.FindComponent<UILabel>("weapon_detail/weapon_lock/weapon_lock_level");

        InitButton("weapon_detail/weapon_equip/weapon_equip_button", BtnEquip, GameObjectHelper.BtnType.Normal);
        InitButton("weapon_detail/weapon_upgrade/weapon_upgrade_button", BtnUpgrade, GameObjectHelper.BtnType.Normal);
        InitButton("weapon_detail/weapon_unlock/weapon_unlock_button", BtnUnlock, GameObjectHelper.BtnType.Normal);

        // The items follow the weapon table order, in which the pistol comes first.
        var list = SingletonScript<PMConfigReader>.Instance.weapon.ListBean;
        items = new WeaponItem[list.Count];
        for (int i = 0; i < list.Count; i++)
        {
            items[i] = new WeaponItem(this, transform.Find("weapon_item/weapon_item_" + (i + 1)), list[i]);
        }
    }

    public override void Prepare()
    {
        gameObject.SetActiveRecursively(false);
    }

    /// <summary>
    /// A WeaponBean selects that weapon. A bool (true from level select, false from the main page)
    /// selects the strongest equipped gun, which decides a level's power; from the main page a new
    /// weapon is selected first. Without a message the previous selection stays.
    /// </summary>
    public override void Reset(IUIState state, params object[] messages)
    {
        if (messages.Length > 0)
        {
            if (messages[0] is WeaponBean)
            {
                selectBean = (WeaponBean)messages[0];
            }
            else
            {
                selectBean = null;
                // Any message other than a WeaponBean is cast to bool, so another type throws
                // InvalidCastException. true leaves selectBean null for the fallback below; false
                // takes the first new weapon in table order, e.g. with only entries 3 and 5 new,
                // entry 3.
                if (!(bool)messages[0])
                {
                    // Runs before the marking loop below checks weapons off, so it can still see
                    // them as new.
                    for (int i = 0; i < items.Length && selectBean == null; i++)
                    {
                        if (items[i].IsNew()) selectBean = items[i].bean;
                    }
                }
            }
        }
        if (selectBean == null)
        {
            selectBean = SingletonScript<PMConfigReader>.Instance.weapon.GetWeapon(weapon.GetMaxPowerGunIDEuiped());
        }

        // The new marks are shown for this visit; seeing the list clears them for the next one.
        for (int i = 0; i < items.Length; i++)
        {
            // Refresh first so the lock and equipped marks match the model before Select redraws
            // the detail.
            items[i].Refresh();
            bool isNew = items[i].IsNew();
            items[i].SetNew(isNew);
            if (isNew) BFWeapon.Check(items[i].bean.StringID);
        }
        Select(selectBean);
    }

    private void Select(WeaponBean bean)
    {
        selectBean = bean;
        for (int i = 0; i < items.Length; i++)
        {
            // Compares references, so an item is marked only when bean is the same object as its
            // table row.
            items[i].SetSelect(items[i].bean == bean);
        }

        bool owned = weapon.IsBought(bean.StringID);
        bool equiped = weapon.IsEquip(bean.StringID);
        bool reached = IsReached(bean);

        lbGunName.text = bean.Name.ToUpper();
        gunPic.spriteName = bean.StringID;
        // The power text depends on the level row for BFModel.UnlockLevelNum as well as on the
        // weapon's own power.
        LevelBean levelBean = SingletonScript<PMConfigReader>.Instance.level.GetBean(BFModel.UnlockLevelNum);
        lbPower.text = "POWER: " + BFWeapon.FormatPower(weapon.Power(bean.StringID), levelBean);

        // The groups follow owned, equiped and reached: owned and equipped shows the equipped and
        // upgrade groups; owned only shows equip and upgrade; not owned but reached shows unlock;
        // neither shows lock.
        gpEquip.SetActiveRecursively(owned && !equiped);
        gpEquiped.SetActiveRecursively(equiped);
        gpUpgrade.SetActiveRecursively(owned);
        gpUnlock.SetActiveRecursively(!owned && reached);
        gpLock.SetActiveRecursively(!owned && !reached);
        lbUnlockGold.text = bean.UnlockGold + "";
        lbUnlockLevel.text = "UNLOCK AT LV." + bean.UnlockLevel;
    }

    private static bool IsReached(WeaponBean bean)
    {
        // Inclusive: with UnlockLevelNum 5, a weapon whose UnlockLevel is 5 is reached and can be
        // unlocked with gold.
        return BFModel.UnlockLevelNum >= bean.UnlockLevel;
    }

    private void BtnEquip()
    {
        weapon.EquipWeapon(selectBean);
        // Every entry is refreshed, not just the selected one, so any entry whose equipped state
        // the model changed is redrawn.
        for (int i = 0; i < items.Length; i++)
        {
            items[i].Refresh();
        }
        Select(selectBean);
    }

    private void BtnUpgrade()
    {
        SingletonScript<MainUIManager>.Instance.Next(MainUIManager.UI_UPGRADE, selectBean);
    }

    private void BtnUnlock()
    {
        SingletonScript<MainUIManager>.Instance.Next(MainUIManager.UI_UNLOCK_WEAPON, selectBean);
    }

    /// <summary>
    /// One entry of the list: picture, name and the owned, equipped, new and lock marks.
    /// </summary>
    private class WeaponItem
    {
        public WeaponBean bean;
        private UIWeaponState outer;
        private GameObject select;
        private GameObject iconLock;
        private GameObject iconNew;
        private GameObject iconEquiped;

        public WeaponItem(UIWeaponState outer, Transform gp, WeaponBean bean)
        {
            this.outer = outer;
            this.bean = bean;
            gp.FindComponent<UISprite>("weapon_item_pic").spriteName = bean.StringID;
            gp.FindComponent<UILabel>("weapon_item_name").text = bean.Name.ToUpper();
            select = gp.Find("weapon_item_select").gameObject;
            iconLock = gp.Find("weapon_item_lock").gameObject;
            iconNew = gp.Find("weapon_item_new").gameObject;
            iconEquiped = gp.Find("weapon_item_equiped").gameObject;

            // The click re-selects this entry's weapon without a Reset, so the new marks are not
            // redrawn.
            GameObjectHelper.AddButtonScript(gp.Find("weapon_item_back").gameObject, delegate
            {
                outer.Select(this.bean);
            }, GameObjectHelper.BtnType.SwitchItem);
        }

        public bool IsNew()
        {
            // Reached but not yet checked; ownership is not looked at, so a weapon bought before
            // being seen can still be new.
            return IsReached(bean) && !outer.weapon.IsCheck(bean.StringID);
        }

        public void Refresh()
        {
            iconLock.active = !outer.weapon.IsBought(bean.StringID);
            iconEquiped.active = outer.weapon.IsEquip(bean.StringID);
        }

        public void SetNew(bool isNew)
        {
            iconNew.active = isNew;
        }

        public void SetSelect(bool isSelect)
        {
            select.active = isSelect;
        }
    }
}
