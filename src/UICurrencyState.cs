/*
 * Drives the currency shop panel, which switches between a cash pack view and a gold pack view.
 * The constructor binds six cash and six gold pack buttons to store purchases and registers the
 * success callbacks, which credit the matching amount. Gold pack i uses purchase id i and cash
 * pack i uses id i + 6. So purchaseIDs and dollarNum are indexed by that id, while cashNum and
 * goldNum are indexed by pack.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using jalriNor.UI;
using jalriNor.Cs;
using jalriNor.Unity;

public class UICurrencyState : AbsPanelState {
    public static int[] cashNum               = { 5000, 13000, 30000, 65000, 170000, 350000 };
    public static int[] goldNum               = { 50, 130, 300, 650, 1700, 3500 };

    float[] price = { 1.99f, 4.99f, 9.99f, 19.99f, 49.99f, 99.99f };

    const string strBtnGold = "bucks_gemspanel/bucks_cashgold";
    const string strBtnCash = "gemspanel/gems_gemspanel/gems_cashgold";

    public static string[] purchaseIDs = { 
        "gold_199", "gold_499", "gold_999", "gold_1999", "gold_4999", "gold_9999", 
        "cash_199", "cash_499", "cash_999", "cash_1999", "cash_4999", "cash_9999", "special_499"
    };

    public static string[] dollarNum = { 
        "1.99", "4.99", "9.99", "19.99", "49.99", "99.99", 
        "1.99", "4.99", "9.99", "19.99", "49.99", "99.99", "4.99"
    };

    Transform gems;
    List<Transform> cashButtons = new List<Transform>();
    List<Transform> goldButtons = new List<Transform>();

    public UICurrencyState(string key, bool hasTopBar) : base(key, hasTopBar) {
        UnityHandler.Instance.onCashSuccess = OnPurchaseCashSuccess;
        UnityHandler.Instance.onGoldSuccess = OnPurchaseGoldSuccess;

        gems = transform.Find("gemspanel");
        InitButton(strBtnCash, PressCashOn);
        InitButton(strBtnGold, PressGoldOn);

        cashButtons.Add(transform.Find(string.Empty));

        for (int i = 0; i < 6; i++) {
            string strCash = "bucks_" + (i + 1);
            string strGold = "gems_" + (i + 1);
            {
                GameObject goCash = transform.Find(strCash + "/bucks_currency_back").gameObject;
                // Each lambda captures its own copy. Capturing i directly would make every button
                // see the loop's final value, 6.
                int idx = i;
                GameObjectHelper.AddButtonScript(goCash, () =>
                {
                    BuyCash(idx);
                });
            }
            {
                GameObject goGold = transform.Find("gemspanel/" + strGold + "/gems_currency_back").gameObject;
                int idx = i;
                GameObjectHelper.AddButtonScript(goGold, () =>
                {
                    BuyGold(idx);
                });
            }
        }
    }

    public override void Prepare()
    {
        gameObject.SetActiveRecursively(false);
    }


    void BuyCash(int idx)
    {
        DoodlePlatform.Purchase(idx + 6);
    }

    void BuyGold(int idx)
    {
        DoodlePlatform.Purchase(idx);
    }

    public void OnPurchaseCashSuccess(int id)
    {
        int realid = id - 6; // cash purchase ids follow the gold ones
        // For example, id 8 gives realid 2: the log uses dollarNum[8], 9.99, and 30000 cash is
        // added. Ids outside 6 to 11, such as 12, are ignored.
        if (realid >= 0 && realid < cashNum.Length)
        {
            BFModel.FlurryFirstDollarConsume("cash", dollarNum[id]);
            Singleton<FlurryLogger>.Instance.Dollar_Consumed("cash", dollarNum[id]);

            // any pack above the cheapest one removes all ads.
            if( realid > 0 )
                BFModel.IsAdFree = true;
            
            SingletonScript<BFController>.Instance.ChangeCash(cashNum[realid]);
            if ( SingletonMonoBehaviour<SoundManager>.Instance != null)
                SingletonMonoBehaviour<SoundManager>.Instance.Play(SoundURI.fx_get_buck);
        }
    }

    public void OnPurchaseGoldSuccess(int id)
    {
        // Unlike the cash path, the gold path logs the dollar event only when purchasing is on.
        // Ids outside 0 to 5 are ignored.
        if (id >= 0 && id < goldNum.Length)
        {
            // any pack above the cheapest one removes all ads.
            if( id > 0 )
                BFModel.IsAdFree = true;

            // when purchased, send Flurry log
            if (DoodlePlatform.IsPurchaseOn())
            {
                BFModel.FlurryFirstDollarConsume("gold", dollarNum[id]);
                Singleton<FlurryLogger>.Instance.Dollar_Consumed("gold", dollarNum[id]);
            }
            SingletonScript<BFController>.Instance.ChangeGold(goldNum[id]);

            // play sound fx.
            if (SingletonMonoBehaviour<SoundManager>.Instance != null)
                SingletonMonoBehaviour<SoundManager>.Instance.Play(SoundURI.fx_get_gold);
        }
    }

    private void PressCashOn()
    {
        gameObject.SetActiveRecursively(true);
        // Activating everything and then hiding the gems subtree leaves only the cash packs
        // visible.
        gems.gameObject.SetActiveRecursively(false);
    }

    private void PressGoldOn()
    {
        gameObject.SetActiveRecursively(false);
        // After the whole tree is hidden, only the root is reactivated, non-recursively. The cash
        // children stay off while the gems subtree is turned on.
        gameObject.active = true;
        gems.gameObject.SetActiveRecursively(true);
    }

    public override void Reset(jalriNor.UI.IUIState state, params object[] messages)
    {
        // No message, or a first message equal to cash, opens the cash view; any other message
        // opens the gold view.
        if (messages.Length == 0 || messages[0].Equals("cash"))
        {
            PressCashOn();
        }
        else
        {
            PressGoldOn();
        }

        // Shows the shared top bar with the balances alongside the shop.
        WinTopBar.Instance.Show();
    }
}
