/*
 * Shows the rewards for a finished boss level and grants them when the dialog is closed. Reset
 * takes the level and its reward bean from the messages and fills the labels and icons through
 * SetReward. ClaimRewards is bound to both the close button and the claim button. It adds cash and
 * gold, then a third reward that is grenades when its type matches the grenade id and med kits
 * otherwise.
 */
using UnityEngine;
using jalriNor.Unity;
using jalriNor.UI;
using jalriNor.Unity.GameObjects;

public class UIBossRewardState : AbsDialogState
{
    /// <summary>
    /// Cash, gold and third-reward count labels, found as lb_reward_num_0 to lb_reward_num_2.
    /// </summary>
    private UILabel[] lbNumReward = new UILabel[3];
    private GameObject iconRewardGrenade;
    private GameObject iconRewardHealth;
    private UILabel lbThanks;
    private UISprite iconLevelType;
    private BossLevelRewardBean rewardBean;
    private LevelBean lastLevelBean;

    public UIBossRewardState(string key, bool hasTopBar) : base(key, hasTopBar)
    {
        for (int i = 0; i < 3; i++ )
        {
            if (i < 3)
            {
                lbNumReward[i] = GameObjectExtensions.FindComponent<UILabel>(transform, "lb_reward_num_" + i);
            }
        }
        iconRewardGrenade = transform.Find("reward_2").gameObject;
        iconRewardHealth = transform.Find("reward_3").gameObject;
        lbThanks = transform.FindComponent<UILabel>("lb_thanks");
        iconLevelType = transform.FindComponent<UISprite>("icon_leveltype/icon_leveltype");

        Transform buttonClaim = transform.Find("spinreward_claim");
        TweenHelper.AddScaleTween(buttonClaim.gameObject, 1, 1.05f, 1);
        // Closing with the back button grants the rewards just as claiming does.
        InitButton("spinreward_closepanel/spinreward_closebutton_icon", ClaimRewards, GameObjectHelper.BtnType.Back);
        InitButton("spinreward_claim/spinreward_buy_back", ClaimRewards);
    }

    private void ClaimRewards()
    {
        // The dialog closes before the rewards are added; the amounts come from the rewardBean
        // field, which stays set until the next Reset.
        WinTopBar.isNextTimeRefresh = false;
        MainUIManager.Instance.Last();
        
        controller.ChangeCash(rewardBean.NumCash);
        controller.ChangeGold(rewardBean.NumGold);
        SoundManager.Instance.Play(SoundURI.fx_get_gold);
        if (rewardBean.Reward3Type == PMConfigReader.Instance.prop.Grenade.StringID)
        {
            model.Props.NumGrenade += rewardBean.NumReward3;
        }
        else
        {
            model.Props.NumMedKit += rewardBean.NumReward3;
        }

    }
    
    public override void Prepare()
    {
        gameObject.SetActiveRecursively(false);
    }

    public override void Reset(jalriNor.UI.IUIState state, params object[] messages)
    {
        // Both fields are cleared first, so a call with no messages leaves them null and SetReward
        // returns without changing anything.
        rewardBean = null;
        lastLevelBean = null;

        if (messages.Length > 0)
        {
            // Expects the level bean at index 0 and the reward bean at index 1.
            lastLevelBean = (LevelBean)messages[0];
            rewardBean = (BossLevelRewardBean)messages[1];
            SetReward();
        }
    }

    private void SetReward()
    {
        if (rewardBean == null || lastLevelBean == null)
        {
            return;
        }

        iconLevelType.spriteName = lastLevelBean.MissionType;
        this.lbThanks.text = "\"" + rewardBean.CompletionText + "\"";
        // For example, NumCash 500 shows as x500.
        this.lbNumReward[0].text = "x" + rewardBean.NumCash;
        this.lbNumReward[1].text = "x" + rewardBean.NumGold;
        this.lbNumReward[2].text = "x" + rewardBean.NumReward3;
        this.iconRewardGrenade.active = rewardBean.Reward3Type == PMConfigReader.Instance.prop.Grenade.StringID;
        // Exactly one of the two third-reward icons is shown, matching the branch ClaimRewards
        // takes.
        this.iconRewardHealth.active = !iconRewardGrenade.active;

    }
}
