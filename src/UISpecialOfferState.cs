/*
 * Purchase dialog for the configured "LTO_1" offer. The constructor fills in the reward gun name
 * and gem count from config, and while the dialog is shown, BFController's specialOfferUpdate
 * callback drives a countdown. BtnBuy starts a purchase with SPECIAL_ID, and UnityHandler reports
 * success through OnPurchaseSuccess, which logs, grants the offer through BFModel.BuyLto and
 * closes. Closing may open the 199 bonus panel after a delay, once, as recorded by
 * Database.BFOneShot.IsOpenBonus199Lto.
 */
using System;
using UnityEngine;
using jalriNor.Devs;
using jalriNor.Unity;
using jalriNor.Unity.GameObjects;
using jalriNor.UI;

public class UISpecialOfferState : AbsDialogState {
    /// <summary>
    /// Product id sent to DoodlePlatform.Purchase and matched in OnPurchaseSuccess; other ids
    /// reaching the shared callback are ignored.
    /// </summary>
    public const int SPECIAL_ID = 12;

    private UILabel lbTimeLeft;

    private UILabel lbGunName;

    private UILabel lbNumGold;

    private LTOfferBean bean;

    private long durationSec;

    private UILabel lbRemainTime;

    public UISpecialOfferState(string key, bool hasTopBar)
        : base(key, hasTopBar) {
        // This is an assignment, not an addition: it replaces whatever onSpecialOfferSuccess held,
        // so only the latest instance receives special-offer purchases.
        UnityHandler.Instance.onSpecialOfferSuccess = new UnityHandler.OnPurchaseSuccess(OnPurchaseSuccess);
        lbGunName = transform.FindComponent<UILabel>("sale_item/sale_gun_name");
        lbTimeLeft = transform.FindComponent<UILabel>("sale_time");
        lbNumGold = transform.FindComponent<UILabel>("sale_item/sale_num_gems");
        transform.AddComponentInChild<BoxCollider>("sale_edit_ui_back");
        UIButton btnClose = InitButton("sale_closepanel/sale_closebutton", new EventDelegate.Callback(BtnClose), GameObjectHelper.BtnType.Back, null);
        btnClose.disabledColor = btnClose.pressed = btnClose.hover = btnClose.defaultColor;
        InitButton("sale_new_price", new EventDelegate.Callback(BtnBuy), GameObjectHelper.BtnType.Normal, null);
        bean = SingletonScript<PMConfigReader>.Instance.ltOffer.GetBean("LTO_1");
        durationSec = bean.DurationHour * 60 * 60;
        // Reward2 is trimmed before the lookup so surrounding spaces in the config still match a
        // weapon; NumReward3 gives the gem count shown.
        WeaponBean weapon = SingletonScript<PMConfigReader>.Instance.weapon.GetBean(bean.Reward2.Trim());
        lbGunName.text = weapon.Name.ToUpper();
        lbNumGold.text = bean.NumReward3.ToString();
    }

    private void OnPurchaseSuccess(int id) {
        if (id == SPECIAL_ID) {
            if (DoodlePlatform.IsPurchaseOn()) {
                BFModel.FlurryFirstDollarConsume("LTO", "4.99");
                FlurryLogger.Instance.Dollar_Consumed("LTO", "4.99");
            }
            System.TimeSpan timeSpan = GetTimeSpanOfLto();
            // The minutes left are logged with a floor of 1. For example, 30 seconds left gives
            // TotalMinutes 0.5, which casts to 0 and is raised to 1; an already negative span also
            // logs 1.
            int min = Mathf.Max(1, (int)timeSpan.TotalMinutes);
            FlurryLogger.Instance.LimitedOffer_Purchased(min.ToString());
            BFModel.BuyLto(bean);
            BtnClose();
        }
    }

    /// <summary>
    /// With no start time recorded, the label is left unchanged. Once no whole second remains, the
    /// dialog closes instead of showing a zero count.
    /// </summary>
    private void UpdateRemainTime() {
        long startTimeTicks = BFModel.LtoStartTimeTicks;
        if (startTimeTicks <= 0) {
            return;
        }
        System.TimeSpan timeSpan = GetTimeSpanOfLto();
        if ((int)timeSpan.TotalSeconds <= 0) {
            BtnClose();
            return;
        }
        try {
            lbTimeLeft.text = string.Format("{0:D2} H {1:D2} M {2:D2} S", (int)timeSpan.TotalHours, timeSpan.Minutes, timeSpan.Seconds);
        }
        catch(Exception e) {
            Debug.Log(e.StackTrace);
        }
    }

    /// <summary>
    /// Time left is the duration in ticks minus the ticks since the start. For example, a 48 h
    /// offer started 50 h ago gives a negative span of -2 h.
    /// </summary>
    private System.TimeSpan GetTimeSpanOfLto() {
        long passedTime = System.DateTime.UtcNow.Ticks - BFModel.LtoStartTimeTicks;
        long leftTime = durationSec * System.TimeSpan.TicksPerSecond - passedTime;
        return new System.TimeSpan(leftTime);
    }

    protected override void OnShow(params object[] messages) {
        SingletonScript<BFController>.Instance.specialOfferUpdate = new EventDelegate.Callback(UpdateRemainTime);
        base.OnShow(messages);
    }

    protected override void OnClose() {
        SingletonScript<BFController>.Instance.specialOfferUpdate = null;
        base.OnClose();
    }

    /// <summary>
    /// Last runs first so the main page can become current again. The delayed check opens the bonus
    /// panel only if the main page is really showing, and it sets both the stored one-shot flag and
    /// the main page's static flag so that neither path opens it again.
    /// </summary>
    private void BtnClose() {
        SingletonScript<MainUIManager>.Instance.Last(null, new object[0]);
        if (!Database.BFOneShot.IsOpenBonus199Lto) {
            SingletonScript<Handler>.Instance.ExecDelay(0.8f, () => {
                if (SingletonScript<MainUIManager>.Instance.CurrentStateKey == MainUIManager.UI_MAIN_PAGE) {
                    Database.BFOneShot.IsOpenBonus199Lto = true;
                    UIMainPageState.isAutoOpenBonus199 = true;
                    SingletonScript<MainUIManager>.Instance.Next(MainUIManager.UI_BONUS_199, new object[] { });
                }
            });
        }
    }

    private void BtnBuy() {
        DoodlePlatform.Purchase(SPECIAL_ID);
    }

    public override void Prepare() {
        gameObject.SetActiveRecursively(false);
    }

    public override void Reset(jalriNor.UI.IUIState state, params object[] messages) {
        UpdateRemainTime();
        // If the tutorial's current step is a "sale" event (compared case-insensitively), opening
        // this dialog completes it by advancing TutorialStep. When no bean exists for the step,
        // the tutorial is left untouched.
        int tutorStep = SingletonScript<BFController>.Instance.model.TutorialStep;
        TutorialBean tuBean = SingletonScript<PMConfigReader>.Instance.tutorial.GetBean(tutorStep);
        if (tuBean != null && tuBean.Event.ToLower() == "sale") {
            SingletonScript<BFController>.Instance.model.TutorialStep++;
        }
        FlurryLogger.Instance.LimitedOffer_Open();
    }



}
