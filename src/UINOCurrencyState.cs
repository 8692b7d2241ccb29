/*
 * Dialog shown when the player lacks cash or gold. Reset reads the currency kind from the first
 * message ("gold", or anything else for cash) and an optional amount from the second. It swaps the
 * titles and icons and remembers the kind in isNeedCash, which BtnBuy later uses to open the
 * currency store with the same kind. Both buttons go through PlayingUIManager when a playing scene
 * is active and through MainUIManager otherwise; during play, Reset also stops time.
 */
using UnityEngine;
using jalriNor.Unity;

public class UINOCurrencyState : AbsDialogState {
    private GameObject titleCash;
    private GameObject titleGold;
    private UILabel lbNumCurrency;
    private UILabel lbDoYouWantToBuyMore;
    private UILabel lbYouNeedMore;
    private GameObject iconCash;
    private GameObject iconGold;

    private bool isNeedCash;

    public UINOCurrencyState(string key, bool hasTopBar)
        : base(key, hasTopBar) {
        // The backdrop gets a BoxCollider if it lacks one, so it can take touches that would
        // otherwise fall through to the UI behind the dialog.
        transform.Find("nocurrency_edit_ui_back").gameObject.AddMissingComponent<BoxCollider>();
        iconCash = transform.Find("nocurrency_bucks_icon").gameObject;
        iconGold = transform.Find("nocurrency_gems_icon").gameObject;
        titleCash = transform.Find("nocurrency_title_no_cash").gameObject;
        titleGold = transform.Find("nocurrency_title_no_gold").gameObject;
        lbNumCurrency = transform.Find("nocurrency_num_currency").GetComponent<UILabel>();
        lbDoYouWantToBuyMore = transform.Find("nocurrency_num_currency").GetComponent<UILabel>();
        lbYouNeedMore = transform.Find("nocurrency_no_currency_desc1").GetComponent<UILabel>();
        Transform btnClose = transform.Find("nocurrency_closepanel/nocurrency_closebutton");
        Transform btnBuy = transform.Find("nocurrency_buy/nocurrency_buy_d0");
        UIButton closeButton = GameObjectHelper.AddButtonScript(btnClose.gameObject, new EventDelegate.Callback(this.Close), GameObjectHelper.BtnType.Back);
        // Copying defaultColor into the other color states stops the close button from changing
        // tint when pressed, hovered or disabled.
        closeButton.disabledColor = closeButton.pressed = closeButton.hover = closeButton.defaultColor;
        GameObjectHelper.AddButtonScript(btnBuy.gameObject, new EventDelegate.Callback(this.BtnBuy), GameObjectHelper.BtnType.Normal);
    }

    /// <summary>
    /// Leaves this dialog with Last before Next opens the currency state, passing "cash" or "gold"
    /// as chosen by the latest Reset. The playing UI manager is given the same UI_CURRENCY key as
    /// the main one.
    /// </summary>
    private void BtnBuy() {
        if (jalriNor.Cs.Singleton<jalriNor.Unity.Scenes.SceneManager>.Instance.IsPlayingScene()) {

            jalriNor.Unity.SingletonScript<PlayingUIManager>.Instance.Last(null, new object[] { });
            jalriNor.Unity.SingletonScript<PlayingUIManager>.Instance.Next(MainUIManager.UI_CURRENCY, new object[] { isNeedCash ? "cash" : "gold" });
        } else {
            SingletonScript<MainUIManager>.Instance.Last(null, new object[0]);
            SingletonScript<MainUIManager>.Instance.Next(MainUIManager.UI_CURRENCY, new object[]{
        isNeedCash ? "cash" : "gold"
      });
        }
    }

    private void Close() {
        if (jalriNor.Cs.Singleton<jalriNor.Unity.Scenes.SceneManager>.Instance.IsPlayingScene()) {
            jalriNor.Unity.SingletonScript<PlayingUIManager>.Instance.Last(null, new object[] { });
        } else {
            SingletonScript<MainUIManager>.Instance.Last(null, new object[0]);
        }
    }

    public override void Prepare() {
        gameObject.SetActiveRecursively(false);
    }

    public override void Reset(jalriNor.UI.IUIState state, params object[] messages) {
        // Only a first message equal to "gold" picks gold; no message, null or any other value
        // falls into the cash branch. For example, Reset(state, "gold", 250) shows the gold layout
        // with 250 as the amount.
        if (messages.Length > 0 && "gold".Equals(messages[0])) {
            titleGold.active = iconGold.active = true;
            titleCash.active = iconCash.active = false;
            lbYouNeedMore.text = "You need more gold:";
            isNeedCash = false;
            // Without a second message, the amount label keeps whatever an earlier showing wrote
            // into it.
            if (messages.Length > 1) {
                lbNumCurrency.text = messages[1].ToString();
            }
        } else {
            titleGold.active = iconGold.active = false;
            titleCash.active = iconCash.active = true;
            lbYouNeedMore.text = "You need more cash:";
            isNeedCash = true;
            if (messages.Length > 1) {
                lbNumCurrency.text = messages[1].ToString();
            }
        }
        // Time is stopped only inside a playing scene. A timeScale of 0 halts physics and scaled
        // deltaTime while the dialog is open.
        if (jalriNor.Cs.Singleton<jalriNor.Unity.Scenes.SceneManager>.Instance.IsPlayingScene()) {
            Time.timeScale = 0f;
        }
    }
}
