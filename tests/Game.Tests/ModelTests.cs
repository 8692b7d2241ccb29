using UnityEngine;
using Xunit;

/// <summary>
/// The player model under the menus (issue 3's model tests): recovery over time, spending through
/// BFController, and the config tables as the game loads them.
/// </summary>
public class ModelTests
{
    // Started as the host does, on the title screen.
    static BFModel StartGame()
    {
        GameTest.Start();
        GameTest.Do("wait 8");
        return BFController.Instance.model;
    }

    [Fact]
    public void RecoveryRefusesBelowZeroComesBackOverTimeAndStopsAtFull()
    {
        RecoveryData energy = StartGame().EnergyManager;
        Assert.Equal(30, energy.RemainNum);
        Assert.False(energy.ChangeRemainNum(-31));
        Assert.Equal(30, energy.RemainNum);
        Assert.True(energy.ChangeRemainNum(-30));
        Assert.Equal(0, energy.RemainNum);
        Assert.InRange(energy.RemainRecoveryTimeSec(), 355, 360);

        // The stamp as the game stores it, moved back: 6 minutes a unit.
        long stamp = long.Parse(PlayerPrefs.GetString("KEY_ENERGY_TIME_STAMP"));
        PlayerPrefs.SetString("KEY_ENERGY_TIME_STAMP", (stamp - 2 * 360 - 100).ToString());
        Assert.True(energy.Update());
        Assert.Equal(2, energy.RemainNum);
        Assert.InRange(energy.RemainRecoveryTimeSec(), 255, 260);
        Assert.False(energy.Update());

        PlayerPrefs.SetString("KEY_ENERGY_TIME_STAMP", (stamp - 100 * 360).ToString());
        Assert.True(energy.Update());
        Assert.Equal(30, energy.RemainNum);
        Assert.Equal(0, energy.RemainRecoveryTimeSec());

        // A reward may go past full; nothing more comes back then.
        Assert.True(energy.ChangeRemainNum(5));
        PlayerPrefs.SetString("KEY_ENERGY_TIME_STAMP", (stamp - 100 * 360).ToString());
        Assert.False(energy.Update());
        Assert.Equal(35, energy.RemainNum);
    }

    [Fact]
    public void ControllerSpendsRefusesAShortfallAndOpensTheMissingCurrencyOrEnergyScreen()
    {
        BFModel model = StartGame();
        BFController controller = BFController.Instance;
        Assert.True(controller.ChangeCash(-300, "test"));
        Assert.Equal(700, BFModel.Cash);

        Assert.False(controller.ChangeCash(-800, "test"));
        Assert.Equal(700, BFModel.Cash);
        GameTest.Do("wait 1");
        Assert.Equal("nocurrencypanel", MainUIManager.Instance.CurrentStateKey);
        Assert.True(EngineLoop.FindByPath("MainUI/nocurrencypanel/nocurrency_title_no_cash").activeInHierarchy);
        Assert.Equal("100", EngineLoop.FindByPath("MainUI/nocurrencypanel/nocurrency_num_currency").GetComponent<UILabel>().text);
        GameTest.Do("tap MainUI/nocurrencypanel/nocurrency_closepanel/nocurrency_closebutton", "wait 1");

        bool failed = false;
        Assert.False(controller.ChangeGold(-30, () => failed = true));
        Assert.True(failed);
        Assert.Equal(20, BFModel.Gold);
        GameTest.Do("wait 1");
        Assert.True(EngineLoop.FindByPath("MainUI/nocurrencypanel/nocurrency_title_no_gold").activeInHierarchy);
        Assert.Equal("10", EngineLoop.FindByPath("MainUI/nocurrencypanel/nocurrency_num_currency").GetComponent<UILabel>().text);
        GameTest.Do("tap MainUI/nocurrencypanel/nocurrency_closepanel/nocurrency_closebutton", "wait 1");
        Assert.True(controller.ChangeGold(-20));
        Assert.Equal(0, BFModel.Gold);

        Assert.True(controller.ChangeEnergy(-25));
        Assert.Equal(5, model.Energy);
        Assert.False(controller.ChangeEnergy(-6));
        Assert.Equal(5, model.Energy);
        GameTest.Do("wait 1");
        Assert.Equal("energypanel", MainUIManager.Instance.CurrentStateKey);
    }

    [Fact]
    public void ConfigTablesAnswerTheLookupsOfTheScreens()
    {
        StartGame();
        PMConfigReader config = PMConfigReader.Instance;
        Assert.Same(jalriNor.Unity.SingletonScript<PMConfigReader>.Instance, config);

        Assert.Equal("RefillEnergy", config.prop.Energy.StringID);
        Assert.Equal("RefillFreeTraining", config.prop.FreeTrain.StringID);
        Assert.Equal("Booster_HealthKit", config.prop.MedKit.StringID);
        Assert.Equal("Booster_Grenade", config.prop.Grenade.StringID);
        Assert.Equal("Booster_Grenade_HealthKit", config.prop.MedkitGrenade.StringID);
        Assert.Equal("Enegy_VIP", config.prop.DoubleEnergy.StringID);
        Assert.Equal("Training_VIP", config.prop.DoubleTrain.StringID);
        Assert.Equal("Weapon_VIP", config.prop.AllGun.StringID);

        Assert.Equal("Weapon_8", config.ltOffer.GetBean("LTO_1").Reward2);
        Assert.Same(config.ltOffer.GetBean("LTO_1"), config.ltOffer.GetLtoBean());
        Assert.Equal("Weapon_2,Weapon_3,Weapon_5,Weapon_6,Weapon_7,Weapon_8", config.spin.GetBean("Spin_8_1").ItemID);
        for (int star = 1; star <= 3; star++)
            Assert.Equal("0_Jackpot", config.spin.GetBean("Spin_1_" + star).Type);

        Assert.Equal("G28", config.weapon.GetBean("Weapon_4").Name);
        Assert.Equal("Weapon_5", config.weapon.GetWeapon(4).StringID);
        Assert.Equal(300, config.upgrade.GetBean("Weapon_4", UIWeaponState.GunComponentType.Damage, 2).NumCash);
        Assert.Equal(5, config.upgrade.MaxLevel("Weapon_4", UIWeaponState.GunComponentType.Damage));

        for (int id = 1000; id <= 1002; id++)
            Assert.Equal(id, config.level.GetLevel(id).LevelID);
        for (int day = 1; day <= 7; day++)
            Assert.Equal(day, config.dailyBonus.GetBean(day).Day);
        Assert.Equal("Booster_HealthKit", config.bossLevelReward.GetBean(3).Reward3Type);
        Assert.Null(config.bossLevelReward.GetBean(2));
        Assert.Equal("sale", config.tutorial.GetBean(3).Event);

        Assert.Equal(20, config.exGlobal.InviteFriendGold);
        Assert.Equal(30, config.exGlobal.NumFullEnergy);
        Assert.Equal(10, config.exGlobal.HPPerTraining);
        Assert.Equal(300, config.exGlobal.MaxHP);
    }
}
