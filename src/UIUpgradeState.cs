/*
 * Drives a weapon upgrade screen where the player picks one of four attributes (damage, clip size,
 * fire rate, reload), previews its next level, and pays in cash or gold to raise it. Reset loads
 * the weapon bean, refreshes the level labels, picks a recommended attribute and selects it
 * through that button's callback. Each Select method clears every button and slider back to its
 * current value, then marks one attribute and previews its next level, power and price. Buying
 * calls the controller, and on success upgrades the weapon and re-runs the same selection so every
 * label matches the new level. The shared compType field decides which attribute prices, power and
 * purchases refer to.
 */
using UnityEngine;
using jalriNor.Unity;
using jalriNor.Unity.GameObjects;
using jalriNor.UI;

/// <summary>
/// Panel state for one weapon's upgrade view; gunBean and compType together pick which weapon and
/// attribute every lookup uses.
/// </summary>
public class UIUpgradeState : AbsPanelState
{
    /// <summary>
    /// Set from the first Reset message; every level, price and power lookup keys on its StringID,
    /// so it must be set before any button or slider method runs.
    /// </summary>
    public WeaponBean gunBean;

    private UILabel lbGunName;
    private UILabel lbCurrentPower;
    private UILabel lbNextPower;
    /// <summary>
    /// Offset of the current-power label captured once in the constructor, so RefreshPower can put
    /// the label back after moving it next to the arrow.
    /// </summary>
    private Vector2 originAnchorPower;
    private UIAnchor anchorCurrentPower;
    private UIAnchor anchorPowerArrow;

    private UILabel lbNumGold;
    private UILabel lbNumCash;
    private GameObject iconPowerArrow;
    private GameObject gpGoldBuy;
    private GameObject gpCashBuy;
    private GameObject gpOr;
    private BtnUpgrade btnDamage;
    private BtnUpgrade btnFireRate;
    private BtnUpgrade btnClipSize;
    private BtnUpgrade btnReload;
    /// <summary>
    /// Order here (Damage, ClipSize, FireRate, Reload) decides ties in Recommend: the first button
    /// with the highest score wins.
    /// </summary>
    private BtnUpgrade[] allButtons;
    private AttrSlider attrDamage;
    private AttrSlider attrFireRate;
    private AttrSlider attrClipSize;
    private AttrSlider attrReload;
    /// <summary>
    /// Read through the controller on each access rather than cached, so it reflects the model
    /// after an upgrade.
    /// </summary>
    private BFWeapon weapon
    {
        get { return BFController.Instance.model.Weapon; }
    }
    private BFModel model
    {
        get { return BFController.Instance.model; }
    }

    /// <summary>
    /// Attribute currently selected; SetPrice, NextLevelBean, RefreshPower and the purchase
    /// handlers all read it.
    /// </summary>
    private UIWeaponState.GunComponentType compType;
    public LevelBean levelBean;
    private GameObject bgMap;
    private UISprite gunPic;
    /// <summary>
    /// Looks up every child by fixed path, so renaming a child in the prefab breaks this
    /// constructor; the gold price label sits under the gems group and the cash one under the bucks
    /// group.
    /// </summary>
    public UIUpgradeState(string key, bool hasTopBar)
        : base(key, hasTopBar)
    {
        gunPic = this.transform.FindComponent<UISprite>("PicGun");
        bgMap = transform.FindChild("bg_map").gameObject;
        lbGunName = transform.FindComponent<UILabel>("upgrade_gun_name");

        gpCashBuy = transform.Find("upgrade_bucks_buy").gameObject;
        gpGoldBuy = transform.Find("upgrade_gems_buy").gameObject;
        gpOr = transform.Find("upgrade_or").gameObject;

        iconPowerArrow = transform.Find("upgrade_attr_panel/upgrade_power/upgrade_to").gameObject;

        //types
        btnDamage = new BtnUpgrade(this, transform.Find("upgrade_damge"), "0_Damage", UIWeaponState.GunComponentType.Damage);
        btnReload = new BtnUpgrade(this, transform.Find("upgrade_reload"), "2_Reload", UIWeaponState.GunComponentType.Reload);
        btnFireRate = new BtnUpgrade(this, transform.Find("upgrade_firerate"), "1_FireRate", UIWeaponState.GunComponentType.FireRate);
        btnClipSize = new BtnUpgrade(this, transform.Find("upgrade_clipsize"), "3_ClipSize", UIWeaponState.GunComponentType.ClipSize);

        btnDamage.AddButtonScript(SelectDamage);
        btnClipSize.AddButtonScript(SelectClipSize);
        btnFireRate.AddButtonScript(SelectFireRate);
        btnReload.AddButtonScript(SelectReload);

        // Order in this array is used by Recommend's tie-breaking, not the order the buttons were
        // created in.
        allButtons = new BtnUpgrade[] { btnDamage, btnClipSize, btnFireRate, btnReload };

        //attr types
        attrDamage = new AttrSlider(this, transform.Find("upgrade_attr_panel/upgrade_damage"), UIWeaponState.GunComponentType.Damage);
        attrFireRate = new AttrSlider(this, transform.Find("upgrade_attr_panel/upgrade_fire"), UIWeaponState.GunComponentType.FireRate);
        attrClipSize = new AttrSlider(this, transform.Find("upgrade_attr_panel/upgrade_clip"), UIWeaponState.GunComponentType.ClipSize);
        attrReload = new AttrSlider(this, transform.Find("upgrade_attr_panel/upgrade_reload"), UIWeaponState.GunComponentType.Reload);

        lbCurrentPower = transform.Find("upgrade_attr_panel/upgrade_power/upgrade_powernum1").GetComponent<UILabel>();
        anchorCurrentPower = lbCurrentPower.GetComponent<UIAnchor>();
        // Saved before any RefreshPower call changes relativeOffset, so it holds the layout offset
        // used when the next-power value is shown.
        originAnchorPower = anchorCurrentPower.relativeOffset;
        lbNextPower = transform.Find("upgrade_attr_panel/upgrade_power/upgrade_powernum2").GetComponent<UILabel>();
        anchorPowerArrow = iconPowerArrow.GetComponent<UIAnchor>();

        lbNumGold = transform.Find("upgrade_gems_buy/upgrade_bucks_num").GetComponent<UILabel>();
        lbNumCash = transform.Find("upgrade_bucks_buy/upgrade_bucks_num").GetComponent<UILabel>();

        Transform tfCashBuy = transform.Find("upgrade_bucks_buy/upgrade_buy_back");
        Transform tfGoldBuy = transform.Find("upgrade_gems_buy/upgrade_buy_back");
        // Both buy buttons act on whatever attribute compType holds when they are pressed.
        GameObjectHelper.AddButtonScript(tfCashBuy.gameObject, BtnUpgradeUseCash,GameObjectHelper.BtnType.Normal);
        GameObjectHelper.AddButtonScript(tfGoldBuy.gameObject, BtnUpgradeUseGold,GameObjectHelper.BtnType.Normal);

        Transform gun = transform.Find("DragGun");
        var drag = UIEventListener.Get(gun.gameObject);
        // Drags on the invisible DragGun area are forwarded to the 3D weapon preview.
        drag.onDrag = SingletonScript<StoreWeaponShow>.Instance.OnDragGun;
    }

    /// <summary>
    /// Same sequence as the other Select methods: unselect all first (which resets every slider to
    /// its current value), then highlight this attribute, preview its next level, and refresh power
    /// and price for the new compType.
    /// </summary>
    public void SelectDamage()
    {
        UnselectAllBtn();
        compType = UIWeaponState.GunComponentType.Damage;
        btnDamage.Selected();
        attrDamage.SetCurrentAndAfter();

        Upgrade upgrade = SingletonScript<PMConfigReader>.Instance.upgrade;
        BFModel model = SingletonScript<BFController>.Instance.model;
        RefreshPower(true);
        SetPrice();
    }

    private void SelectClipSize()
    {

        UnselectAllBtn();
        compType = UIWeaponState.GunComponentType.ClipSize;
        btnClipSize.Selected();
        attrClipSize.SetCurrentAndAfter();
        RefreshPower(true);
        SetPrice();
    }

    private void SelectFireRate()
    {
        UnselectAllBtn();
        compType = UIWeaponState.GunComponentType.FireRate;
        if (btnFireRate == null)
        {
            print("nulllllllllllllll");
        }
        btnFireRate.Selected();
        Upgrade upgrade = SingletonScript<PMConfigReader>.Instance.upgrade;
        BFModel model = SingletonScript<BFController>.Instance.model;
        attrFireRate.SetCurrentAndAfter();
        RefreshPower(true);
        SetPrice();
    }

    private void SelectReload()
    {
        UnselectAllBtn();

        compType = UIWeaponState.GunComponentType.Reload;
        btnReload.Selected();
        attrReload.SetCurrentAndAfter();
        RefreshPower(true);
        SetPrice();
    }

    /// <summary>
    /// Shows the current value on every slider and clears each preview band; called through
    /// UnselectAllBtn before a single attribute gets its preview.
    /// </summary>
    void UnChooseAllAttr()
    {
        attrDamage.SetCurrent();
        attrClipSize.SetCurrent();
        attrFireRate.SetCurrent();
        attrReload.SetCurrent();
    }

    /// <summary>
    /// Price comes from the next-level bean; the upgrade is applied only when ChangeGold reports
    /// the payment succeeded, so a failed charge leaves the level unchanged.
    /// </summary>
    private void BtnUpgradeUseGold()
    {
        UpgradeBean bean = NextLevelBean();
        if (BFController.Instance.ChangeGold(-bean.NumGold, null, "Upgrade:" + gunBean.StringID))
        {
            UpgradeLevel();
        }
    }

    /// <summary>
    /// Same flow as the gold handler but charged in cash; the tag passed to the controller carries
    /// the weapon's StringID.
    /// </summary>
    public void BtnUpgradeUseCash()
    {
        UpgradeBean bean = NextLevelBean();
        if (BFController.Instance.ChangeCash(-bean.NumCash, "Upgrade:" + gunBean.StringID))
        {
            UpgradeLevel();
        }
    }

    /// <summary>
    /// After raising the level, re-running the matching Select method refreshes slider preview,
    /// power and price for the new level; if the attribute just reached max, SetPrice hides the buy
    /// buttons.
    /// </summary>
    void UpgradeLevel()
    {
        weapon.UpgradeLevel(gunBean.StringID, compType);
        switch (compType)
        {
            case UIWeaponState.GunComponentType.ClipSize:
                SelectClipSize();
                break;
            case UIWeaponState.GunComponentType.Damage:
                SelectDamage();
                break;
            case UIWeaponState.GunComponentType.FireRate:
                SelectFireRate();
                break;
            case UIWeaponState.GunComponentType.Reload:
                SelectReload();
                break;
        }

        // Refreshes every button's level text and recomputes the recommendation, since the prices
        // and levels it compares have changed.
        UpdateButtons();
        SingletonScript<StoreWeaponShow>.Instance.Upgrade();
        SoundManager.Instance.Play(SoundURI.fx_upgrade);
    }

    /// <summary>
    /// At max level the buy groups are hidden so no purchase can target a level beyond max;
    /// otherwise both prices for level lv + 1 are shown.
    /// </summary>
    public void SetPrice()
    {
        Upgrade upgrade = SingletonScript<PMConfigReader>.Instance.upgrade;
        int lv = weapon.CurrentLevel(gunBean.StringID, compType);
        if (lv == upgrade.MaxLevel(gunBean.StringID, compType))
        {
            SetButtonUpgradeVisible(false);
        }
        else
        {
            SetButtonUpgradeVisible(true);
            var bean = NextLevelBean();
            lbNumCash.text = bean.NumCash + "";
            lbNumGold.text = bean.NumGold + "";
        }
    }

    /// <summary>
    /// The cash group, gold group and the "or" label are always shown or hidden together.
    /// </summary>
    void SetButtonUpgradeVisible(bool visible)
    {
        gpCashBuy.SetActiveRecursively(visible);
        gpGoldBuy.SetActiveRecursively(visible);
        gpOr.SetActiveRecursively(visible);
    }

    /// <summary>
    /// Bean for the level after the current one, e.g. current level 3 gives the bean for level 4;
    /// callers only reach it when the attribute is below max.
    /// </summary>
    UpgradeBean NextLevelBean()
    {
        int lv = weapon.CurrentLevel(gunBean.StringID, compType);
        return SingletonScript<PMConfigReader>.Instance.upgrade.GetBean(gunBean.StringID, compType, lv + 1);
    }

    public override void Prepare()
    {
        gameObject.SetActiveRecursively(false);
    }

    /// <summary>
    /// Returns the recommended button (or null) so Reset can auto-select it.
    /// </summary>
    public BtnUpgrade UpdateButtons()
    {
        btnReload.Update();
        btnDamage.Update();
        btnClipSize.Update();
        btnFireRate.Update();

        return Recommend();
    }

    /// <summary>
    /// Undoes what Reset turned on: hides the 3D weapon preview and turns the sky camera off again.
    /// </summary>
    protected override void OnClose()
    {
        base.OnClose();
        SingletonScript<StoreWeaponShow>.Instance.Hide();
        LoadingManager.Instance.skyCamera.active = false;
    }

    /// <summary>
    /// Picks the button with the highest positive cost performance; attributes at max return -1 and
    /// are skipped, and if no score is above zero no dot is shown and null is returned. Example:
    /// scores 0.4, 0.7, 0.7, -1 select the second button, because the later equal score does not
    /// beat it.
    /// </summary>
    BtnUpgrade Recommend()
    {
        float maxCostPer = 0;
        BtnUpgrade maxBtn = null;
        for (int i = 0; i < allButtons.Length; i++)
        {
            float per = allButtons[i].GetCostPerformance();
            // Every dot is cleared first so only the winner stays marked after a refresh.
            allButtons[i].SetRecomment(false);
            if (per > 0 && per > maxCostPer)
            {
                maxCostPer = per;
                maxBtn = allButtons[i];
            }
        }

        if (maxBtn != null)
        {
            maxBtn.SetRecomment(true);
        }
        return maxBtn;
    }

    /// <summary>
    /// Optional messages[0] is the WeaponBean to show; with no message the previous gunBean is
    /// kept, so the first Reset must supply one.
    /// </summary>
    public override void Reset(IUIState state, params object[] messages)
    {
        bgMap.active = !DoodlePlatform.IsGoodPhone();
        levelBean = SingletonScript<PMConfigReader>.Instance.level.GetBean(BFModel.UnlockLevelNum);
        LoadingManager.Instance.skyCamera.active = true;
        if (messages.Length > 0)
        {
            gunBean = (WeaponBean)messages[0];
        }
        lbGunName.text = gunBean.Name.ToUpper();
        // Levels are refreshed before the recommendation is chosen, then everything is unselected
        // so the recommended button's callback starts from a clean state.
        var maxBtn = UpdateButtons();
        UnSelectAll();
        // Invoking the stored callback runs the same Select method a click would, which sets
        // compType and shows its preview and price.
        if (maxBtn != null && maxBtn.selectCallback != null)
        {
            maxBtn.selectCallback();
        }

        // Runs after the callback, so the power row ends in the collapsed form without the
        // next-power value or arrow even though an attribute is selected.
        RefreshPower(false);

        // Stronger devices get the 3D model and no background map; others get a flat sprite named
        // after the weapon's StringID.
        if (DoodlePlatform.IsGoodPhone())
        {
            gunPic.gameObject.active = false;
            SingletonScript<StoreWeaponShow>.Instance.ShowWeapon(gunBean);
        }
        else
        {
            gunPic.gameObject.active = true;
            gunPic.spriteName = gunBean.StringID;
        }

        SingletonScript<StoreWeaponShow>.Instance.ShowDepth(0);
    }

    /// <summary>
    /// Shows total weapon power; when selected and below max it also shows the power after
    /// upgrading compType, otherwise the next value and arrow are hidden and the current label
    /// moves to the arrow's offset.
    /// </summary>
    void RefreshPower(bool selected)
    {

        Upgrade upgrade = SingletonScript<PMConfigReader>.Instance.upgrade;
        int lv = weapon.CurrentLevel(gunBean.StringID, compType);
        var power = weapon.Power(gunBean.StringID);
        // The trailing "[-]" is NGUI's tag that ends a color span in label text.
        lbCurrentPower.text = BFWeapon.GetFormatPower(power,levelBean) + power + "[-]";

        if (lv == upgrade.MaxLevel(gunBean.StringID, compType))//max
        {
            lbNextPower.text = power + "";
            // At max there is nothing to preview, so the power row is drawn as if unselected.
            selected = false;
        }
        else
        {
            lbNextPower.text = weapon.NextLevelPower(gunBean.StringID, compType) + "";
        }
        lbNextPower.gameObject.active = selected;
        iconPowerArrow.active = selected;

        if (selected)
        {
            anchorCurrentPower.relativeOffset = originAnchorPower;
        }
        else
        {
            anchorCurrentPower.relativeOffset = anchorPowerArrow.relativeOffset;
        }

    }

    /// <summary>
    /// Hides the buy buttons as well as clearing selection, for when no attribute should be
    /// purchasable.
    /// </summary>
    public void UnSelectAll()
    {
        SetButtonUpgradeVisible(false);
        UnselectAllBtn();
    }

    /// <summary>
    /// Also resets all sliders via UnChooseAllAttr, which every Select method relies on before
    /// previewing one attribute.
    /// </summary>
    public void UnselectAllBtn()
    {
        btnReload.UnSelect();
        btnDamage.UnSelect();
        btnClipSize.UnSelect();
        btnFireRate.UnSelect();

        UnChooseAllAttr();
    }

    /// <summary>
    /// One attribute button: its level label, name label, selection highlight and recommendation
    /// dot, bound to the owning panel to read gunBean.
    /// </summary>
    public class BtnUpgrade
    {
        UIUpgradeState uiUpgradeState;
        Transform btn;
        Transform select;
        public UILabel lbLv;
        public UILabel lbCompType;
        public GameObject dot;
        /// <summary>
        /// Prefixed key such as "0_Damage", used for the display name and for the bean lookup in
        /// CanUpgrade.
        /// </summary>
        public string typeName;
        UIWeaponState.GunComponentType compType;
        /// <summary>
        /// Kept so Reset can trigger the same selection a click performs.
        /// </summary>
        public EventDelegate.Callback selectCallback;
        public BtnUpgrade(UIUpgradeState _upgradeState, Transform gp, string typeName, UIWeaponState.GunComponentType compType)
        {
            this.typeName = typeName;
            this.compType = compType;
            this.uiUpgradeState = _upgradeState;
            this.lbCompType = gp.Find("upgrade_damage").GetComponent<UILabel>();
            btn = gp.Find("upgrade_damage_back/upgrade_item_back");
            select = gp.Find("upgrade_damage_back/upgrade_item_back_selected");
            this.lbLv = gp.Find("upgrade_lv_damage").GetComponent<UILabel>();
            this.dot = gp.Find("upgrade_recommend_1/upgrade_recommend").gameObject;
            lbCompType.text = GetCompName(typeName);
        }

        /// <summary>
        /// Maps the keys to uppercase display names; any key other than the first three falls
        /// through to "RELOAD".
        /// </summary>
        string GetCompName(string type)
        {
            if (type == "3_ClipSize")
            {
                return "Clip Size".ToUpper();
            }
            else if (type == "0_Damage")
            {
                return "Damage".ToUpper();
            }
            else if (type == "1_FireRate")
            {
                return "Fire Rate".ToUpper();
            }
            else
            {
                return "Reload".ToUpper();
            }
        }

        /// <summary>
        /// Must be called before Reset can auto-select this button, since selectCallback stays null
        /// until then.
        /// </summary>
        public void AddButtonScript(EventDelegate.Callback callback)
        {
            this.selectCallback = callback;
            GameObjectHelper.AddButtonScript(btn.gameObject, callback,GameObjectHelper.BtnType.SwitchItem);
        }

        public void Selected()
        {
            select.gameObject.active = true;
            // Both labels share one fixed RGB color built from byte values divided by 255.
            lbCompType.color = lbLv.color = new Color(0xa7 / 255.0f, 0x5c / 255.0f, 0x02 / 255.0f);
        }

        /// <summary>
        /// Level label color depends on whether the attribute is at max: maxed levels use the same
        /// color as the name label, others are white.
        /// </summary>
        public void UnSelect()
        {
            select.gameObject.active = false;
            int lv = SingletonScript<BFController>.Instance.model.Weapon.CurrentLevel(uiUpgradeState.gunBean.StringID, compType);
            if (lv == SingletonScript<PMConfigReader>.Instance.upgrade.MaxLevel(uiUpgradeState.gunBean.StringID, compType))
            {
                lbLv.color = new Color(0, 41f / 255, 1.0f * 105 / 255);
            }
            else
            {
                lbLv.color = Color.white;
            }
            lbCompType.color = new Color(0, 41f / 255, 1.0f * 105 / 255);
        }

        /// <summary>
        /// Shows "MAX" when the level equals the configured max, otherwise "Lv." followed by the
        /// level, e.g. "Lv.3".
        /// </summary>
        public void Update()
        {
            int lv = SingletonScript<BFController>.Instance.model.Weapon.CurrentLevel(uiUpgradeState.gunBean.StringID, compType);
            if (lv == SingletonScript<PMConfigReader>.Instance.upgrade.MaxLevel(uiUpgradeState.gunBean.StringID, compType))
            {
                lbLv.text = "MAX";
            }
            else
            {
                lbLv.text = "Lv." + lv;
            }
        }

        /// <summary>
        /// True when below max and either currency covers its next-level price; the second test is
        /// equivalent to Gold &gt;= NumGold.
        /// </summary>
        public bool CanUpgrade()
        {
            BFModel model = SingletonScript<BFController>.Instance.model;
            Upgrade upgrade = SingletonScript<PMConfigReader>.Instance.upgrade;
            var gunBean = uiUpgradeState.gunBean;
            int lv = model.Weapon.CurrentLevel(gunBean.StringID, compType);
            if (lv >= upgrade.MaxLevel(gunBean .StringID, compType))
                return false;
            else
            {
                UpgradeBean bean = upgrade.GetBean(gunBean.StringID, typeName, lv + 1);
                return BFModel.Cash >= bean.NumCash || !(BFModel.Gold < bean.NumGold);
            }
        }

        /// <summary>
        /// Returns -1 at or above max so Recommend ignores maxed attributes; otherwise the score
        /// comes from the config for the current level.
        /// </summary>
        public float GetCostPerformance()
        {
            BFModel model = SingletonScript<BFController>.Instance.model;
            Upgrade upgrade = SingletonScript<PMConfigReader>.Instance.upgrade;
            var gunBean = uiUpgradeState.gunBean;
            int lv = model.Weapon.CurrentLevel(gunBean.StringID, compType);
            if (lv >= upgrade.MaxLevel(gunBean.StringID, compType))
                return -1;
            else
            {
                return SingletonScript<PMConfigReader>.Instance.upgrade.GetCostPerformance(gunBean.StringID, compType, lv);
            }
        }

        public void SetRecomment(bool active)
        {
            dot.active = active;
        }
    }

    /// <summary>
    /// One attribute bar with two NGUI sliders: currentSlider fills to the current value and
    /// nextSlider shows the next-level value behind it, plus value and increase labels.
    /// </summary>
    private class AttrSlider
    {
        UIUpgradeState state;
        UIWeaponState.GunComponentType type;
        Transform back;
        Transform front_next;
        Transform front_current;
        Transform iconArrow;

        UISlider currentSlider;
        UISlider nextSlider;

        UILabel lbInc;
        UILabel lbCurrentValue;
        public AttrSlider(UIUpgradeState state, Transform gp, UIWeaponState.GunComponentType type)
        {
            this.state = state;
            this.type = type;
            this.back = gp.Find("upgrade_damage_bar/upgrade_attrprogress_back");
            this.front_next = gp.Find("upgrade_damage_bar/upgrade_attrprogress_mid");
            this.front_current = gp.Find("upgrade_damage_bar/upgrade_attrprogress_front");
            // Reload uses the down arrow and its label, since a better reload is a smaller time.
            if (type == UIWeaponState.GunComponentType.Reload)
            {
                this.iconArrow = gp.Find("upgrade_down");
                lbInc = gp.Find("upgrade_down1").GetComponent<UILabel>();
            }
            else
            {
                this.iconArrow = gp.Find("upgrade_up");
                lbInc = gp.Find("upgrade_up1").GetComponent<UILabel>();
            }

            this.lbCurrentValue = gp.Find("upgrade_damage_info").GetComponent<UILabel>();

            // The current slider lives on the back sprite and draws with the front sprite; the
            // preview slider draws with the mid sprite, so the preview shows where they differ.
            this.currentSlider = back.gameObject.GetComponentOrNew<UISlider>();
            currentSlider.foregroundWidget = front_current.GetComponent<UIWidget>();
            currentSlider.backgroundWidget = back.GetComponent<UIWidget>();
            // Placeholder values; SetCurrent or SetCurrentAndAfter overwrite both before they are
            // seen.
            currentSlider.value = 0.5f;

            this.nextSlider = front_next.gameObject.GetComponentOrNew<UISlider>();
            nextSlider.foregroundWidget = front_next.GetComponent<UIWidget>();
            nextSlider.value = 0.9f;
        }

        /// <summary>
        /// Unlike SetCurrentAndAfter it does not return early at max; it hides the increase
        /// indicators and still fills the bar with the current value.
        /// </summary>
        public void SetCurrent()
        {
            WeaponBean bean = state.gunBean;
            BFWeapon weapon = SingletonScript<BFController>.Instance.model.Weapon;
            Upgrade upgrade = SingletonScript<PMConfigReader>.Instance.upgrade;
            int lv = weapon.CurrentLevel(bean.StringID, type);

            if (lv == upgrade.MaxLevel(bean.StringID, type)) SetMax();

            lbInc.gameObject.active = false;
            if (iconArrow != null) iconArrow.gameObject.active = false;

            switch (type)
            {
                case UIWeaponState.GunComponentType.ClipSize:
                    int magazine = upgrade.GetClipSize(bean.StringID, lv);
                    lbCurrentValue.text = magazine.ToString();
                    // Values are normalized by the config maximum, e.g. clip 30 with MaxClipSize
                    // 60 gives 0.5.
                    currentSlider.value = 1.0f * magazine / upgrade.MaxClipSize;
                    break;
                case UIWeaponState.GunComponentType.Damage:
                    int attackPower = upgrade.GetDamage(bean.StringID, lv);
                    lbCurrentValue.text = attackPower.ToString();
                    currentSlider.value = attackPower * 1.0f / upgrade.MaxDamage;
                    break;
                case UIWeaponState.GunComponentType.FireRate:
                    int rate = upgrade.GetFireRate(bean.StringID, lv);
                    lbCurrentValue.text = rate.ToString();
                    currentSlider.value = rate * 1.0f / upgrade.MaxFireRate;
                    break;
                case UIWeaponState.GunComponentType.Reload:
                    float reloadSpeed = upgrade.GetReload(bean.StringID, lv);
                    lbCurrentValue.text = System.String.Format("{0:F2}s", reloadSpeed);
                    // Reload is inverted so a faster reload fills more: with MaxReload 3,
                    // MinReload 1 and 2.5s, the value is (3 - 2.5) / (3 - 1) = 0.25.
                    double slider = upgrade.MaxReload - reloadSpeed;
                    double total = upgrade.MaxReload - upgrade.MinReload;
                    currentSlider.value = (float)(slider / total);
                    break;
            }

            // Zero collapses the preview band so only the current fill shows.
            nextSlider.value = 0;

        }

        /// <summary>
        /// Hides only the increase label and arrow; the slider values are left as they are.
        /// </summary>
        public void SetMax()
        {
            lbInc.gameObject.active = false;
            if (iconArrow != null) iconArrow.gameObject.active = false;
        }

        /// <summary>
        /// At max it returns right after SetMax, leaving the bar as the preceding SetCurrent drew
        /// it; otherwise the bar shows the current level, the preview shows level lv + 1, and the
        /// value label shows the next value.
        /// </summary>
        public void SetCurrentAndAfter()
        {
            WeaponBean bean = state.gunBean;
            BFWeapon weapon = SingletonScript<BFController>.Instance.model.Weapon;
            Upgrade upgrade = SingletonScript<PMConfigReader>.Instance.upgrade;
            int lv = weapon.CurrentLevel(bean.StringID, type);

            if (lv == upgrade.MaxLevel(bean.StringID, type)) { SetMax(); return; }
            else
            {
                lbInc.gameObject.active = true;
                if (iconArrow != null) iconArrow.gameObject.active = true;
            }

            int afterLv = lv + 1;
            nextSlider.gameObject.active = true;

            switch (type)
            {
                case UIWeaponState.GunComponentType.ClipSize:
                    int beforeMagazine = upgrade.GetClipSize(bean.StringID, lv);
                    currentSlider.value = 1.0f * beforeMagazine / upgrade.MaxClipSize;
                    int magazine = upgrade.GetClipSize(bean.StringID, afterLv);
                    lbCurrentValue.text = magazine.ToString();
                    nextSlider.value = 1.0f * magazine / upgrade.MaxClipSize;
                    // Increase is the difference between levels, e.g. 30 to 35 rounds shows "5".
                    lbInc.text = (magazine - beforeMagazine).ToString();
                    break;
                case UIWeaponState.GunComponentType.Damage:
                    int beforeAttackPower = upgrade.GetDamage(bean.StringID, lv);
                    currentSlider.value = beforeAttackPower * 1.0f / upgrade.MaxDamage;
                    int attackPower = upgrade.GetDamage(bean.StringID, afterLv);
                    lbCurrentValue.text = attackPower.ToString();
                    nextSlider.value = attackPower * 1.0f / upgrade.MaxDamage;
                    lbInc.text = (attackPower - beforeAttackPower).ToString();
                    break;
                case UIWeaponState.GunComponentType.FireRate:
                    int beforeRate = upgrade.GetFireRate(bean.StringID, lv);
                    currentSlider.value = beforeRate * 1.0f / upgrade.MaxFireRate;
                    int rate = upgrade.GetFireRate(bean.StringID, afterLv);
                    lbCurrentValue.text = rate.ToString();
                    nextSlider.value = rate * 1.0f / upgrade.MaxFireRate;
                    lbInc.text = (rate - beforeRate).ToString();
                    break;
                case UIWeaponState.GunComponentType.Reload:
                    float beforeReloadSpeed = upgrade.GetReload(bean.StringID, lv);
                    // Both bars use the same inverted scale as SetCurrent, so the preview ends
                    // further right when the next reload time is shorter.
                    double beforeSlider = upgrade.MaxReload - beforeReloadSpeed;
                    double total = upgrade.MaxReload - upgrade.MinReload;
                    currentSlider.value = (float)(beforeSlider / total);
                    float reloadSpeed = upgrade.GetReload(bean.StringID, afterLv);
                    lbCurrentValue.text = System.String.Format("{0:F2}s", reloadSpeed);
                    double slider = upgrade.MaxReload - reloadSpeed;
                    nextSlider.value = (float)(slider / total);
                    // Shown as seconds saved, e.g. 2.50s to 2.30s displays "0.20s".
                    lbInc.text = System.String.Format("{0:F2}s", beforeReloadSpeed - reloadSpeed);
                    break;
            }
        }
    }
}
