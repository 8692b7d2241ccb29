/*
 * Runs the store panel, which has a max-HP training section with a paid upgrade and a free
 * upgrade, plus six booster items. Each item's cost icon, hot badge and owned state come from
 * shared config and the player model. The constructor finds labels and buttons by child path,
 * builds the two HP managers and the item wrappers, and hooks UpdateStoreData to the props change
 * callback. Reset redraws everything when the panel is shown and hands the free-training refresh
 * to the controller. Upgrades go through the controller singleton, while buying a booster only
 * opens the buy-booster state with that item's config.
 */
using UnityEngine;
using jalriNor.UI;
using jalriNor.Unity;
using jalriNor.Cs;
using jalriNor.Unity.Scenes;
using jalriNor.Unity.GameObjects;
using brinenor.scene;

/// <summary>
/// ui store
/// </summary>
public class UIStoreState : AbsPanelState
{

    /// <summary>
    /// Read once in the constructor; its six entries feed the item wrappers.
    /// </summary>
    private Prop prop;

    private UILabel lbOwnMedkit;

    private UILabel lbOwnGrenade;

    private UILabel lbHighScore;

    public UIStoreState(string key, bool hasTopBar)
        : base(key, hasTopBar)
    {
        lbHighScore = transform.FindComponent<UILabel>("store_max_hp/store_power_back3/lb_high_score");

        // Found by name once and kept in a static field so the nested HPGoldManager can show the
        // effect after a paid upgrade; it starts hidden.
        gpAddHPEffect = GameObject.Find("AddHPCamera");

        if (gpAddHPEffect != null) gpAddHPEffect.SetActiveRecursively(false);

        // Both managers must exist before Reset, which calls their Update; HPGoldManager also
        // refreshes itself at the end of its constructor.
        hpGoldManager = new HPGoldManager(transform);
        hpFreeManager = new HPFreeManager(this,transform);

        prop = SingletonScript<PMConfigReader>.Instance.prop;

        lbOwnMedkit = transform.Find("store_itemtop/store_health_kit_num").GetComponent<UILabel>();
        lbOwnGrenade = transform.Find("store_itemtop/store_grenade_num").GetComponent<UILabel>();

        // Index order follows the store_item_1 to store_item_6 children: the first three are
        // repeatable purchases, and the last three are one-time unlocks that show an owned state.
        storeItems = new CommonStoreItem[6];
        storeItems[0] = new CommonStoreItem(transform.Find("store_item/store_item_1"), prop.MedKit);
        storeItems[1] = new CommonStoreItem(transform.Find("store_item/store_item_2"), prop.Grenade);
		storeItems[2] = new CommonStoreItem(transform.Find("store_item/store_item_3"), prop.MedkitGrenade);
		storeItems[3] = new OneTimeStoreItem(transform.Find("store_item/store_item_4"), prop.DoubleEnergy);
		storeItems[4] = new OneTimeStoreItem(transform.Find("store_item/store_item_5"), prop.DoubleTrain);
		storeItems[5] = new OneTimeStoreItem(transform.Find("store_item/store_item_6"), prop.AllGun);

        // Later prop changes redraw the counts and items; plain assignment replaces any earlier
        // handler instead of adding one, and the playing handler is cleared.
        model.Props.onChange = UpdateStoreData;
        model.Props.playingOnChange = null;
    }

    /// <summary>
    /// Back navigation from the store always leads to the main page state.
    /// </summary>
    public override IUIState LastState { get { return SingletonScript<MainUIManager>.Instance.GetState(MainUIManager.UI_MAIN_PAGE); } }

    /// <summary>
    /// Redraws the owned counts (3 medkits shows "x3"), the best score, and each item's currency
    /// icon, hot badge and owned state.
    /// </summary>
    public void UpdateStoreData()
    {
        lbOwnMedkit.text = "x" + model.Props.NumMedKit;
        lbOwnGrenade.text = "x" + model.Props.NumGrenade;

        lbHighScore.text = "BEST SCORE:"+model.Train.BestScore;

        for (int i = 0; i < storeItems.Length; ++i)
        {
            storeItems[i].Update();
        }
    }

    public override void Prepare()
    {
        // The panel stays hidden until the UI manager shows it.
        gameObject.SetActiveRecursively(false);
    }

    public override void Reset(IUIState state, params object[] messages)
    {
        UpdateStoreData();

        hpGoldManager.Update();

        hpFreeManager.Update();

        // Lets the controller push free-training refreshes (count, countdown) to this panel;
        // nothing in this class clears the registration.
        SingletonScript<BFController>.Instance.freeHPUpdate = hpFreeManager.Update;
    }

    public void FreeTrain()
    {
        // Public entry that runs the same free upgrade as the green button.
        hpFreeManager.UpgradeFree();
    }

    #region hp upgrade manager

    public static GameObject gpAddHPEffect;

    private HPGoldManager hpGoldManager;

    private HPFreeManager hpFreeManager;

    /// <summary>
    /// Drives the paid max-HP upgrade: HP number, body fill, cost icon and amount, the max label
    /// and the pulsing gold group, all read from the controller's model on each Update.
    /// </summary>
    private class HPGoldManager
    {
        private UISprite iconHP;

        private UISprite iconCost;

        private UILabel lbNumCost;

        private UILabel lbMax;

        private UILabel lbCurrentHP;

        private UILabel lbHPAdd;

        private UIButton button;

        private GameObject gpGold;

        public HPGoldManager(Transform root)
        {
            gpGold = root.Find("store_max_hp/store_bucksgems_buy").gameObject;

            iconCost = root.FindComponent<UISprite>("store_max_hp/store_bucksgems_buy/store_gems_icon");
            
            iconHP = root.Find("store_max_hp/store_body/store_body_front").GetComponent<UISprite>();
            // A vertical filled sprite lets fillAmount draw the body in proportion to HP.
            iconHP.type = UISprite.Type.Filled;
            iconHP.fillDirection = UISprite.FillDirection.Vertical;
            
            lbCurrentHP = root.Find("store_max_hp/store_body/store_maxhp_num").GetComponent<UILabel>();

            lbNumCost = root.Find("store_max_hp/store_bucksgems_buy/store_num").GetComponent<UILabel>();
            lbMax = root.Find("store_max_hp/store_bucksgems_buy/store_lb_max").GetComponent<UILabel>();
            lbHPAdd = root.Find("store_max_hp/store_maxhp_inc2").GetComponent<UILabel>();

            // Set once from config, so the per-training HP gain shown does not change while the
            // panel lives.
            lbHPAdd.text = "MAX HP +"+SingletonScript<PMConfigReader>.Instance.exGlobal.HPPerTraining;

            GameObject gpButton = root.Find("store_max_hp/store_bucksgems_buy/store_yellow").gameObject;
            button = gpButton.gameObject.AddButtonScript(UpgradeUseGold, GameObjectHelper.BtnType.Normal);

            Update();
        }

        private void UpgradeUseGold()
        {
            // Only a successful upgrade reported by the controller shows the effect, records the
            // event and redraws; on failure nothing here changes.
            if (SingletonScript<BFController>.Instance.UpgradeHPWithGold())
            {
                if (UIStoreState.gpAddHPEffect != null)
                {
                    UIStoreState.gpAddHPEffect.SetActiveRecursively(true);
                }
                // The event label is "Pay" plus the model's gold-upgrade count minus one, so a
                // count of 3 logs "Pay2".
                Singleton<FlurryLogger>.Instance.HPTraining("Pay" + (SingletonScript<BFController>.Instance.model.NumHPUpgradeWithGold - 1));
                Update();
            }
        }

        public void Update()
        {
            BFModel model = SingletonScript<BFController>.Instance.model;

            lbCurrentHP.text = model.HP.ToString();

            // A cost type of 0 shows the bucks icon, and any other value shows the gems icon.
            iconCost.spriteName = model.GetCostTypeTrainHP() == 0 ? "bucks_icon" : "gems_icon";

            iconCost.gameObject.active = !model.IsReachMaxHP();

            lbNumCost.text = model.GetCostTrainHP().ToString();
            // At max HP the cost number is swapped for the max label and the button is disabled.
            if (model.IsReachMaxHP())
            {

                lbNumCost.gameObject.active = false;
                lbMax.gameObject.active = true;

                button.enabled = false;

            }
            else
            {
                lbNumCost.gameObject.active = true;
                lbMax.gameObject.active = false;
            }

            // Multiplying by 1f forces float division, so 150 HP against a max of 300 gives a fill
            // of 0.5 instead of 0.
            iconHP.fillAmount = model.HP *1f/ SingletonScript<PMConfigReader>.Instance.exGlobal.MaxHP;

            // The gold group pulses only when no free upgrades remain; otherwise its scale tween
            // is removed.
            if (model.RemainFreeHPNum <= 0)
            {
                gpGold.AddScaleTween(0.98f,1.04f,1f);
            }
            else
            {
                gpGold.RemoveComponent<TweenScale>();
            }
        }
    }

    /// <summary>
    /// Switches between the free-training button (with a red dot giving the remaining count) and a
    /// wait group that shows the recovery countdown, and starts a free training run.
    /// </summary>
    private class HPFreeManager
    {
        private UIStoreState state;

        private Transform gpFreeTrain;

        private Transform gpWait;
        private UILabel lbRemainTime;
        private UILabel lbOffline;

        private UILabel lbFreeNum;

        private Transform freeRedDot;

        private BFController controller;

        private Transform root;
        public HPFreeManager(UIStoreState state, Transform root)
        {
            this.state = state;
            this.root = root;

            controller = SingletonScript<BFController>.Instance;

            gpWait = root.Find("store_max_hp/store_txt_free_training_time");
            gpFreeTrain = root.Find("store_max_hp/store_free_training_button");

            // The free button pulses all the time; only the paid group's tween depends on the free
            // count.
            gpFreeTrain.gameObject.AddScaleTween(0.98f, 1.04f, 1f);

            lbRemainTime = gpWait.FindComponent<UILabel>("store_free_trainingtime");
            lbOffline = gpWait.FindComponent<UILabel>("store_free_training");

            freeRedDot = gpFreeTrain.Find("store_reddot");
            lbFreeNum = freeRedDot.FindComponent<UILabel>("lb_num");

            Transform trButton = gpFreeTrain.Find("store_green");
            trButton.gameObject.AddButtonScript(UpgradeFree, GameObjectHelper.BtnType.Normal);

            Transform trFree = gpWait.Find("store_gray");
            // The gray button in the wait group opens the free-train state rather than upgrading
            // directly.
            trFree.gameObject.AddButtonScript(FreeTrainWithGold, GameObjectHelper.BtnType.Normal);
        }

        private void FreeTrainWithGold()
        {
            SingletonScript<MainUIManager>.Instance.Next(MainUIManager.UI_FREE_TRAIN);
        }

        public void UpgradeFree()
        {
            // Only when the controller accepts a free upgrade does it record the event and leave
            // for a level.
            if (SingletonScript<BFController>.Instance.UseFreeHPUpgrade())
            {
                Singleton<FlurryLogger>.Instance.HPTraining("free");
                
                // Random.Range with int bounds excludes the upper bound, so the index is 0, 1 or 2
                // and each of the three level IDs can be chosen.
                int[] arrLevel = new int[] {1000, 1001, 1002};
                LevelBean level = SingletonScript<PMConfigReader>.Instance.level.GetLevel(arrLevel[ Random.Range(0, arrLevel.Length) ]);


                // The scene change runs inside the transition callback, so the Loading scene
                // parameter is set just before the Loading scene is entered.
                SingletonMonoBehaviour<TransitionManager>.Instance.Transition(delegate()
                {
                    Singleton<SceneManager>.Instance.SetSceneParam("Loading", new Manager.MySceneParm(level.LevelID, false));
                    SingletonScript<SceneSwitcher>.Instance.EnterScene("Loading");
                }, true);
            }
        }

        public void Update()
        {
            // Skips the refresh while the store root is inactive, for example when the controller
            // calls back after the panel is hidden.
            if (!root.gameObject.active) return;

            if (controller.model.RemainFreeHPNum > 0)
            {
                // Activity is toggled only when it differs, which avoids repeated recursive
                // activation on every refresh.
                if (!gpFreeTrain.gameObject.active)
                {
                    gpFreeTrain.gameObject.SetActiveRecursively(true);
                }

                freeRedDot.gameObject.SetActiveRecursively(true);
                lbFreeNum.text = "" + controller.model.RemainFreeHPNum;

                if (gpWait.gameObject.active)
                {
                    gpWait.gameObject.SetActiveRecursively(false);
                }
            }
            else
            {
                if (gpFreeTrain.gameObject.active)
                {
                    gpFreeTrain.gameObject.SetActiveRecursively(false);
                }

                if (!gpWait.gameObject.active)
                {
                    gpWait.gameObject.SetActiveRecursively(true);
                }

                freeRedDot.gameObject.SetActiveRecursively(false);

                // The countdown is shown only when server time is synced. For example, 3725
                // seconds becomes 3725/3600 = 1 hour, 3725/60%60 = 2 minutes and 3725%60 = 5
                // seconds, which displays as "01H02M05S".
                if (DoodlePlatform.IsSynServerTime())
                {
                    int remainTime = SingletonScript<BFController>.Instance.model.FreeHPManager.RemainRecoveryTimeSec();
                    lbRemainTime.text = string.Format("{0:D2}H{1:D2}M{2:D2}S", remainTime / 60 / 60, remainTime / 60 % 60, remainTime % 60);
                    lbOffline.text = "FREE TRAINING:";
                }
                else
                {
                    lbOffline.text = "Unable to refresh free states";
                    lbRemainTime.text = "OFFLINE";
                }
            }
        }
    }
    #endregion

    #region booster store

    private CommonStoreItem[] storeItems;

    /// <summary>
    /// Wraps one booster cell, binding its buy button to Buy and filling its cost and item-count
    /// labels from the PropBean. Icons and the hot badge are set only when Update runs.
    /// </summary>
    private class CommonStoreItem
    {
        protected PropBean propBean;

        private GameObject iconCash;
        private GameObject iconGold;

        protected GameObject iconHot;

        public CommonStoreItem(Transform gp, PropBean propBean)
        {
            this.propBean = propBean;

            iconCash = gp.Find("store_bucksgems_buy_s/store_bucks_icon").gameObject;

            iconGold = gp.Find("store_bucksgems_buy_s/store_gems_icon").gameObject;

            iconHot = gp.Find("store_hot").gameObject;

            Transform trCash = gp.Find("store_bucksgems_buy_s/store_currency_back");
            trCash.gameObject.AddButtonScript(Buy, GameObjectHelper.BtnType.Normal);

            UILabel lbNumCash = gp.FindComponent<UILabel>("store_bucksgems_buy_s/store_bucks_num");
            if (lbNumCash == null)
            {
                jalriNor.Devs.Logger.D("null " + gp.name);
                Transform buy = gp.FindChild("store_bucksgems_buy_s");
                jalriNor.Devs.Logger.D("buy "+(buy==null));
                Transform trNum = buy.FindChild("store_bucks_num");
                jalriNor.Devs.Logger.D("num " + (trNum == null));
                UILabel lb = trNum.GetComponent<UILabel>();
                jalriNor.Devs.Logger.D("lb " + (lb == null));
            }
            // The cost label is filled once from config; Update does not change it.
            lbNumCash.text = propBean.NumCurrency.ToString();

            // Items of this prop type skip the item-count label, and every other type shows "x"
            // plus its count.
            if (propBean.PropType != "3_StoreBoosterPlus")
            {
                UILabel lbItemNum = gp.Find("store_num").GetComponent<UILabel>();
                lbItemNum.text = "x" + propBean.NumItem;
            }
        }

        protected void Buy()
        {
            // Opens the buy-booster state with this item's config; no balance check happens here.
            SingletonScript<MainUIManager>.Instance.Next(MainUIManager.UI_BUY_BOOSTER,propBean);
        }

        /// <summary>
        /// Checks the balance against the price, and when it is short opens the no-currency state
        /// with the shortfall. For example, a price of 50 gold with 30 owned passes 20.
        /// </summary>
        private bool IsEnoughCurrency()
        {
            BFModel model = SingletonScript<BFController>.Instance.model;

            if (propBean.CurrencyType == "Gold")
            {
                if (BFModel.Gold >= propBean.NumCurrency)
                {
                    return true;
                }

                SingletonScript<MainUIManager>.Instance.Next(MainUIManager.UI_NOCURRENCY, "gold", propBean.NumCurrency - BFModel.Gold);
                return false;
            }
            else
            {
                if (BFModel.Cash >= propBean.NumCurrency)
                {
                    return true;
                }

                SingletonScript<MainUIManager>.Instance.Next(MainUIManager.UI_NOCURRENCY, "cash", propBean.NumCurrency - BFModel.Cash);
                return false;
            }
        }

        public void SetHot(bool isHot)
        {
            iconHot.active = isHot;
        }

        public virtual void Update()
        {
            // The comparison ignores case, so any currency type other than "cash" shows the gold
            // icon.
            bool isCash = propBean.CurrencyType.ToLower() == "cash";

            iconCash.active = isCash;
            iconGold.active = !isCash;

            // Only an IsHot value of exactly 1 shows the hot badge.
            SetHot(propBean.IsHot == 1);
        }
    }

	/// <summary>
	/// A one-time unlock cell that adds an owned overlay and recolours its text to match the owned
	/// state.
	/// </summary>
	private class OneTimeStoreItem : CommonStoreItem
    {
        GameObject bgOwned;

        UILabel lbDesc;

        UILabel lbNum;

        public OneTimeStoreItem(Transform gp,PropBean propBean)
            : base(gp,propBean)
        {
            bgOwned = gp.Find("store_item_back_owned").gameObject;

            bgOwned.AddComponent<BoxCollider>();

            lbDesc = gp.FindComponent<UILabel>("store_desc");
            lbDesc.text = propBean.Name;

            lbNum = gp.FindComponent<UILabel>("store_num");
            // Safe to call here because the base constructor does not call Update, so every field
            // of this class is set first.
            Update();
        }

        public override void Update()
        {
            base.Update();

            bgOwned.active = IsOwned();

            // The description colour marks owned versus not owned, and the count label copies it.
            if (bgOwned.active)
            {
                lbDesc.color = new Color(107 / 255f, 58 / 255f, 0 / 255f);
            }
            else
            {
                lbDesc.color = new Color(0 / 255f, 31 / 255f, 78 / 255f);
            }

            // The store_num child may be absent, so the colour is copied only when it was found.
            if (lbNum != null) lbNum.color = lbDesc.color;
        }

        /// <summary>
        /// Maps the three StringIDs to the model's flags; any other ID counts as not owned.
        /// </summary>
        private bool IsOwned()
        {
            BFProps props = SingletonScript<BFController>.Instance.model.Props;

            if (propBean.StringID == "Enegy_VIP")
            {
                return props.IsDoubleEnergy;
            }
            else if (propBean.StringID == "Training_VIP")
            {
                return props.IsDoubleTrain;
            }
            else if (propBean.StringID == "Weapon_VIP")
            {
                return props.IsUnlockAllGun;
            }

            return false;
        }
    }
        #endregion
}
