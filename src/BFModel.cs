/*
 * Keeps the player's saved state in Unity PlayerPrefs: cash, gold, HP and its training cost, level
 * stars and unlock progress, tutorial step, ad-free flag and limited-time offer timing. BFModel
 * also owns the sub-models and builds three RecoveryData timers (energy, free training, free spin)
 * whose intervals and caps come from PMConfigReader, so that config must be loaded before
 * construction. NewUser seeds the defaults on first run. The Update* methods advance the timers,
 * SynServerTime resyncs their timestamps, and flush writes pending PlayerPrefs to disk. BFTrain
 * keeps a running average of training scores and turns it into a difficulty coefficient.
 */
using UnityEngine;
using jalriNor.Cs;
using jalriNor.Unity;
using System;

public class BFModel
{

    /// <summary>
    /// The key is read with a default of 1, so a missing key counts as a new user; NewUser writes 0
    /// as its last step.
    /// </summary>
    public static string KEY_IS_NEW_USER = "KEY_IS_NEW_USER";

    public static string KEY_CASH = "CASH";
    public static string KEY_GOLD = "GOLD";

    public static string KEY_UNLOCK_LEVEL_NUM = "KEY_UNLOCK_LEVEL_NUM";
    /// <summary>
    /// Used as a prefix with the zero-based level index appended, e.g. "KEY_STAR_OF_LEVEL3"; -2 is
    /// the value for a level with no record.
    /// </summary>
    public static string KEY_STAR_OF_LEVEL = "KEY_STAR_OF_LEVEL";
    /// <summary>
    /// Also a per-level prefix; SetStarOfLevel writes 1 here when a level is given 3 stars.
    /// </summary>
    public static string KEY_IS_FIRST_3_STAR = "KEY_IS_FIRST_3_STAR";

    public static string KEY_HP = "KEY_HP";
    public static string KEY_HP_NUM_UPGRADE_WITH_GOLD = "KEY_HP_NUM_UPGRADE_WITH_GOLD";

    public static string KEY_SPIN_STAR = "KEY_SPIN_STAR";
    public static string KEY_GOLD_SPIN_NUM = "KEY_GOLD_SPIN_NUM";

    public static string KEY_AD_FREE = "KEY_AD_FREE";

    public static string KEY_TUTORIAL_STEP = "KEY_TUTORIAL_STEP";

    /// <summary>
    /// Taken once in the constructor; IsLtoOpen compares elapsed time against its DurationHour.
    /// </summary>
    LTOfferBean ltOfferBean;

    public PMConfigReader pmConfigReader;

    private readonly BFHudPosition bfHudPosition;

    private readonly BFWeapon weapon;

    private readonly BFProps props;

    private readonly BFDailyBonus dailyBonus;

    private readonly BFSetting setting;

    // 能量/精力
    private readonly RecoveryData energyManager;

    // 每小时免费训练力气体
    private readonly RecoveryData freeHPManager;

    // 每小时补充免费转次数
    private readonly RecoveryData freeSpinManager;

    private readonly BFTutorial tutorial;

    private readonly BFTrain train;

    private readonly BFBonus199 bonus199;

    private readonly Database.BFUnityAd unityAd;

    private readonly Database.BFInvite invite;

    private readonly Database.BFOneShot oneShot;

    private readonly Database.BFDailyEvent dailyEvent;

    /// <summary>
    /// Stored as a string because PlayerPrefs has no long type; a missing key parses as 0. NewUser
    /// stores -1 and BuyLto stores -2, and IsLtoOpen needs a positive value, so both mean closed.
    /// </summary>
    public static long LtoStartTimeTicks
    {
        get
        {
            return long.Parse(PlayerPrefs.GetString(KEY_LTO_START_TIME_TICKS, "0"));
        }
        set
        {
            PlayerPrefs.SetString(KEY_LTO_START_TIME_TICKS, value + "");
        }
    }

    public static string KEY_LTO_START_TIME_TICKS = "KEY_LTO_START_TIME_TICKS";

    public BFModel()
    {
        // Reads PMConfigReader.Instance before pmConfigReader is assigned, so the singleton must
        // already exist here.
        ltOfferBean = PMConfigReader.Instance.ltOffer.GetLtoBean();

        pmConfigReader = PMConfigReader.Instance;
        bfHudPosition = new BFHudPosition();
        weapon = new BFWeapon();
        props = new BFProps();
        dailyBonus = new BFDailyBonus();
        setting = new BFSetting();
        tutorial = new BFTutorial();
        train = new BFTrain();
        bonus199 = new BFBonus199();
        this.unityAd = new Database.BFUnityAd();
        invite = new Database.BFInvite();
        oneShot = new Database.BFOneShot();

        dailyEvent = new Database.BFDailyEvent();

        // Interval in seconds, truncated: a TimeMinPerEnergy of 2.5 gives 150, matching the
        // hour-based intervals below, which are multiplied by 3600.
        int refreshTime = (int)(pmConfigReader.exGlobal.TimeMinPerEnergy * 60d);
        // The FullNum delegate re-reads the config each time it is called, so a config change
        // moves the cap without rebuilding the timer.
        energyManager = new RecoveryData(
            "KEY_ENERGY",
            "KEY_ENERGY_TIME_STAMP",
            refreshTime, new RecoveryData.FullNum(() =>
            {
                return pmConfigReader.exGlobal.NumFullEnergy;
            }), true, false);

        refreshTime = pmConfigReader.exGlobal.FreeTrainingHour * 60 * 60;
        freeHPManager = new RecoveryData(
            "KEY_FREE_HP_NUM",
            "KEY_FREE_HP_TIME_STAMP",
            refreshTime, new RecoveryData.FullNum(() =>
            {
                var num = pmConfigReader.exGlobal.MaxFreeTraining;

                // The closure reads props when called, so the cap follows the double-train prop as
                // it changes: a MaxFreeTraining of 3 becomes 6.
                if (props.IsDoubleTrain)
                    num = num * 2;

                return num;
            }), false, true);

        refreshTime = pmConfigReader.exGlobal.FreeSpinHour * 60 * 60;
        freeSpinManager = new RecoveryData(
            "KEY_FREE_SPIN_NUM",
            "KEY_FREE_SPIN_TIME_STAMP",
            refreshTime, new RecoveryData.FullNum(() =>
            {
                return pmConfigReader.exGlobal.MaxFreeSpin;
            }), false, true);
    }

    public Database.BFUnityAd UnityAd
    {
        get { return unityAd; }
    }

    private bool IsNewUser
    {
        get
        {
            return PlayerPrefs.GetInt(KEY_IS_NEW_USER, 1) == 1;
        }
    }

    public Database.BFDailyEvent DailyEvent
    {
        get { return dailyEvent; }
    }

    public Database.BFInvite Invite
    {
        get { return invite; }
    }

    public BFBonus199 Bonus199
    {
        get { return bonus199; }
    }

    public int SpinWithGoldNum
    {
        get { return PlayerPrefs.GetInt(KEY_GOLD_SPIN_NUM, 0); }
        set { PlayerPrefs.SetInt(KEY_GOLD_SPIN_NUM, value); }
    }

    public int SpinStarNum
    {
        get { return PlayerPrefs.GetInt(KEY_SPIN_STAR, 0); }
        // Clamped to at most 3; values below zero are stored as given.
        set { PlayerPrefs.SetInt(KEY_SPIN_STAR, Mathf.Min(3, value)); }
    }

    public BFTrain Train
    {
        get { return train; }
    }

    public RecoveryData EnergyManager
    {
        get { return energyManager; }
    }

    public RecoveryData FreeHPManager
    {
        get { return freeHPManager; }
    }

    public RecoveryData FreeSpinManager
    {
        get { return freeSpinManager; }
    }

    public BFDailyBonus DailyBonus
    {
        get { return dailyBonus; }
    }

    public BFSetting Setting
    {
        get { return setting; }
    }

    public int TutorialStep
    {
        get { return PlayerPrefs.GetInt(KEY_TUTORIAL_STEP, 0); }
        set
        {
            // Completion is logged only when the step moves forward by exactly one. The bean is
            // looked up by the step being left, read before the new value is stored. Jumps or
            // resets to 0 log nothing.
            if (value == TutorialStep + 1)
            {
                var t = PMConfigReader.Instance.tutorial.GetBean(TutorialStep);
                if (t != null)
                    Singleton<FlurryLogger>.Instance.Tutorial_Complete(t.Step + "");
            }
            PlayerPrefs.SetInt(KEY_TUTORIAL_STEP, value);
        }
    }

    public static bool IsAdFree
    {
        get
        {
            // A missing key reads as 0, so ad-free is off by default.
            return PlayerPrefs.GetInt(KEY_AD_FREE) > 0;
        }
        set
        {
            PlayerPrefs.SetInt(KEY_AD_FREE, value ? 1 : 0);
            // The platform layer is told at once, so ads stop or resume as soon as the flag
            // changes.
            DoodlePlatform.SetAdFree(value);
        }
    }

    public int RemainFreeHPNum
    {
        get { return freeHPManager.RemainNum; }
    }

    public BFHudPosition BfHudPosition
    {
        get { return bfHudPosition; }
    }

    public BFWeapon Weapon
    {
        get { return weapon; }
    }

    public BFProps Props
    {
        get { return props; }
    }

    public static int UnlockLevelNum
    {
        // Reads 0 if never set; NewUser sets it to 1.
        get { return PlayerPrefs.GetInt(KEY_UNLOCK_LEVEL_NUM); }
        set { PlayerPrefs.SetInt(KEY_UNLOCK_LEVEL_NUM, value); }
    }

    public int HP
    {
        get { return PlayerPrefs.GetInt(KEY_HP); }
        set { PlayerPrefs.SetInt(KEY_HP, value); }
    }

    public int NumHPUpgradeWithGold
    {
        get { return PlayerPrefs.GetInt(KEY_HP_NUM_UPGRADE_WITH_GOLD); }
        set { PlayerPrefs.SetInt(KEY_HP_NUM_UPGRADE_WITH_GOLD, value); }
    }

    public static int Cash
    {
        get { return PlayerPrefs.GetInt(KEY_CASH); }
        set { PlayerPrefs.SetInt(KEY_CASH, value); }
    }

    public static int Gold
    {
        get { return PlayerPrefs.GetInt(KEY_GOLD); }
        set { PlayerPrefs.SetInt(KEY_GOLD, value); }
    }

    public int Energy
    {
        get { return energyManager.RemainNum; }
        set { energyManager.RemainNum = value; }
    }

    public int FreeTrainNum
    {
        get { return freeHPManager.RemainNum; }
    }

    public int MaxFreeTrainNum
    {
        get { return freeHPManager.MaxNum; }
    }

    /// <summary>
    /// Resyncs all three timers' timestamps and refreshes the daily event.
    /// </summary>
    public void SynServerTime()
    {
        energyManager.SynTimeStamp();
        freeHPManager.SynTimeStamp();
        freeSpinManager.SynTimeStamp();

        Database.BFDailyEvent.RefreshEvent();
    }

    /// <summary>
    /// Returns false and changes nothing unless the new-user flag is still set or the platform asks
    /// for a new user on every startup. The flag is cleared only after every sub-model has been
    /// reset.
    /// </summary>
    public bool NewUser()
    {
        if (!IsNewUser && !DoodlePlatform.isNewUserEveryStartup())
            return false;

        TutorialStep = 0;

        UnlockLevelNum = 1;
        LtoStartTimeTicks = -1;
        IsAdFree = false;

        Cash = (int)pmConfigReader.exGlobal.InitialCash;
        Gold = (int)PMConfigReader.Instance.exGlobal.InitialGold;

        HP = PMConfigReader.Instance.exGlobal.InitialHP;
        NumHPUpgradeWithGold = 1;


        SpinWithGoldNum = 0;
        SpinStarNum = 0;

        var levelListBean = PMConfigReader.Instance.level.ListBean;
        for (int i = 0; i < levelListBean.Count; i++)
        {
            // Walks the configured level count, marking each level as having no stars and no
            // 3-star record.
            PlayerPrefs.SetInt(KEY_STAR_OF_LEVEL + i, -2);
            PlayerPrefs.SetInt(KEY_IS_FIRST_3_STAR + i, 0);
        }

        train.NewUser();
        tutorial.NewUser();

        bfHudPosition.NewUser();
        weapon.NewUser();
        props.NewUser();
        setting.NewUser();

        energyManager.NewUser();
        freeHPManager.NewUser();
        freeSpinManager.NewUser();

        dailyBonus.NewUser();
        bonus199.NewUser();

        invite.NewUser();
        oneShot.NewUser();

        unityAd.NewUser();

        dailyEvent.NewUser();

        PlayerPrefs.SetInt(KEY_IS_NEW_USER, 0);
        return true;
    }

    private void GenerateInviteCode()
    {

    }

    public void TestNewUser()
    {
    }

    #region 能量

    /// <summary>
    /// 更新能量
    /// </summary>
    /// <returns>true 代表发生了数据改变</returns>
    public bool UpdateEnergy()
    {
        return energyManager.Update();
    }
    #endregion

    #region 免费训练

    public bool UpdateFreeHP()
    {
        return freeHPManager.Update();
    }

    #endregion

    #region 转转乐相关

    /// <summary>
    /// When the timer adds a free spin, the gold-spin counter is cleared, so GetCostSpinWithGold
    /// falls back to its base price.
    /// </summary>
    public bool UpdateFreeSpin()
    {
        bool hasAddNum = freeSpinManager.Update();
        if (hasAddNum)
            SpinWithGoldNum = 0;

        return hasAddNum;
    }

    #endregion

    #region 星星
    public int GetStarOfLevel(int levelOrderFromZero)
    {
        // Missing entries read as -2; callers treat any value of 0 or below as not passed.
        return PlayerPrefs.GetInt(KEY_STAR_OF_LEVEL + levelOrderFromZero, -2);
    }

    public bool IsFirst3Star(int levelOrderFromZero)
    {
        // Returns true while no 3-star result has been recorded for the level, i.e. the flag is
        // still 0.
        return PlayerPrefs.GetInt(KEY_IS_FIRST_3_STAR + levelOrderFromZero, 0) == 0;
    }

    /// <summary>
    /// With four or fewer levels unlocked, returns the last unlocked index. Otherwise returns the
    /// first unlocked level with 0 or fewer stars, or the last unlocked one. Example:
    /// UnlockLevelNum 6 with stars 3,2,0 gives 2.
    /// </summary>
    public int GetFirstUnpassLevel()
    {
        if (UnlockLevelNum <= 4)
            return UnlockLevelNum - 1;

        int num = UnlockLevelNum;
        for (int i = 0; i < num; ++i)
        {
            int star = GetStarOfLevel(i);
            if (star <= 0)
                return i;
        }
        return num - 1;
    }

    /// <summary>
    /// Sums stars over unlocked levels, counting the -2 "no record" value as 0, so stars 3,-2,1
    /// total 4.
    /// </summary>
    public int GetOwnedStarNum()
    {
        int num = 0;

        int cur = UnlockLevelNum;
        for (int i = 0; i < cur; ++i)
        {
            int star = GetStarOfLevel(i);
            if (star < 0)
                star = 0;

            num += star;
        }
        return num;
    }

    /// <summary>
    /// The stored count only rises, up to 3: a 2 after a 3 is ignored. The 3-star flag is written
    /// on every 3-star call, even a repeat.
    /// </summary>
    public void SetStarOfLevel(int levelIdx, int star)
    {
        int capturedStar = GetStarOfLevel(levelIdx);
        if (star > capturedStar && star <= 3)
            PlayerPrefs.SetInt(KEY_STAR_OF_LEVEL + levelIdx, star);

        if (star == 3)
        {
            PlayerPrefs.SetInt(KEY_IS_FIRST_3_STAR + levelIdx, 1);
        }
    #endregion
    }

    /// <summary>
    /// Unlocks the next level only when the finished level is the last unlocked one: with 5
    /// unlocked, index 4 gives 6 and index 2 changes nothing. The clamp to the common level count
    /// applies in both cases.
    /// </summary>
    public void UpdateUnlockLevelNum(int curIdx)
    {
        if (curIdx == UnlockLevelNum - 1)
        {
            UnlockLevelNum++;
        }
        UnlockLevelNum = Mathf.Min(PMConfigReader.Instance.level.CommonLevelNum(), UnlockLevelNum);
    }

    /// <summary>
    /// PlayerPrefs writes are not guaranteed on disk until Save runs.
    /// </summary>
    public void flush()
    {
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Returns 0 while the next upgrade is still paid in cash, and 1 once the cash price passes
    /// MaxTrainingCash and gold takes over.
    /// </summary>
    public int GetCostTypeTrainHP()
    {
        var excel = PMConfigReader.Instance.exGlobal;
        var cost = NumHPUpgradeWithGold * excel.UnitTrainingCash;
        if (cost <= excel.MaxTrainingCash)
            return 0;

        return 1;

    }

    /// <summary>
    /// The cash price grows by UnitTrainingCash per upgrade until it passes MaxTrainingCash, then
    /// gold is charged. It rises by UnitTrainingGold per further upgrade, up to MaxTrainingGold.
    /// </summary>
    public int GetCostTrainHP()
    {
        var excel = PMConfigReader.Instance.exGlobal;
        var cost = NumHPUpgradeWithGold * excel.UnitTrainingCash;
        if (cost <= excel.MaxTrainingCash)
        {
            // 现金模式升级花费未达上限
            return cost;
        }
        else
        {
            // Number of upgrades covered by the cash phase, rounded up. With unit 100 and max 300
            // the count is 3: upgrades 1 to 3 cost 100, 200 and 300 cash, and upgrade 4 costs one
            // UnitTrainingGold.
            int count = excel.MaxTrainingCash / excel.UnitTrainingCash +
                        (excel.MaxTrainingCash % excel.UnitTrainingCash == 0 ? 0 : 1);
            // 金币模式升级
            cost = (NumHPUpgradeWithGold - count) * excel.UnitTrainingGold;
            if (cost > excel.MaxTrainingGold)
                cost = PMConfigReader.Instance.exGlobal.MaxTrainingGold;
            return cost;
        }
    }

    /// <summary>
    /// Adds the amount and clamps at MaxHP, so with HP 95, +10 and a max of 100 the result is 100.
    /// </summary>
    public void UpgradeHP(int hp)
    {
        var newHp = HP;
        newHp += hp;
        if (newHp >= PMConfigReader.Instance.exGlobal.MaxHP)
            newHp = PMConfigReader.Instance.exGlobal.MaxHP;

        HP = newHp;
        return;
    }

    public bool IsReachMaxHP()
    {
        return HP >= PMConfigReader.Instance.exGlobal.MaxHP;
    }

    public bool IsEnergyFull()
    {
        return energyManager.IsFull();
    }

    public bool IsFreeTrainFull()
    {
        return freeHPManager.IsFull();
    }

    public int GetCostSpinWithGold()
    {
        // Price is GoldCostPerSpin times (previous gold spins + 1), truncated to int and capped.
        // At 10 per spin with 2 done it is 30; a cap of 25 gives 25. The counter itself is not
        // changed here.
        var cash = (int)(PMConfigReader.Instance.exGlobal.GoldCostPerSpin * (SpinWithGoldNum + 1));
        if (cash > PMConfigReader.Instance.exGlobal.MaxCostPerSpin)
            cash = PMConfigReader.Instance.exGlobal.MaxCostPerSpin;
        return cash;

    }


    /// <summary>
    /// 购买优惠包
    /// </summary>
    public static void BuyLto(LTOfferBean bean)
    {
        // Setting -2 closes the offer for good, since NewUser is the only place shown that resets
        // the value.
        LtoStartTimeTicks = -2;
        IsAdFree = true;
        BFWeapon.Buy(bean.Reward2);
        Gold += bean.NumReward3;
    }

    public bool IsLtoOpen()
    {
        var startTime = LtoStartTimeTicks;
        // Elapsed time is measured in UTC ticks from the stored start. A start 10 hours ago with
        // DurationHour 24 counts as open.
        var t = new TimeSpan(DateTime.UtcNow.Ticks - startTime);
        return startTime > 0 && t.TotalHours < ltOfferBean.DurationHour;
    }

    public bool IsEnableExit()
    {
        // Exit is enabled once each of the first four levels has at least one star.
        for (int i = 0; i < 4; i++)
        {
            if (GetStarOfLevel(i) <= 0)
                return false;
        }
        return true;
    }

    public static void FlurryFirstDollarConsume(string type, string dollar)
    {
        // The BFOneShot flag is cleared before logging, so the event is sent at most once while
        // that flag stays false.
        if (Database.BFOneShot.FirstDollarConsume)
        {
            Database.BFOneShot.FirstDollarConsume = false;
            Singleton<FlurryLogger>.Instance.First_Dollar_Consumed(type, dollar);
        }
    }

}
/// <summary>
/// Saves training count, average score and best score in PlayerPrefs under fixed keys.
/// </summary>
public class BFTrain
{

    public const string KEY_TRAIN_COUNT = "KEY_TRAIN_COUNT";

    public const string KEY_AVG_SCORE = "KEY_AVG_SCORE";

    public const string KEY_HIGH_SCORE = "KEY_HIGH_SCORE";

    private int TrainCount
    {
        get { return PlayerPrefs.GetInt(KEY_TRAIN_COUNT, 0); }
        set { PlayerPrefs.SetInt(KEY_TRAIN_COUNT, value); }
    }

    private float AvgScore
    {
        get { return PlayerPrefs.GetFloat(KEY_AVG_SCORE, 0f); }
        set { PlayerPrefs.SetFloat(KEY_AVG_SCORE, value); }
    }

    public int BestScore
    {
        get { return PlayerPrefs.GetInt(KEY_HIGH_SCORE, 0); }
        set { PlayerPrefs.SetInt(KEY_HIGH_SCORE, value); }
    }

    public float PlayerDDA
    {
        get
        {
            ExGlobal excel = PMConfigReader.Instance.exGlobal;
            // Clamps AvgScore × TrainingScoreToDDA to the range MinDDACoef to 1: an average of 50
            // with factor 0.01 gives 0.5, and an average of 200 gives 1.
            return Mathf.Min(Mathf.Max(excel.MinDDACoef, AvgScore * excel.TrainingScoreToDDA), 1f);
        }
    }

    public void NewUser()
    {
        TrainCount = 0;
        AvgScore = 0f;
        BestScore = 0;
    }

    public void UpdateData(int score)
    {
        // Incremental mean using the count before the increment, so the two lines must stay in
        // this order: an average of 40 over 2 runs plus a score of 70 gives (80+70)/3 = 50.
        AvgScore = (AvgScore * TrainCount + score) / (TrainCount + 1);
        TrainCount = TrainCount + 1;
    }

    public bool UpdateHighScore(int score)
    {
        // Only a strictly higher score is stored; a tie returns false.
        if (score > BestScore)
        {
            BestScore = score;
            return true;
        }
        return false;
    }

}
