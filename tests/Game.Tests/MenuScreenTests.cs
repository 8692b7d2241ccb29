/*
 * Plays the menu screens as a player would, using GameTest.Do host commands ("tap PATH", "wait N",
 * "key Escape", "type PATH TEXT"). Each test checks both the labels the screens show and the model
 * values behind them (BFModel, BFController.Instance.model and the Database types). Every test
 * starts a fresh launch in its own save folder, usually through ToMainPage, and then sets
 * currencies, levels, counters or saved PlayerPrefs keys directly to reach its case. Paid
 * purchases are credited only through UnityHandler.Instance.PurchaseSuccess, and the tests check
 * that tapping a buy button alone pays nothing. SeedFor fixes the wheel's random outcomes.
 */
using UnityEngine;
using Xunit;
using static GameTest;

/// <summary>
/// The menu screens of issue 4, jobs 4-14, played through the host's commands from the title screen.
/// </summary>
public class MenuScreenTests
{
    /// <summary>
    /// Hierarchy path prefixes of the menu panels; each ends in "/" so a child path can be appended
    /// directly.
    /// </summary>
    const string Main = "MainUI/mainpanel/";
    const string TopBar = "MainUI/wintopbar/levelmode_topbar/";
    const string Weapons = "MainUI/weaponpanel/";
    const string Upgrade = "MainUI/upgradepanel/";
    const string Store = "MainUI/storepanel/";
    const string Booster = "MainUI/buyboosterpanel/";
    const string Gift = "MainUI/dailygiftpanel/";

    // The title screen's Start: the main page is up.
    static void ToMainPage()
    {
        // ToTitle has already closed the daily gift, so the title's Start is free to tap.
        GameTest.ToTitle();
        GameTest.Do("tap " + Title, "wait 1");
        // Checks that the main page's battle button is showing before the test goes on.
        Assert.True(Active(Main + "main_battlepanel/main_battlebutton"));
    }

    /// <summary>
    /// The last toast text the phone's current activity recorded. Tests set it to null before a tap
    /// so that an earlier message cannot satisfy the check.
    /// </summary>
    static string Toast
    {
        get { return Phone.UnityPlayer.currentActivity.lastToast; }
        set { Phone.UnityPlayer.currentActivity.lastToast = value; }
    }

    [Fact]
    public void WeaponsUnlockWithGoldEquipAndOpenTheUpgrade()
    {
        ToMainPage();
        // Level 2 brings the AK-47 within reach, and 100 gold covers its 60 gold price.
        BFModel.UnlockLevelNum = 2;
        BFModel.Gold = 100;
        GameTest.Do("tap " + Main + "main_upgradepanel/main_upgradebutton", "wait 1");
        // From the main page the new weapon comes first: AK-47, reached at level 2, 60 gold.
        Assert.Equal("AK-47", Text(Weapons + "weapon_detail/weapon_gun_name"));
        Assert.True(Active(Weapons + "weapon_item/weapon_item_3/weapon_item_new"));
        Assert.True(Active(Weapons + "weapon_item/weapon_item_3/weapon_item_lock"));
        // Item 2 is the G28, which starts out equipped.
        GameTest.Do("tap " + Weapons + "weapon_item/weapon_item_2/weapon_item_back", "wait 0.5");
        Assert.Equal("G28", Text(Weapons + "weapon_detail/weapon_gun_name"));
        Assert.True(Active(Weapons + "weapon_detail/weapon_equiped"));
        GameTest.Do("tap " + Weapons + "weapon_item/weapon_item_3/weapon_item_back", "wait 0.5");
        // The detail panel and then the unlock screen both show the same 60 gold price.
        Assert.Equal("60", Text(Weapons + "weapon_detail/weapon_unlock/weapon_gems_num"));
        GameTest.Do("tap " + Weapons + "weapon_detail/weapon_unlock/weapon_unlock_button", "wait 1");
        Assert.Equal("60", Text("MainUI/unlockweaponpanel/unlockweapon_buy/unlockweapon_bucks_num"));
        GameTest.Do("tap MainUI/unlockweaponpanel/unlockweapon_buy/unlockweapon_buy", "wait 1");

        // 100 gold minus the 60 gold price leaves 40, and the top bar shows the same figure.
        Assert.Equal(40, BFModel.Gold);
        Assert.Equal("40", Text(TopBar + "gems_gemsbar/gems_num"));
        Assert.False(Active("MainUI/unlockweaponpanel"));
        // Once bought, the AK-47 is equipped and its lock mark is gone.
        Assert.True(Active(Weapons + "weapon_item/weapon_item_3/weapon_item_equiped"));
        Assert.False(Active(Weapons + "weapon_item/weapon_item_3/weapon_item_lock"));

        // The M4A1 needs level 3: locked, with its level shown and no unlock button.
        GameTest.Do("tap " + Weapons + "weapon_item/weapon_item_4/weapon_item_back", "wait 0.5");
        Assert.True(Active(Weapons + "weapon_detail/weapon_lock"));
        Assert.Equal("UNLOCK AT LV.3", Text(Weapons + "weapon_detail/weapon_lock/weapon_lock_level"));
        Assert.False(Active(Weapons + "weapon_detail/weapon_unlock"));

        // The owned G28 goes to its upgrade screen.
        GameTest.Do("tap " + Weapons + "weapon_item/weapon_item_2/weapon_item_back", "wait 0.5",
            "tap " + Weapons + "weapon_detail/weapon_upgrade/weapon_upgrade_button", "wait 1");
        // The upgrade screen names the gun that was selected in the weapon panel.
        Assert.Equal("G28", Text(Upgrade + "upgrade_gun_name"));
    }

    [Fact]
    public void UnlockingWithTooLittleGoldOpensTheNoCurrencyScreen()
    {
        ToMainPage();
        BFModel.UnlockLevelNum = 2;
        // 10 gold against the AK-47's 60 gold price.
        BFModel.Gold = 10;
        GameTest.Do("tap " + Main + "main_upgradepanel/main_upgradebutton", "wait 1",
            "tap " + Weapons + "weapon_item/weapon_item_3/weapon_item_back", "wait 0.5",
            "tap " + Weapons + "weapon_detail/weapon_unlock/weapon_unlock_button", "wait 1",
            "tap MainUI/unlockweaponpanel/unlockweapon_buy/unlockweapon_buy", "wait 1");

        Assert.True(Active("MainUI/nocurrencypanel/nocurrency_title_no_gold"));
        // The no-currency screen shows the shortfall, 60 - 10 = 50, and nothing is spent or
        // bought; Weapon_2 is the AK-47's id.
        Assert.Equal("50", Text("MainUI/nocurrencypanel/nocurrency_num_currency"));
        Assert.Equal(10, BFModel.Gold);
        Assert.False(BFController.Instance.model.Weapon.IsBought("Weapon_2"));
    }

    [Fact]
    public void UpgradeRaisesEachComponentWithCashOrGoldUpToMax()
    {
        ToMainPage();
        // Enough of both currencies for every purchase in this test. The upgrade opens on the
        // weapon the panel starts with, which the final model check names as Weapon_4.
        BFModel.Cash = 5000;
        BFModel.Gold = 100;
        GameTest.Do("tap " + Main + "main_upgradepanel/main_upgradebutton", "wait 1",
            "tap " + Weapons + "weapon_detail/weapon_upgrade/weapon_upgrade_button", "wait 1",
            "tap " + Upgrade + "upgrade_damge/upgrade_damage_back/upgrade_item_back", "wait 0.5");

        // Damage Lv.1 (60) previews Lv.2 (75) for 300 cash or 6 gold.
        Assert.Equal("Lv.1", Text(Upgrade + "upgrade_damge/upgrade_lv_damage"));
        Assert.Equal("75", Text(Upgrade + "upgrade_attr_panel/upgrade_damage/upgrade_damage_info"));
        Assert.Equal("15", Text(Upgrade + "upgrade_attr_panel/upgrade_damage/upgrade_up1"));
        // Cash and gold prices are both shown for the same next level.
        Assert.Equal("300", Text(Upgrade + "upgrade_bucks_buy/upgrade_bucks_num"));
        Assert.Equal("6", Text(Upgrade + "upgrade_gems_buy/upgrade_bucks_num"));
        string before = Text(Upgrade + "upgrade_attr_panel/upgrade_power/upgrade_powernum1");
        string next = Text(Upgrade + "upgrade_attr_panel/upgrade_power/upgrade_powernum2");

        // One cash upgrade: 5000 - 300 = 4700.
        GameTest.Do("tap " + Upgrade + "upgrade_bucks_buy/upgrade_buy_back", "wait 0.5");
        Assert.Equal(4700, BFModel.Cash);
        // The upgrade effect plays on the shown gun.
        Assert.Equal(GameTest.Find("WeaponContainer").transform.position, GameTest.Find("WeaponContainer/gun_update(Clone)").transform.position);
        Assert.Equal("Lv.2", Text(Upgrade + "upgrade_damge/upgrade_lv_damage"));
        // The "now" power figure takes the value the "next" column showed before the purchase.
        Assert.Contains(next, Text(Upgrade + "upgrade_attr_panel/upgrade_power/upgrade_powernum1"));
        Assert.NotEqual(before, Text(Upgrade + "upgrade_attr_panel/upgrade_power/upgrade_powernum1"));

        // The gold price for the next level is 12, twice the 6 shown before, so 100 - 12 = 88
        // remain.
        GameTest.Do("tap " + Upgrade + "upgrade_gems_buy/upgrade_buy_back", "wait 0.5");
        Assert.Equal(100 - 12, BFModel.Gold);
        Assert.Equal("Lv.3", Text(Upgrade + "upgrade_damge/upgrade_lv_damage"));
        // Two more cash upgrades take damage from Lv.3 to Lv.5, which the label shows as MAX.
        GameTest.Do("tap " + Upgrade + "upgrade_bucks_buy/upgrade_buy_back", "wait 0.5",
            "tap " + Upgrade + "upgrade_bucks_buy/upgrade_buy_back", "wait 0.5");
        Assert.Equal("MAX", Text(Upgrade + "upgrade_damge/upgrade_lv_damage"));
        // At MAX both buy buttons are hidden, so no further upgrade can be tapped.
        Assert.False(Active(Upgrade + "upgrade_bucks_buy"));
        Assert.False(Active(Upgrade + "upgrade_gems_buy"));
        Assert.Equal(5, BFController.Instance.model.Weapon.CurrentLevel("Weapon_4", UIWeaponState.GunComponentType.Damage));

        // The other three components each go up one level from their own row.
        string[] rows = { "upgrade_firerate", "upgrade_reload", "upgrade_clipsize" };
        UIWeaponState.GunComponentType[] types = { UIWeaponState.GunComponentType.FireRate, UIWeaponState.GunComponentType.Reload, UIWeaponState.GunComponentType.ClipSize };
        // Fire rate, reload and clip size each start at Lv.1 and rise to Lv.2 after one cash
        // purchase from their own row.
        for (int i = 0; i < rows.Length; i++)
        {
            GameTest.Do("tap " + Upgrade + rows[i] + "/upgrade_damage_back/upgrade_item_back", "wait 0.5",
                "tap " + Upgrade + "upgrade_bucks_buy/upgrade_buy_back", "wait 0.5");
            Assert.Equal("Lv.2", Text(Upgrade + rows[i] + "/upgrade_lv_damage"));
            Assert.Equal(2, BFController.Instance.model.Weapon.CurrentLevel("Weapon_4", types[i]));
        }
    }

    [Fact]
    public void UpgradeWithTooLittleCashOpensTheNoCurrencyScreen()
    {
        ToMainPage();
        // 100 cash against the 300 cash price of the first damage upgrade.
        BFModel.Cash = 100;
        GameTest.Do("tap " + Main + "main_upgradepanel/main_upgradebutton", "wait 1",
            "tap " + Weapons + "weapon_detail/weapon_upgrade/weapon_upgrade_button", "wait 1",
            "tap " + Upgrade + "upgrade_damge/upgrade_damage_back/upgrade_item_back", "wait 0.5",
            "tap " + Upgrade + "upgrade_bucks_buy/upgrade_buy_back", "wait 1");
        Assert.True(Active("MainUI/nocurrencypanel/nocurrency_title_no_cash"));
        // The shortfall is 300 - 100 = 200, and damage stays at level 1.
        Assert.Equal("200", Text("MainUI/nocurrencypanel/nocurrency_num_currency"));
        Assert.Equal(1, BFController.Instance.model.Weapon.CurrentLevel("Weapon_4", UIWeaponState.GunComponentType.Damage));
    }

    [Fact]
    public void StoreTrainsHpWithCashThenGoldAndShowsOwnedItems()
    {
        ToMainPage();
        BFModel.Cash = 3000;
        BFModel.Gold = 100;
        GameTest.Do("tap " + Main + "main_skinpanel/main_skinbutton", "wait 1");
        // Base max HP is 100; the first training costs 500 cash (the bucks icon), the store shows
        // 3 free trainings, and the grenade stock is x3.
        Assert.Equal("100", Text(Store + "store_max_hp/store_body/store_maxhp_num"));
        Assert.Equal("500", Text(Store + "store_max_hp/store_bucksgems_buy/store_num"));
        Assert.Equal("bucks_icon", GameTest.Find(Store + "store_max_hp/store_bucksgems_buy/store_gems_icon").GetComponent<UISprite>().spriteName);
        Assert.Equal("3", Text(Store + "store_max_hp/store_free_training_button/store_reddot/lb_num"));
        Assert.Equal("x3", Text(Store + "store_itemtop/store_grenade_num"));

        // In cash while the price (500 per training done) stays within 2500.
        string buy = "tap " + Store + "store_max_hp/store_bucksgems_buy/store_yellow";
        // Two trainings cost 500 and then 1000, so 3000 - 1500 leaves 1500; each adds 10 HP,
        // making 120, and the next price shows 1500.
        GameTest.Do(buy, "wait 0.5", buy, "wait 0.5");
        Assert.Equal(1500, BFModel.Cash);
        Assert.Equal("120", Text(Store + "store_max_hp/store_body/store_maxhp_num"));
        Assert.Equal("1500", Text(Store + "store_max_hp/store_bucksgems_buy/store_num"));

        // Past the cash cap (2500) the price is in gold.
        BFController.Instance.model.NumHPUpgradeWithGold = 6;
        // Escape and reopening the store make it read the model again after the counter is set
        // directly.
        GameTest.Do("key Escape", "wait 1", "tap " + Main + "main_skinpanel/main_skinbutton", "wait 1");
        Assert.Equal("gems_icon", GameTest.Find(Store + "store_max_hp/store_bucksgems_buy/store_gems_icon").GetComponent<UISprite>().spriteName);
        Assert.Equal("5", Text(Store + "store_max_hp/store_bucksgems_buy/store_num"));
        GameTest.Do(buy, "wait 0.5");
        // One gold training costs the shown 5 gold (100 - 5 = 95), leaves cash alone and adds 10
        // HP, making 130.
        Assert.Equal(95, BFModel.Gold);
        Assert.Equal(1500, BFModel.Cash);
        Assert.Equal("130", Text(Store + "store_max_hp/store_body/store_maxhp_num"));

        // Owned counts: the grenade booster bought through the buy-booster screen.
        GameTest.Do("tap " + Store + "store_item/store_item_2/store_bucksgems_buy_s/store_currency_back", "wait 1");
        // Item 2 opens the buy-booster screen for grenades: three of them for 500 cash.
        Assert.Equal("GRENADE", Text(Booster + "buybooster_title_booster"));
        Assert.Equal("x3", Text(Booster + "buybooster_booster_amount"));
        Assert.Equal("500", Text(Booster + "buybooster_bucks_buy/buybooster_bucks_num"));
        GameTest.Do("tap " + Booster + "buybooster_bucks_buy/buybooster_buy_back", "wait 1");
        // 1500 - 500 = 1000 cash, and the grenade stock goes from x3 to x6.
        Assert.Equal(1000, BFModel.Cash);
        Assert.Equal("x6", Text(Store + "store_itemtop/store_grenade_num"));
    }

    [Fact]
    public void CurrencyShopPurchaseIsUnpaidUntilTheStoreCallsBackOnce()
    {
        ToMainPage();
        GameTest.Do("tap " + Main + "main_skinpanel/main_skinbutton", "wait 1",
            "tap " + Store + "store_item/store_item_6/store_bucksgems_buy_s/store_currency_back", "wait 1");
        Assert.Equal("ALL WEAPONS", Text(Booster + "buybooster_title_booster"));
        // Item 6 of the store is the all-weapons offer, shown as on sale.
        Assert.True(Active(Booster + "on_sale_icon"));
        GameTest.Do("tap " + Booster + "buybooster_bucks_buy/buybooster_buy_back", "wait 1");

        // 500 gold asked, 20 owned: the no-currency screen, and its Buy to the gold packs.
        Assert.True(Active("MainUI/nocurrencypanel/nocurrency_title_no_gold"));
        // A new player holds 20 gold, so the 500 gold price leaves a shortfall of 480.
        Assert.Equal("480", Text("MainUI/nocurrencypanel/nocurrency_num_currency"));
        GameTest.Do("tap MainUI/nocurrencypanel/nocurrency_buy/nocurrency_buy_d0", "wait 1");
        // The no-currency screen's Buy opens the currency packs on their gold view, with the cash
        // packs hidden.
        Assert.True(Active("MainUI/currencyspanel/gemspanel/gems_1/gems_currency_back"));
        Assert.False(Active("MainUI/currencyspanel/bucks_1/bucks_currency_back"));

        // The store stand-in answers unpaid: nothing is credited.
        GameTest.Do("tap MainUI/currencyspanel/gemspanel/gems_1/gems_currency_back", "wait 2");
        // Tapping the pack only starts a purchase, so gold stays at the starting 20 and no ad-free
        // flag is set.
        Assert.Equal(20, BFModel.Gold);
        Assert.False(BFModel.IsAdFree);

        // The store's success callback for pack 0 (50 gold) credits it once.
        UnityHandler.Instance.PurchaseSuccess("0");
        GameTest.Do("wait 2");
        // 20 + 50 = 70 gold, the starting 1000 cash is untouched and the top bar follows.
        Assert.Equal(70, BFModel.Gold);
        Assert.Equal(1000, BFModel.Cash);
        Assert.Equal("70", Text(TopBar + "gems_gemsbar/gems_num"));

        // The cash view; its second pack (13000) also makes the game ad-free.
        GameTest.Do("tap MainUI/currencyspanel/gemspanel/gems_gemspanel/gems_cashgold", "wait 1",
            "tap MainUI/currencyspanel/bucks_2/bucks_currency_back", "wait 1");
        // The tap on the cash pack again credits nothing until the callback arrives.
        Assert.Equal(1000, BFModel.Cash);
        UnityHandler.Instance.PurchaseSuccess("7");
        GameTest.Do("wait 2");
        // 1000 + 13000 = 14000 cash, gold stays at 70, and the game becomes ad-free.
        Assert.Equal(14000, BFModel.Cash);
        Assert.Equal(70, BFModel.Gold);
        Assert.True(BFModel.IsAdFree);
    }

    [Fact]
    public void EnergyCountsDownRefillsWithGoldAndDoublesWhileVideoIsNotReady()
    {
        ToMainPage();
        // Full energy of 30 minus 20 leaves 10; the spend also writes the time stamp that the next
        // line reads.
        BFController.Instance.ChangeEnergy(-20);
        // Spent 70 s ago (the clock is the machine's).
        long stamp = long.Parse(PlayerPrefs.GetString("KEY_ENERGY_TIME_STAMP"));
        // Moving the saved stamp back 70 s is less than one refill unit (six minutes, from the
        // next test), so energy stays at 10/30.
        PlayerPrefs.SetString("KEY_ENERGY_TIME_STAMP", (stamp - 70).ToString());
        BFModel.Gold = 300;
        GameTest.Do("wait 1");
        Assert.Equal("10/30", Text(TopBar + "gems_stbar/gems_st_num"));

        GameTest.Do("tap " + TopBar + "gems_stbar/gems_bucks_back", "wait 1");
        const string Energy = "MainUI/energypanel/";
        // The "[ff9292]...[-]" markup colours the current energy when it is below the maximum; a
        // refill costs 10 gold.
        Assert.Equal("[ff9292]10[-]/30", Text(Energy + "energy_energy/energy_left/energy_num_st"));
        Assert.StartsWith("04 M 5", Text(Energy + "energy_energy/energy_time/energy_st_time"));
        Assert.Equal("10", Text(Energy + "energy_buy/energy_bucks_num"));

        // No video ad is ready: the button is greyed and only tells so.
        Assert.Equal(Color.gray, GameTest.Find(Energy + "gp_video_ad").GetComponent<UIButton>().defaultColor);
        Toast = null;
        GameTest.Do("tap " + Energy + "gp_video_ad", "wait 1");
        Assert.Equal("No video clips available! Please try it later.", Toast);
        Assert.True(Active(Energy + "energy_buy/energy_buy"));

        // Double energy (200 gold) closes the screen; its offer is gone on the next visit.
        GameTest.Do("tap " + Energy + "buy_double_energy/energy_buy", "wait 1");
        // The double-energy offer costs 200 gold, 300 - 200 = 100, and sets the model's
        // double-energy flag.
        Assert.Equal(100, BFModel.Gold);
        Assert.True(BFController.Instance.model.Props.IsDoubleEnergy);
        GameTest.Do("tap " + TopBar + "gems_stbar/gems_bucks_back", "wait 1");
        // On the next visit the double-energy offer is gone.
        Assert.False(Active(Energy + "buy_double_energy"));

        // Refill: 10 gold, energy full (double now: 60), the screen closes.
        Assert.Equal("[ff9292]10[-]/60", Text(Energy + "energy_energy/energy_left/energy_num_st"));
        GameTest.Do("tap " + Energy + "energy_buy/energy_buy", "wait 1");
        Assert.Equal(90, BFModel.Gold);
        Assert.Equal(60, BFController.Instance.model.Energy);
        Assert.False(Active("MainUI/energypanel"));
        Assert.Equal("60/60", Text(TopBar + "gems_stbar/gems_st_num"));
    }

    [Fact]
    public void EnergyComesBackOverTimeUpToFull()
    {
        ToMainPage();
        // Energy drops from 30 to 10 before the clock is moved back.
        BFController.Instance.ChangeEnergy(-20);
        // 13 minutes ago: two units of 6 minutes have come back.
        long stamp = long.Parse(PlayerPrefs.GetString("KEY_ENERGY_TIME_STAMP"));
        PlayerPrefs.SetString("KEY_ENERGY_TIME_STAMP", (stamp - 13 * 60).ToString());
        GameTest.Do("wait 1.5");
        // 13 minutes make two whole six-minute units and a minute left over, so energy is 10 + 2 =
        // 12.
        Assert.Equal(12, BFController.Instance.model.Energy);
        Assert.Equal("12/30", Text(TopBar + "gems_stbar/gems_st_num"));

        // A day later it is full, and no more.
        PlayerPrefs.SetString("KEY_ENERGY_TIME_STAMP", (stamp - 24 * 3600).ToString());
        GameTest.Do("wait 1.5");
        // A day is worth 240 units, but energy stops at the maximum of 30.
        Assert.Equal(30, BFController.Instance.model.Energy);
        Assert.Equal("30/30", Text(TopBar + "gems_stbar/gems_st_num"));

        // A reward may go past full; nothing more comes back then.
        BFController.Instance.ChangeEnergy(5);
        PlayerPrefs.SetString("KEY_ENERGY_TIME_STAMP", (stamp - 24 * 3600).ToString());
        GameTest.Do("wait 1.5");
        Assert.Equal(35, BFController.Instance.model.Energy);
    }

    [Fact]
    public void SpinWheelFreeThenGoldPaysTheForcedRewardsOnce()
    {
        ToMainPage();
        // 100 gold covers the paid spin later; the wheel starts with one free spin, a 2000 jackpot
        // and no stars.
        BFModel.Gold = 100;
        const string Spin = "MainUI/spinpanel/spin_jackpot/";
        const string Reward = "MainUI/spinrewardpanel/";
        GameTest.Do("tap " + Main + "main_rewardpanel/main_rewardbutton", "wait 1");
        Assert.Equal("1", Text(Spin + "free_spin_button/spin_new/lb_num"));
        Assert.Equal("2000", Text(Spin + "spin_jackpot/spin_bucks_num_jackpot"));
        Assert.True(Active(Spin + "spin_jackpot/spin_star1/spin_star_empty"));

        // The first spin of a life lands on slot 4 (Spin_3, gold), paid once on Claim.
        GameTest.Do("tap " + Spin + "free_spin_button/free_spin_back", "wait 2");
        // Two seconds in, the wheel is still turning and the reward's Claim button is not up yet.
        Assert.False(Active(Reward + "spinreward_claim/spinreward_buy_back"));
        GameTest.Do("wait 4");
        Assert.True(Active(Reward + "spinreward_reward_gold"));
        // The amount label reads "x" plus a number; Substring(1) drops the "x".
        int gold = int.Parse(Text(Reward + "spinreward_booster_amount").Substring(1));
        Assert.InRange(gold, 2, 5);
        GameTest.Do("tap " + Reward + "spinreward_claim/spinreward_buy_back", "wait 1");
        // Claim pays the gold once and closes the reward screen.
        Assert.Equal(100 + gold, BFModel.Gold);
        Assert.False(Active("MainUI/spinrewardpanel"));

        // No free spin left: the countdown to the next and the gold price.
        Assert.StartsWith("FREE SPIN: 23 H 59 M", Text(Spin + "spin_jackpot_back_s/free_spin_time"));
        Assert.Equal("10", Text(Spin + "spin_bucksgems_buy/spin_bucks_num"));

        // The second lands on slot 6 (Spin_2, cash); the price rises to 20.
        GameTest.Do("tap " + Spin + "spin_bucksgems_buy/spin_buy_back", "wait 6");
        // The paid spin costs 10 gold, so 100 + gold - 10 = 90 + gold.
        Assert.Equal(90 + gold, BFModel.Gold);
        Assert.True(Active(Reward + "spinreward_reward_bucks"));
        int cash = int.Parse(Text(Reward + "spinreward_booster_amount").Substring(1));
        Assert.InRange(cash, 200, 499);
        GameTest.Do("tap " + Reward + "spinreward_closepanel/spinreward_closebutton", "wait 1");
        // Closing the reward with the close button still pays the cash: the starting 1000 plus the
        // amount won.
        Assert.Equal(1000 + cash, BFModel.Cash);
        // The gold price goes from 10 to 20 after the first paid spin.
        Assert.Equal("20", Text(Spin + "spin_bucksgems_buy/spin_bucks_num"));
    }

    [Fact]
    public void SpinPricesAreCappedAndJackpotStarsShow()
    {
        ToMainPage();
        // Nine gold spins already made, two stars and the free spin used up, so the panel shows
        // the gold price.
        BFController.Instance.model.SpinWithGoldNum = 9;
        BFController.Instance.model.SpinStarNum = 2;
        BFController.Instance.model.FreeSpinManager.ChangeRemainNum(-1);
        GameTest.Do("tap " + Main + "main_rewardpanel/main_rewardbutton", "wait 1");
        const string Spin = "MainUI/spinpanel/spin_jackpot/";
        // The price shows 50, and with the counter at 20 GetCostSpinWithGold still returns 50, so
        // the price stops there.
        Assert.Equal("50", Text(Spin + "spin_bucksgems_buy/spin_bucks_num"));
        Assert.True(Active(Spin + "spin_jackpot/spin_star2/spin_star_filled"));
        Assert.True(Active(Spin + "spin_jackpot/spin_star3/spin_star_empty"));
        // Two stars are filled, the third is empty, and the jackpot label reads 10000 where the
        // previous test, with no stars, saw 2000.
        Assert.Equal("10000", Text(Spin + "spin_jackpot/spin_bucks_num_jackpot"));
        BFController.Instance.model.SpinWithGoldNum = 20;
        Assert.Equal(50, BFController.Instance.model.GetCostSpinWithGold());
    }

    [Fact]
    public void DailyGiftClaimsTodayOnceAndTheStreakGrowsOnTheNextDay()
    {
        GameTest.ToTitle();
        // The title's daily gift button reopens the gift screen that ToTitle closed.
        GameTest.Do("tap MainUI/loadingstartpanel/loadingstart_start_panel/loadingstart_start_dailygift", "wait 1");
        Assert.True(Active(Gift + "dailygift_day1/dailygift_daily_item_active"));
        Assert.False(Active(Gift + "dailygift_day2/dailygift_daily_item_active"));
        Assert.Equal("500", Text(Gift + "dailygift_day1/dailygift_num_reward"));
        GameTest.Do("tap " + Gift + "dailygift_day1/dailygift_daily_item_active", "wait 1");
        // Day 1 pays 500 cash on top of the starting 1000 and then shows as collected.
        Assert.Equal(1500, BFModel.Cash);
        Assert.True(Active(Gift + "dailygift_day1/dailygift_collected"));
        Assert.False(Active(Gift + "dailygift_day1/dailygift_daily_item_active"));
        GameTest.Do("tap " + Gift + "dailygift_closepanel/dailygift_closebutton", "wait 1");
        // With today claimed, the title's gift button shows no red dot.
        Assert.False(Active("MainUI/loadingstartpanel/loadingstart_start_panel/loadingstart_start_dailygift/red_dot"));

        // Six days claimed in a row, the last login yesterday: today's start makes it day 7.
        PlayerPrefs.SetInt("KEY_CONSECUTIVE_LOGIN_DAY", 6);
        for (int day = 1; day <= 6; day++)
            PlayerPrefs.SetInt("KEY_DAILYBONUS" + day, 1);
        long now = System.DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        PlayerPrefs.SetString("KEY_LAST_LOGIN_TIME_STAMP", (now - 24 * 3600).ToString());
        // Save writes these keys before Restart, which relaunches the game on the same save folder
        // with fresh statics.
        PlayerPrefs.Save();
        GameTest.Restart();
        GameTest.Do("wait 8");
        // The gift screen may already have popped up by itself on this first title visit;
        // otherwise the title's button opens it.
        if (!Active(Gift + "dailygift_closepanel/dailygift_closebutton"))
            GameTest.Do("tap MainUI/loadingstartpanel/loadingstart_start_panel/loadingstart_start_dailygift", "wait 1");
        // Six days plus a login one day later make a streak of seven, and day 6 stays collected.
        Assert.Equal(7, BFController.Instance.model.DailyBonus.NumConsecutiveLoginDay);
        Assert.True(Active(Gift + "dailygift_day6/dailygift_collected"));
        Assert.Equal("30", Text(Gift + "dailygift_day7/dailygift_number2"));
        Assert.Equal("5000", Text(Gift + "dailygift_day7/dailygift_number"));

        // Day 7 pays both its rewards, once.
        GameTest.Do("tap " + Gift + "dailygift_day7/dailygift_daily_item_active2", "wait 1");
        // Day 7 pays both rewards: 20 + 30 gold and 1500 + 5000 cash, and its claim button is then
        // hidden.
        Assert.Equal(20 + 30, BFModel.Gold);
        Assert.Equal(1500 + 5000, BFModel.Cash);
        Assert.False(Active(Gift + "dailygift_day7/dailygift_daily_item_active2"));
    }

    [Fact]
    public void LoginStreakBreaksAfterAMissedDayAndHoldsOnTheSameDay()
    {
        GameTest.ToTitle();
        BFDailyBonus bonus = BFController.Instance.model.DailyBonus;
        long now = System.DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        bonus.NumConsecutiveLoginDay = 3;
        bonus.SetIsClaimed(1, true);
        // A last login at the same moment as the server time counts as the same day.
        bonus.LastLoginTimeUtcSec = now;
        // ServerTime receives the server's time as a string of Unix seconds; the streak of 3 and
        // the day-1 claim are kept.
        UnityHandler.Instance.ServerTime(now.ToString());
        Assert.Equal(3, bonus.NumConsecutiveLoginDay);
        Assert.True(bonus.IsClaimed(1));

        // Two days since the last login break the streak: it goes back to 1, the claims are
        // cleared and an unclaimed day is reported.
        bonus.LastLoginTimeUtcSec = now - 2 * 24 * 3600;
        UnityHandler.Instance.ServerTime(now.ToString());
        Assert.Equal(1, bonus.NumConsecutiveLoginDay);
        Assert.False(bonus.IsClaimed(1));
        Assert.True(bonus.HasUnClaimed());
    }

    [Fact]
    public void DailyEventShowsTodaysRewardAndGoEntersTheEventLevel()
    {
        ToMainPage();
        const string Event = "MainUI/dailyeventpanel/";
        Assert.True(Active(Main + "daily_event/dot_new"));
        GameTest.Do("tap " + Main + "daily_event", "wait 1");
        // Reward icons in the order of the event's reward type, so CurrentRewardType picks its
        // icon by index.
        string[] icons = { "spinreward_reward_gold", "spinreward_reward_bucks", "spinreward_reward_energy" };
        Assert.Equal("x" + Database.BFDailyEvent.CurrentRewardNum, Text(Event + "lb_reward_num"));
        Assert.True(Active(Event + icons[Database.BFDailyEvent.CurrentRewardType]));
        // While today's event is open, no time-left label is shown.
        Assert.False(Active(Event + "lb_time_left"));

        GameTest.Do("tap " + Event + "spinreward_go/spinreward_buy_back", "wait 3");
        // Go stores the scene parameter for "Loading" with the event level's id and then loads
        // that scene.
        var param = (Manager.MySceneParm)jalriNor.Unity.Scenes.SceneManager.Instance.GetSceneParam("Loading");
        Assert.Equal(11111111, param.levelId);
        Assert.Equal("Loading", Application.loadedLevelName);
    }

    [Fact]
    public void DailyEventDoneTodayShowsTheNextRewardAndTheTimeToMidnight()
    {
        ToMainPage();
        // Marks today's event as done before the main page draws it again.
        Database.BFDailyEvent.ClaimReward();
        // Opening the upgrade panel and backing out with Escape rebuilds the main page, so its new
        // mark is checked again.
        GameTest.Do("tap " + Main + "main_upgradepanel/main_upgradebutton", "wait 1", "key Escape", "wait 1");
        Assert.False(Active(Main + "daily_event/dot_new"));
        GameTest.Do("tap " + Main + "daily_event", "wait 1");
        const string Event = "MainUI/dailyeventpanel/";
        Assert.False(Active(Event + "spinreward_go"));
        Assert.True(Active(Event + "lb_next_event_coming"));
        Assert.Equal("x" + Database.BFDailyEvent.NextRewardNum, Text(Event + "lb_reward_num"));
        System.DateTime utc = System.DateTime.UtcNow;
        // Seconds left until UTC midnight: 86400 minus the seconds gone since.
        int left = 86400 - (int)utc.TimeOfDay.TotalSeconds;
        System.TimeSpan shown = System.TimeSpan.Parse(Text(Event + "lb_time_left"));
        // Thirty seconds either way allows for the time the test itself takes between the label
        // being set and this check.
        Assert.InRange(shown.TotalSeconds, left - 30, left + 30);
    }

    [Fact]
    public void Bonus199JoinsOnlyThroughTheStoreCallbackAndClaimsOncePerDay()
    {
        ToMainPage();
        const string Plan = "MainUI/bonus199panel/";
        Assert.True(Active(Main + "199bonus/dot_new"));
        GameTest.Do("tap " + Main + "199bonus", "wait 1");
        Assert.Equal("ONLY $1.99 JOIN NOW", Text(Plan + "lb_join"));
        Assert.Equal("0", Text(Plan + "sale_item/lb_available"));
        // Tapping Join only starts the purchase, so the label, the plan flag and the gold all stay
        // unchanged.
        GameTest.Do("tap " + Plan + "lb_join", "wait 2");
        Assert.Equal("ONLY $1.99 JOIN NOW", Text(Plan + "lb_join"));
        Assert.False(BFBonus199.HasBonus199);

        // The store's success callback for the plan (13): 30 days of 50 gold, today's available.
        UnityHandler.Instance.PurchaseSuccess("13");
        GameTest.Do("wait 1");
        Assert.Equal("CLAIM", Text(Plan + "lb_join"));
        Assert.Equal("50", Text(Plan + "sale_item/lb_available"));
        // The plan pays 50 gold a day over 30 days, 1500 in all, and today's 50 is available.
        Assert.Equal("1500", Text(Plan + "sale_item/lb_total_remain"));
        Assert.Equal(20, BFModel.Gold);
        GameTest.Do("tap " + Plan + "lb_join", "wait 1");
        // Claiming gives 20 + 50 = 70 gold and closes the panel.
        Assert.Equal(70, BFModel.Gold);
        Assert.False(Active("MainUI/bonus199panel"));

        // Today's is claimed: the entrance has no new mark, the screen waits for tomorrow.
        Assert.False(Active(Main + "199bonus/dot_new"));
        GameTest.Do("tap " + Main + "199bonus", "wait 1");
        Assert.Equal("WAIT FOR NEXT DELIVERRY", Text(Plan + "lb_join"));
        // 1500 - 50 = 1450 remain. The button component is disabled, and a further tap pays
        // nothing.
        Assert.Equal("1450", Text(Plan + "sale_item/lb_total_remain"));
        Assert.False(GameTest.Find(Plan + "lb_join").GetComponent<UIButton>().enabled);
        GameTest.Do("tap " + Plan + "lb_join", "wait 1");
        Assert.Equal(70, BFModel.Gold);
    }

    [Fact]
    public void Bonus199PopsUpByItselfOncePerDayPastLevelTwo()
    {
        GameTest.ToTitle();
        // Level 3 and the tutorial marked done meet the conditions for the $1.99 plan to pop up by
        // itself.
        BFModel.UnlockLevelNum = 3;
        BFController.Instance.model.TutorialStep = 4;
        GameTest.Do("tap " + Title, "wait 2");
        Assert.True(Active("MainUI/bonus199panel/lb_join"));
        // After the plan is closed, a trip to the upgrade panel and back must not show it again on
        // the same day.
        GameTest.Do("tap MainUI/bonus199panel/sale_closepanel/sale_closebutton_icon", "wait 1",
            "tap " + Main + "main_upgradepanel/main_upgradebutton", "wait 1", "key Escape", "wait 2");
        Assert.True(Active(Main + "main_battlepanel/main_battlebutton"));
        Assert.False(Active("MainUI/bonus199panel"));
    }

    [Fact]
    public void LimitedOfferCountsDownAndIsBoughtOnlyThroughTheStoreCallback()
    {
        GameTest.ToTitle();
        // The offer started an hour ago. The countdown then starts with "46 H 59 M" (48 h - 1 h -
        // about 1.5 s), which fits a 48-hour window.
        BFModel.LtoStartTimeTicks = System.DateTime.UtcNow.Ticks - System.TimeSpan.TicksPerHour;
        GameTest.Do("tap " + Title, "wait 1.5");
        Assert.StartsWith("46 H 59 M", Text(Main + "main_lto/main_lto_time"));
        GameTest.Do("tap " + Main + "main_lto/main_lto_saleitem", "wait 1.5");
        const string Sale = "MainUI/salepanel/";
        Assert.Equal("G28 ELITE", Text(Sale + "sale_item/sale_gun_name"));
        Assert.Equal("500", Text(Sale + "sale_item/sale_num_gems"));
        Assert.StartsWith("46 H 59 M", Text(Sale + "sale_time"));

        // Tapping the price only starts the purchase: gold stays at 20 and Weapon_8 is not owned.
        GameTest.Do("tap " + Sale + "sale_new_price", "wait 1");
        Assert.Equal(20, BFModel.Gold);
        Assert.False(BFController.Instance.model.Weapon.IsBought("Weapon_8"));

        // The store's success callback for the offer (12): gun, gold, no ads, offer over; then the
        // $1.99 plan follows once.
        UnityHandler.Instance.PurchaseSuccess("12");
        GameTest.Do("wait 1.5");
        // 20 + 500 = 520 gold, Weapon_8 is owned, ads are off, the offer is closed and the $1.99
        // plan opens.
        Assert.Equal(520, BFModel.Gold);
        Assert.True(BFController.Instance.model.Weapon.IsBought("Weapon_8"));
        Assert.True(BFModel.IsAdFree);
        Assert.False(BFController.Instance.model.IsLtoOpen());
        Assert.True(Active("MainUI/bonus199panel/lb_join"));
        GameTest.Do("tap MainUI/bonus199panel/sale_closepanel/sale_closebutton_icon", "wait 1");
        // With the offer over, its entry on the main page is hidden.
        Assert.False(Active(Main + "main_lto"));
    }

    // What the play scene's exit does after a won level (GameLoop.Exit): back to "Main" with the level.
    static void ReturnFromWonLevel(int levelId)
    {
        // The parameter is set before EnterScene so that the "Main" scene can read it as it loads;
        // the ten-second wait covers the load.
        var param = new Manager.MySceneParm("back");
        param.levelId = levelId;
        param.isFirstWin = true;
        jalriNor.Unity.Scenes.SceneManager.Instance.SetSceneParam("Main", param);
        jalriNor.Unity.SingletonScript<brinenor.scene.SceneSwitcher>.Instance.EnterScene("Main");
        GameTest.Do("wait 10");
    }

    [Fact]
    public void BossRewardAfterAFirstWinPaysOnce()
    {
        ToMainPage();
        // Level 4 unlocked, and the won level is 3.
        BFModel.UnlockLevelNum = 4;
        // With a weapon reached at the next level too, the boss reward opens alone.
        PMConfigReader.Instance.weapon.GetWeapon("Weapon_6").UnlockLevel = 5;
        ReturnFromWonLevel(3);
        const string Boss = "MainUI/bossrewardpanel/";
        Assert.True(Active("MainUI/levelmodepanel"));
        Assert.False(Active("MainUI/newweaponpanel"));
        // The boss reward opens on top of the level-mode panel with its thanks line, 1500 cash, 10
        // gold and 3 of the third reward.
        Assert.Equal("\"You saved my life, soldier!\"", Text(Boss + "lb_thanks"));
        Assert.Equal("x1500", Text(Boss + "lb_reward_num_0"));
        Assert.Equal("x10", Text(Boss + "lb_reward_num_1"));
        Assert.Equal("x3", Text(Boss + "lb_reward_num_2"));
        Assert.True(Active(Boss + "reward_3"));
        // The level-type icon is the sprite named after the level's mode.
        Assert.Equal("ProtectAndKillAllEnemy", GameTest.Find(Boss + "icon_leveltype/icon_leveltype").GetComponent<UISprite>().spriteName);

        // A second tap right after the claim, on the claim or on the close icon (which claims too), pays nothing more.
        GameTest.Do("tap " + Boss + "spinreward_claim/spinreward_buy_back", "tap " + Boss + "spinreward_claim/spinreward_buy_back",
            "tap " + Boss + "spinreward_closepanel/spinreward_closebutton_icon", "wait 1");
        // One payment only: 1000 + 1500 cash, 20 + 10 gold, and the medkits up by the 3 shown; the
        // panel then closes.
        Assert.Equal(2500, BFModel.Cash);
        Assert.Equal(30, BFModel.Gold);
        Assert.Equal(6, BFController.Instance.model.Props.NumMedKit);
        Assert.False(Active("MainUI/bossrewardpanel"));
    }

    [Fact]
    public void NewWeaponAfterAFirstWinLeadsToTheWeaponList()
    {
        ToMainPage();
        BFModel.UnlockLevelNum = 4;
        // Coming back from a first win at level 2 opens the new-weapon screen for the Desert
        // Eagle, whose id Weapon_5 is also its sprite name.
        ReturnFromWonLevel(2);
        const string NewWeapon = "MainUI/newweaponpanel/";
        Assert.Equal("Desert Eagle", Text(NewWeapon + "unlockweapon_gun_name"));
        Assert.Equal("Weapon_5", GameTest.Find(NewWeapon + "unlockweapon_gun_pic").GetComponent<UISprite>().spriteName);
        // The screen's button leads to the weapon list with that gun selected and its 120 gold
        // unlock price.
        GameTest.Do("tap " + NewWeapon + "unlockweapon_buy/unlockweapon_buy", "wait 1");
        Assert.Equal("DESERT EAGLE", Text(Weapons + "weapon_detail/weapon_gun_name"));
        Assert.Equal("120", Text(Weapons + "weapon_detail/weapon_unlock/weapon_gems_num"));
    }

    // A player's own invite code, as the invite screen shows it: the main page's invite button, then
    // the green code label.
    static string ShownInviteCode()
    {
        GameTest.Do("tap " + Main + "invite_friends", "wait 1");
        string shown = Text("MainUI/invitepanel/lb_your_code");
        Assert.StartsWith("[00ff00]", shown);
        // Drops the "[00ff00]" colour markup to leave the code itself.
        return shown.Substring("[00ff00]".Length);
    }

    [Fact]
    public void InviteRedeemsAFriendsCodeOnceAndRefusesOthers()
    {
        const string Invite = "MainUI/invitepanel/";
        // Two friends on their own phones (save folders) read their codes off their invite screens.
        ToMainPage();
        // Each ToMainPage is a fresh launch in a new save folder, so each of the three calls gives
        // a different player with its own code.
        string friend = ShownInviteCode();
        ToMainPage();
        string other = ShownInviteCode();

        ToMainPage();
        Assert.True(Active(Main + "invite_friends/red_dot"));
        string own = ShownInviteCode();
        // The player's own code has nine characters and matches what the invite data holds.
        Assert.Equal(9, own.Length);
        Assert.Equal(own, Database.BFInvite.InviteCode);
        Assert.NotEqual(friend, own);
        Assert.Equal("20", Text(Invite + "lb_gold_num"));

        GameTest.Do("type " + Invite + "input_code " + friend, "tap " + Invite + "spinreward_claim/spinreward_buy_back", "wait 1");
        // A valid friend's code pays 20 gold (20 + 20 = 40) and closes the invite panel.
        Assert.Equal(40, BFModel.Gold);
        Assert.False(Active("MainUI/invitepanel"));

        // The same code again, the player's own code, and a made-up one are refused with the toast.
        foreach (string code in new[] { friend, own, "ABCDEFGHJ" })
        {
            GameTest.Do("tap " + Main + "invite_friends", "wait 1");
            Toast = null;
            GameTest.Do("type " + Invite + "input_code " + code, "tap " + Invite + "spinreward_claim/spinreward_buy_back", "wait 1");
            Assert.Equal("Invalid CT NO.", Toast);
            Assert.Equal(40, BFModel.Gold);
            GameTest.Do("tap " + Invite + "spinreward_closepanel/spinreward_closebutton", "wait 1");
        }
        // After a redemption the invite button's red dot is gone.
        Assert.False(Active(Main + "invite_friends/red_dot"));

        // At the limit of 50 even a new valid code (another friend's) is refused.
        Database.BFInvite.RedeemedNum = 50;
        GameTest.Do("tap " + Main + "invite_friends", "wait 1");
        Toast = null;
        GameTest.Do("type " + Invite + "input_code " + other, "tap " + Invite + "spinreward_claim/spinreward_buy_back", "wait 1");
        Assert.Equal("You have reached the redeem limit of 50 codes. Thanks for your support!", Toast);
        Assert.Equal(40, BFModel.Gold);
    }

    [Fact]
    public void FreeTrainingCountsDownAndIsRefilledThroughTheTrainingScreen()
    {
        ToMainPage();
        BFModel.Gold = 50;
        // Uses up all three free trainings, which hides the free button and starts the countdown.
        BFController.Instance.model.FreeHPManager.ChangeRemainNum(-3);
        GameTest.Do("tap " + Main + "main_skinpanel/main_skinbutton", "wait 1.5");
        Assert.False(Active(Store + "store_max_hp/store_free_training_button"));
        Assert.Equal("FREE TRAINING:", Text(Store + "store_max_hp/store_txt_free_training_time/store_free_training"));
        // The countdown starts with "01H59M" after about 1.5 s, which fits a two-hour wait.
        Assert.StartsWith("01H59M", Text(Store + "store_max_hp/store_txt_free_training_time/store_free_trainingtime"));

        GameTest.Do("tap " + Store + "store_max_hp/store_txt_free_training_time/store_gray", "wait 1");
        const string Train = "MainUI/trainpanel/";
        // The training screen shows 0 of 3 in red and offers a refill for 10 gold.
        Assert.Equal("[ff9292]0[-]/3", Text(Train + "energy_energy/energy_left/energy_num_st"));
        Assert.StartsWith("01 H 59 M", Text(Train + "energy_energy/energy_time/energy_st_time"));
        Assert.Equal("10", Text(Train + "energy_buy/energy_bucks_num"));
        GameTest.Do("tap " + Train + "energy_buy/energy_buy", "wait 1.5");
        // The refill costs 10 gold (50 - 10 = 40), closes the screen and brings the free count
        // back to 3.
        Assert.Equal(40, BFModel.Gold);
        Assert.False(Active("MainUI/trainpanel"));
        Assert.Equal("3", Text(Store + "store_max_hp/store_free_training_button/store_reddot/lb_num"));

        // A free training spends one and starts a training level (1000-1002).
        GameTest.Do("tap " + Store + "store_max_hp/store_free_training_button/store_green", "wait 3");
        // A free training spends one of the three and sets a "Loading" parameter that marks a
        // training level.
        Assert.Equal(2, BFController.Instance.model.FreeTrainNum);
        var param = (Manager.MySceneParm)jalriNor.Unity.Scenes.SceneManager.Instance.GetSceneParam("Loading");
        Assert.True(param.IsTrainLevel());
    }

    // A seed whose first pick among the wheel's 105 weights falls in [from, to].
    static int SeedFor(int from, int to)
    {
        // Tries seeds from 1 upward until the first Range(0, 105) draw lands in [from, to].
        for (int seed = 1; ; seed++)
        {
            Random.seed = seed;
            int pick = Random.Range(0, 105);
            if (pick >= from && pick <= to)
                return seed;
        }
    }

    [Fact]
    public void SpinWeaponPrizeIsGivenAndTheNextPrizeShowsItsAmount()
    {
        ToMainPage();
        BFModel.Gold = 100;
        // The spin total is set directly and the free spin used up, so both spins here are paid
        // with gold.
        Database.BFOneShot.SpinTotNum = 5;
        BFController.Instance.model.FreeSpinManager.ChangeRemainNum(-1);
        const string Spin = "MainUI/spinpanel/spin_jackpot/";
        const string Reward = "MainUI/spinrewardpanel/";
        GameTest.Do("tap " + Main + "main_rewardpanel/main_rewardbutton", "wait 1");
        // Slot 6 of the wheel shows Weapon_2, the first weapon this player does not own.
        Assert.Equal("Weapon_2", GameTest.Find("MainUI/spinpanel/Panel/spin_reward/spin_reward_6/spin_reward_weapon").GetComponent<UISprite>().spriteName);

        // Slot 5 (weights 63-65 of 105): the first weapon not owned, the AK-47.
        Random.seed = SeedFor(63, 65);
        GameTest.Do("tap " + Spin + "spin_bucksgems_buy/spin_buy_back", "wait 6");
        Assert.Equal("Weapon_2", GameTest.Find(Reward + "spinreward_reward_gun_pic").GetComponent<UISprite>().spriteName);
        Assert.True(Active(Reward + "spinreward_reward_gun_pic"));
        GameTest.Do("tap " + Reward + "spinreward_claim/spinreward_buy_back", "wait 1");
        // Claiming the weapon prize makes the player own Weapon_2.
        Assert.True(BFController.Instance.model.Weapon.IsBought("Weapon_2"));

        // Slot 0 (weights 0-15): grenades, with their count shown and added.
        int grenades = BFController.Instance.model.Props.NumGrenade;
        Random.seed = SeedFor(0, 15);
        GameTest.Do("tap " + Spin + "spin_bucksgems_buy/spin_buy_back", "wait 6");
        Assert.True(Active(Reward + "spinreward_reward_grenade"));
        Assert.False(Active(Reward + "spinreward_reward_gun_pic"));
        Assert.True(Active(Reward + "spinreward_booster_amount"));
        // The amount label reads "x" plus a number; once claimed, that number is added to the
        // grenade stock.
        int count = int.Parse(Text(Reward + "spinreward_booster_amount").Substring(1));
        GameTest.Do("tap " + Reward + "spinreward_claim/spinreward_buy_back", "wait 1");
        Assert.Equal(grenades + count, BFController.Instance.model.Props.NumGrenade);
    }
}
