/*
 * Shows the $1.99 daily gold plan dialog and drives it from joining through claiming. The
 * constructor wires the close button, the join/claim label button and a purchase-success callback,
 * and Reset redraws the dialog and logs each opening. Join starts a purchase; once the callback
 * reports this plan's id, it joins the bonus and redraws. RefreshUI chooses the label text and
 * whether the button responds from the joined flag and the available count, so it must run again
 * after either changes.
 */
using UnityEngine;
using jalriNor;
using jalriNor.UI;
using jalriNor.Cs;
using jalriNor.Unity;
using jalriNor.Unity.GameObjects;

public class UIBonus199State : AbsDialogState
{
    /// <summary>
    /// Purchase id used both to start the purchase and to filter the success callback.
    /// </summary>
    private const int Bonus199ID = 13;
    private UILabel lbTotRemain;
    private UILabel lbAvailable;
	private UILabel lbJoinClaim;
	private UIButton btnJoin;
	
    public UIBonus199State(string key, bool hasTopBar) : base(key, hasTopBar)
	{
        // Plain assignment, so it replaces whatever handler was registered before.
        UnityHandler.Instance.on199GoldSuccess = OnPurchaseSuccess;
		InitButton("sale_closepanel/sale_closebutton_icon", delegate() {
			MainUIManager.Instance.Last();
        }, GameObjectHelper.BtnType.Back);
		lbJoinClaim = transform.FindComponent<UILabel>("lb_join");
		btnJoin = lbJoinClaim.gameObject.AddButtonScript(JoinOrClaim);
		lbTotRemain = transform.FindComponent<UILabel>("sale_item/lb_total_remain");
		lbAvailable = transform.FindComponent<UILabel>("sale_item/lb_available");
    }

    private void OnPurchaseSuccess(int id)
    {
        // Success callbacks for any other purchase id are ignored.
        if (id != Bonus199ID) return;
        jalriNor.Cs.Singleton<FlurryLogger>.Instance.DailyGoldPlan_Purchased(BFModel.UnlockLevelNum.ToString());
        BFBonus199.JoinBonus();
        RefreshUI();
    }

    void JoinOrClaim()
    {
        // One button serves both actions: before joining it buys the plan, and after joining it
        // claims.
        if (BFBonus199.HasBonus199) Claim();
        else Join();
    }

	void Claim()
	{
		// When the claim is refused nothing happens and the dialog stays open.
		if (controller.ClaimBonus199())
		{
			SoundManager.Instance.Play(SoundURI.fx_get_gold);
			WinTopBar.isNextTimeRefresh = false;
			MainUIManager.Instance.Last();
		}
	}
		
	private void Join()
	{
		DoodlePlatform.Purchase(Bonus199ID);
	}
		
    public override void Prepare()
    {
        gameObject.SetActiveRecursively(false);
    }

    public override void Reset(IUIState state, params object[] messages)
    {
        RefreshUI();
        BFBonus199.PopUp();
        jalriNor.Cs.Singleton<FlurryLogger>.Instance.DailyGoldPlan_Open();        
    }

    void RefreshUI()
    {
        // The waiting state greys the label; the join and claim states set it back to white.
        if (!BFBonus199.HasBonus199)
        {
            lbJoinClaim.text = "ONLY $1.99 JOIN NOW";
            lbJoinClaim.color = Color.white;
            btnJoin.enabled = true;
        }
        else if (model.Bonus199.AvailableNum>0)
        {
            lbJoinClaim.text = "CLAIM";
            lbJoinClaim.color = Color.white;
            btnJoin.enabled = true;
        }
        else
        {
            lbJoinClaim.text = "WAIT FOR NEXT DELIVERRY";
            lbJoinClaim.color = new Color(0.627451f, 0.627451f, 0.627451f);
            // Disabling the button stops clicks while nothing is available to claim.
            btnJoin.enabled = false;
        }
        lbAvailable.text = model.Bonus199.AvailableNum.ToString();
        lbTotRemain.text = model.Bonus199.TotalRemainNum.ToString();
    }
}
