/*
 * Shows a reward dialog with one of three reward icons and a fixed amount, chosen by a string
 * passed to Reset. Both buttons go back to the previous screen and report the reward once per
 * showing.
 */
using System.Collections.Generic;
using jalriNor.Unity.GameObjects;
using jalriNor.UI;
using jalriNor.Unity;
using UnityEngine;

public class UIVideoRewardState : AbsDialogState
{
	private string rewardType;
	private bool isClaimed;
	
	private UILabel lbNum;
	
	GameObject energy;
	GameObject buck;
	GameObject gold;

	static Dictionary<string, int> nx;

	public UIVideoRewardState(string key, bool hasTopBar) : base(key, hasTopBar)
	{
		var claim = InitButton("spinreward_closepanel/spinreward_closebutton", Claim, GameObjectHelper.BtnType.Back);
		// All button colours are set to the default, so the close button never changes look when
		// hovered, pressed or disabled.
		claim.disabledColor = claim.pressed = claim.hover = claim.defaultColor;
		InitButton("spinreward_claim/spinreward_buy_back", Claim, GameObjectHelper.BtnType.Normal);
		
		lbNum = transform.FindComponent<UILabel>("spinreward_booster_amount");
		energy = transform.FindChild("spinreward_reward_energy").gameObject;
		buck = transform.FindChild("spinreward_reward_bucks").gameObject;
		gold = transform.FindChild("spinreward_reward_gold").gameObject;
	}
	
	private void SetReward()
	{
		HideAllReward();
		// An unmatched or null type leaves every icon hidden and the label unchanged;
		// "TYPE_ENERGY" shows the energy icon with "5".
		switch(rewardType)
		{
			case "TYPE_BUCK":
				buck.active = true;
				lbNum.text = "100";
				break;
			case "TYPE_ENERGY":
				energy.active = true;
				lbNum.text = "5";
				break;
			case "TYPE_GOLD":
				gold.active = true;
				lbNum.text = "1";
				break;
		}
	}

	private void HideAllReward()
	{
		energy.active = gold.active = buck.active = false;
	}

	void Claim() {

		WinTopBar.isNextTimeRefresh = false;
		MainUIManager.Instance.Last();
		
		// This flag stops a second button press from reporting the same reward again.
		if (!isClaimed)
		{
			model.UnityAd.ClaimedReward();
			isClaimed = true;
		}
	}
	
	public override void Prepare()
	{
		gameObject.SetActiveRecursively(false);
	}

	public override void Reset(IUIState state, params object[] messages)
	{
		DoodlePlatform.HideAds();
		DoodlePlatform.HideFeatureview();
		DoodlePlatform.FlushMainPageAdTime();
		// The flag is cleared for each showing, and messages must hold at least one item.
		isClaimed = false;
		rewardType = messages[0] as string;
		SetReward();
	}

}
