/*
 * Runs the invite-code dialog. It shows the player's own code and the gold each redeemed code
 * pays, and it lets the player type in and redeem a friend's code. Submit first checks the redeem
 * limit and then calls model.Invite.Redeem. On success it hides ads, grants the configured gold,
 * plays a sound and returns to the previous UI; on failure it shows a toast. Reset runs on each
 * opening: it shows the player's code, clears the input and marks the invite dialog as opened.
 * Each user action also sends an analytics event.
 */
using UnityEngine;
using jalriNor;
using jalriNor.Cs;
using jalriNor.UI;
using jalriNor.Unity;
using jalriNor.Unity.GameObjects;

public class UIInviteState : AbsDialogState
{
    private UIInput input;
    private UILabel lbGoldNum;
    private UILabel lbInput;
    private UILabel lbYourCode;

    public UIInviteState(string key, bool hasTopBar) : base(key, hasTopBar)
    {
        this.InitButton("spinreward_closepanel/spinreward_closebutton", () => SingletonScript<MainUIManager>.Instance.Last(), GameObjectHelper.BtnType.Normal);
        this.InitButton("icon_share", new EventDelegate.Callback(this.BtnShareText), GameObjectHelper.BtnType.Normal);
        this.InitButton("spinreward_claim/spinreward_buy_back", new EventDelegate.Callback(this.Submit), GameObjectHelper.BtnType.Normal);
        this.lbInput = this.transform.FindComponent<UILabel>("input_code/lb_text");
        this.lbGoldNum = this.transform.FindComponent<UILabel>("lb_gold_num");
        // The gold amount is read once, in the constructor, so the label keeps that value for the
        // life of this dialog.
        this.lbGoldNum.text = SingletonScript<PMConfigReader>.Instance.exGlobal.InviteFriendGold.ToString();
        this.lbYourCode = this.transform.FindComponent<UILabel>("lb_your_code");
        this.input = this.transform.FindComponent<UIInput>("input_code");
        this.input.onSelect = () => Singleton<FlurryLogger>.Instance.CT_Input();
    }

    private void Submit()
    {
        Singleton<FlurryLogger>.Instance.CT_Redeem();
        // Trimming removes leading and trailing spaces, so a code pasted with whitespace can still
        // match.
        string inviteCode = this.input.value.Trim();
        // The limit check runs before Redeem, so once RedeemedNum reaches MAX_REDEEM_NUM no code
        // is checked at all.
        if (Database.BFInvite.RedeemedNum >= Database.BFInvite.MAX_REDEEM_NUM)
        {
            DoodlePlatform.ShowToast("You have reached the redeem limit of " + Database.BFInvite.MAX_REDEEM_NUM + " codes. Thanks for your support!");
        }
        else if (this.model.Invite.Redeem(inviteCode))
        {
            DoodlePlatform.HideAds();
            DoodlePlatform.HideFeatureview();
            DoodlePlatform.FlushMainPageAdTime();
            // Grants the same config value that lbGoldNum shows, so the promised and paid amounts
            // agree.
            this.controller.ChangeGold(SingletonScript<PMConfigReader>.Instance.exGlobal.InviteFriendGold, null, string.Empty);
            SingletonMonoBehaviour<SoundManager>.Instance.Play(SoundURI.fx_get_gold);
            SingletonScript<MainUIManager>.Instance.Last();
            Singleton<FlurryLogger>.Instance.CT_RedeemOK();
        }
        else
        {
            DoodlePlatform.ShowToast("Invalid CT NO.");
        }
    }

    private void BtnShareText()
    {
        // Shares a fixed text through the platform share call and does not include the player's
        // own code.
        DoodlePlatform.ShareText("https://play.google.com/store/apps/details?id=com.example.shooter");
        Singleton<FlurryLogger>.Instance.CT_Share();
    }

    public override void Prepare()
    {
        base.gameObject.SetActiveRecursively(false);
    }

    public override void Reset(IUIState state, params object[] messages)
    {
        // The [00ff00] prefix is an NGUI colour tag that draws the code in green.
        this.lbYourCode.text = "[00ff00]" + Database.BFInvite.InviteCode;
        this.input.value = string.Empty;
        // Set on every opening, not only the first.
        Database.BFInvite.HasOpenInvite = true;
        Singleton<FlurryLogger>.Instance.CT_Open();
    }
}
