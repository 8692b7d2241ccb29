/*
 * Builds the main menu panel. The constructor looks up red-dot badges and entrance objects under
 * the panel's transform and wires buttons, most of which move MainUIManager to another state with
 * Next. Reset runs when the page is entered: it refreshes every badge from the model and the
 * database and starts the main-page ads. OnShow and OnClose attach and detach the nested
 * SpecialOffer countdown as BFController's mainPageSpecialOfferUpdate callback. AfterTutorial may
 * open the 199 bonus panel on its own, guarded by the static isAutoOpenBonus199 flag, which
 * UISpecialOfferState also sets.
 */
using UnityEngine;
using jalriNor.Devs;
using jalriNor.Unity;
using jalriNor.Unity.GameObjects;
using jalriNor.UI;

public class UIMainPageState : AbsPanelState {
    /// <summary>
    /// Static, so it lasts for the whole process rather than for one panel instance. Once it is
    /// true, AutoShowBonus199 no longer opens the bonus panel. UISpecialOfferState sets it as well,
    /// so both automatic paths share one limit.
    /// </summary>
    public static bool isAutoOpenBonus199 = false;
    private UIMainPageState.SpecialOffer spOffer;
    private GameObject spinRedDot;

    private GameObject storeRedDot;

    private GameObject weaponRedDot;


    private GameObject dailyEventRedDot;

    private GameObject bg;

    private GameObject bonus199Entrance;

    private GameObject bonus199DotNew;

    private GameObject inviteNew;


    /// <summary>
    /// When no previous state was recorded, going back leads to the loading state taken from
    /// MainUIManager.
    /// </summary>
    public override jalriNor.UI.IUIState LastState {
        get {
            if (lastState != null) {
                return lastState;
            }
            return SingletonScript<MainUIManager>.Instance.GetState(MainUIManager.UI_LOADING);
        }
    }

    /// <summary>
    /// Transform.Find returns null for a missing child, and reading .gameObject on null throws.
    /// Every path used here must therefore exist under the panel, and renaming a child object
    /// breaks construction.
    /// </summary>
    public UIMainPageState(string key, bool hasTopBar)
        : base(key, hasTopBar) {
        spOffer = new UIMainPageState.SpecialOffer(transform.Find("main_lto"));
        bg = transform.Find("setting_edit_ui_back").gameObject;
        dailyEventRedDot = transform.Find("daily_event/dot_new").gameObject;
        weaponRedDot = transform.Find("main_upgradepanel/red_point").gameObject;
        spinRedDot = transform.Find("main_rewardpanel/red_point").gameObject;
        storeRedDot = transform.Find("main_skinpanel/red_point").gameObject;
        inviteNew = transform.Find("invite_friends/red_dot").gameObject;
        InitButton("main_battlepanel/main_battlebutton", new EventDelegate.Callback(BtnPlay), GameObjectHelper.BtnType.Normal, null);
        InitButton("main_upgradepanel/main_upgradebutton", new EventDelegate.Callback(BtnWeapon), GameObjectHelper.BtnType.Normal, null);
        InitButton("main_skinpanel/main_skinbutton", new EventDelegate.Callback(BtnStore), GameObjectHelper.BtnType.Normal, null);
        InitButton("main_rewardpanel/main_rewardbutton", new EventDelegate.Callback(BtnSpin), GameObjectHelper.BtnType.Normal, null);
        InitButton("199bonus", new EventDelegate.Callback(Btn199Bonus), GameObjectHelper.BtnType.Normal, null);
        InitButton("invite_friends", new EventDelegate.Callback(BtnInviteFriends), GameObjectHelper.BtnType.Normal, null);
        InitButton("daily_event", new EventDelegate.Callback(BtnDailyEvent), GameObjectHelper.BtnType.Normal, null);
        TweenHelper.AddScaleTween(transform.Find("main_battlepanel").gameObject, 1f, 1.05f, 1f);
        TweenHelper.AddScaleTween(transform.Find("199bonus").gameObject, 1f, 1.03f, 2.5f);
        bonus199Entrance = transform.Find("199bonus").gameObject;
        bonus199DotNew = transform.Find("199bonus/dot_new").gameObject;
    }

    /// <summary>
    /// Switches to the daily event panel only when IsNetworkOk reports a connection. Otherwise a
    /// toast explains why nothing opened, and the state stays as it is.
    /// </summary>
    private void BtnDailyEvent() {
        DoodlePlatform.GetTime();
        if (DoodlePlatform.IsNetworkOk()) {
            SingletonScript<MainUIManager>.Instance.Next("dailyeventpanel", new object[]{ });
        } else {
            DoodlePlatform.ShowToast("Can not connect to the network, please have a check");
        }
    }

    private void BtnTestAd() {
    }

    private void BtnInviteFriends() {
        SingletonScript<MainUIManager>.Instance.Next(MainUIManager.UI_INVITE, new object[]{ });
    }

    /// <summary>
    /// Needs both a connection and a synchronized server time. If either is missing, the same
    /// offline toast is shown.
    /// </summary>
    private void Btn199Bonus() {
        if (DoodlePlatform.IsNetworkOk() && DoodlePlatform.IsSynServerTime()) {
            SingletonScript<MainUIManager>.Instance.Next(MainUIManager.UI_BONUS_199, new object[]{ });
        }
        else {
            DoodlePlatform.ShowToast("You're currently offline. Please check your connection to claim your bonus.");
        }
    }

    public void BtnPlay() {
        FlurryLogger.Instance.CoreFunction("Play");
        SingletonScript<MainUIManager>.Instance.Next(MainUIManager.UI_CHOOSE_LEVEL, new object[]{ });
    }

    private void BtnStore() {
        GoStore();
    }

    /// <summary>
    /// Public so other code can jump straight to the store; BtnStore only forwards here. The
    /// "Store" event is logged before the state change.
    /// </summary>
    public void GoStore () {
        FlurryLogger.Instance.CoreFunction("Store");
        SingletonScript<MainUIManager>.Instance.Next(MainUIManager.UI_STORE, new object[]{ });
    }

    private void BtnWeapon() {
        GoWeapon();
    }
    public void GoWeapon() {
        FlurryLogger.Instance.CoreFunction("Weapon");
        // The weapon state receives a single false message, while the other transitions here send
        // none.
        SingletonScript<MainUIManager>.Instance.Next(MainUIManager.UI_WEAPON, new object[]{ false });
    }

    private void BtnSpin() {
        FlurryLogger.Instance.CoreFunction("Spin");
        SingletonScript<MainUIManager>.Instance.Next(MainUIManager.UI_SPIN, new object[]{ });
    }

    /// <summary>
    /// Hides the panel and all its children until the UI manager shows it.
    /// </summary>
    public override void Prepare() { gameObject.SetActiveRecursively(false); }

    protected override void OnShow(params object[] messages) {
        base.OnShow(messages);
        // Hooks the offer countdown to BFController only while this page is visible; OnClose sets
        // the callback back to null.
        SingletonScript<BFController>.Instance.mainPageSpecialOfferUpdate = new EventDelegate.Callback(spOffer.UpdateRemainTime);
    }

    protected override void AfterTutorial(bool isShowTutor) {
        base.AfterTutorial(isShowTutor);
        AutoShowBonus199(isShowTutor);
    }

    private void AutoShowBonus199(bool isShowTutor) {
        // All five conditions must hold: no earlier auto-open, no tutorial being shown, the bonus
        // has an entrance, more than two levels are unlocked (so 3 or more), and BFBonus199 asks
        // for a popup.
        if (!isAutoOpenBonus199 && !isShowTutor && model.Bonus199.HasEntrance && BFModel.UnlockLevelNum > 2 && BFBonus199.IsNeedPopUp) {
            // After the 0.7 second delay the current state is checked again, because the player
            // may have moved on. The flag is set only when the panel really opens, so a skipped
            // attempt can happen again on a later AfterTutorial.
            SingletonScript<Handler>.Instance.ExecDelay(0.7f, () => {
                if (SingletonScript<MainUIManager>.Instance.CurrentStateKey == MainUIManager.UI_MAIN_PAGE) {
                    isAutoOpenBonus199 = true;
                    DoodlePlatform.HideAds();
                    DoodlePlatform.FlushMainPageAdTime();
                    SingletonScript<MainUIManager>.Instance.Next(MainUIManager.UI_BONUS_199, new object[] { });
                }
            });
        }
    }

    protected override void OnClose() {
        base.OnClose();
        SingletonScript<BFController>.Instance.mainPageSpecialOfferUpdate = null;
    }

    /// <summary>
    /// Recomputes every badge each time the page is entered, so changes made on other panels, such
    /// as free spins used or the daily event completed, show up on return.
    /// </summary>
    public override void Reset(jalriNor.UI.IUIState state, params object[] messages) {
        spOffer.SetEntrance();
        spOffer.UpdateRemainTime();
        dailyEventRedDot.active = !Database.BFDailyEvent.IsTodayCompleted();
        spinRedDot.active = model.FreeSpinManager.RemainNum > 0;
        storeRedDot.active = model.FreeHPManager.RemainNum > 0;
        weaponRedDot.active = model.Weapon.HasUnCheck();
        bg.active = !DoodlePlatform.IsGoodPhone();
        // SetActiveRecursively also switches on the dot_new child. HasNew must therefore be
        // applied after this line, or it would be overwritten.
        bonus199Entrance.SetActiveRecursively(model.Bonus199.HasEntrance);
        bonus199DotNew.active = model.Bonus199.HasNew;
        inviteNew.active = !Database.BFInvite.HasOpenInvite;
        DoodlePlatform.HideFeatureview();
        //显示广告
        DoodlePlatform.ShowMainPageAds();
    }


    /// <summary>
    /// Runs the offer entrance on the main page. Two clickable children open the offer state, and
    /// UpdateRemainTime turns the stored start time and the configured duration into either a
    /// countdown label or a hidden group.
    /// </summary>
    public class SpecialOffer {
        private UILabel lbRemainTime;
        private Transform gpLto;
        private LTOfferBean bean;
        private long durationSec;

        public SpecialOffer(Transform gp) {
            gpLto = gp;
            lbRemainTime = gp.FindComponent<UILabel>("main_lto_time");
            GameObjectHelper.AddButtonScriptInChild(gp, "main_lto_saleitem_di", new EventDelegate.Callback(BtnLTO));
            GameObjectHelper.AddButtonScriptInChild(gp, "main_lto_saleitem", new EventDelegate.Callback(BtnLTO));
            var gpTween = gp.FindChild("main_lto_saleitem").gameObject;
            TweenHelper.AddScaleTween(gpTween, 1f, 1.05f, 1f);
            bean = SingletonScript<PMConfigReader>.Instance.ltOffer.GetLtoBean();
            // The duration is read once at construction; for example, DurationHour 24 gives 86400
            // seconds.
            durationSec = bean.DurationHour * 60 * 60;
        }

        private void BtnLTO() {
            // Clicks do nothing while the model reports the offer closed, even if the entrance is
            // still visible.
            if (SingletonScript<BFController>.Instance.model.IsLtoOpen()) {
                SingletonScript<MainUIManager>.Instance.Next(MainUIManager.UI_SPECIAL_OFFER, new object[] { });
            }
        }

        public void SetEntrance() {
            gpLto.gameObject.SetActiveRecursively(SingletonScript<BFController>.Instance.model.IsLtoOpen());
        }

        public void Hide() {
            gpLto.gameObject.SetActiveRecursively(false);
        }

        /// <summary>
        /// Hides the group when no start time is stored, when the start lies in the future, or when
        /// no whole second remains.
        /// </summary>
        public void UpdateRemainTime() {
            long startTime = BFModel.LtoStartTimeTicks;
            if (startTime <= 0 || System.DateTime.UtcNow.Ticks < startTime) {
                gpLto.gameObject.SetActiveRecursively(false);
                return;
            }
            long passedTime = System.DateTime.UtcNow.Ticks - startTime;
            long leftTime = durationSec * System.TimeSpan.TicksPerSecond - passedTime;

            System.TimeSpan timeSpan = new System.TimeSpan(leftTime);
            // The cast truncates, so a remainder under one second already counts as expired.
            if ((int)timeSpan.TotalSeconds <= 0) {
                gpLto.gameObject.SetActiveRecursively(false);
                return;
            }
            try {
                // TotalHours is used for the hours, so long offers do not wrap at 24. For example,
                // a 48 h offer started 1 h 59 m 30 s ago shows 46 H 00 M 30 S.
                lbRemainTime.text = string.Format("{0:D2} H {1:D2} M {2:D2} S", (int)timeSpan.TotalHours, timeSpan.Minutes, timeSpan.Seconds);
            } catch (System.Exception e) {
                Logger.D(e.Message);
            }
        }
    }
}
