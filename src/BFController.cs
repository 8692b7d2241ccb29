/*
 * Central game controller plus two PlayerPrefs-backed helpers: a daily-login bonus tracker and the
 * HUD button layout. BFController is a singleton component that builds the BFModel in Awake. Each
 * second, Update refreshes the model's energy, free-training and free-spin timers and invokes the
 * UI callbacks that have been registered. ChangeCash, ChangeGold and ChangeEnergy form the shared
 * spending path: each checks the balance, opens a shortage window when it is too low, and
 * otherwise applies the change and updates the UI. The purchase methods call into that path and
 * grant their goods only when the charge succeeds.
 */
using System;
using System.Text;
using UnityEngine;
using jalriNor.Devs;
using jalriNor.Unity;
using Database;
using jalriNor.Cs;
using jalriNor.Unity.Scenes;
using Logger = jalriNor.Devs.Logger;

/// <summary>
/// The public callback fields are registered by UI code. Update invokes each non-null one once per
/// second, so a window that registers one should clear it when it closes.
/// </summary>
public class BFController : GlobalSingleton<BFController> {

    //是否已经初始化过了
    private static bool isInit = false;

    //数据中心模块
    public BFModel model;
    //能量更新委托
    [HideInInspector]
    public EventDelegate.Callback energyWinUpdate;
    //免费锻炼更新委托
    [HideInInspector]
    public EventDelegate.Callback freeHPUpdate;
    //购买免费锻炼更新委托
    [HideInInspector]
    public EventDelegate.Callback buyFreeHPUpdate;
    //免费抽奖更新委托
    [HideInInspector]
    public EventDelegate.Callback freeSpinUpdate;
    //抽奖星星更新委托
    [HideInInspector]
    public EventDelegate.Callback spinStarNumUpdate;
    //限时购买礼包更新委托
    [HideInInspector]
    public EventDelegate.Callback specialOfferUpdate;
    //主场景下限时购买礼包更新委托
    [HideInInspector]
    public EventDelegate.Callback mainPageSpecialOfferUpdate;
    //每日活动更新委托
    [HideInInspector]
    public EventDelegate.Callback dailyEventUpdate;

    //服务器时间
    private long serverTime = 0;

    /// <summary>
    /// Drives the per-second tick. Update treats a true result from its Update(Time.deltaTime) call
    /// as one elapsed period.
    /// </summary>
    readonly private TimeAcc energyAcc = new TimeAcc(1f, false);

    /// <summary>
    /// A separate 60-second accumulator. It is not gated by isInit, so notification flushes run
    /// even before initialization.
    /// </summary>
    readonly private TimeAcc flushAcc = new TimeAcc(60f, false);

    /// <summary>
    /// Each tick updates energy, free training and free spin in that order, then fires the
    /// callbacks. The top bar refreshes only when UpdateEnergy reports true, and spinStarNumUpdate
    /// fires only when UpdateFreeSpin reports true. Every other registered callback fires on every
    /// tick.
    /// </summary>
    void Update() {
        bool needFlush = false;
        if (isInit && energyAcc.Update(Time.deltaTime)) {
            needFlush = true;
            if (model.UpdateEnergy() && WinTopBar.Instance != null) {
                WinTopBar.Instance.Refresh();
            }
            if (model.UpdateFreeHP()) {

            }
            if (dailyEventUpdate != null) {
                dailyEventUpdate();
            }
            if (freeHPUpdate != null) {
                freeHPUpdate();
            }
            if (buyFreeHPUpdate != null) {
                buyFreeHPUpdate();
            }
            if (energyWinUpdate != null) {
                energyWinUpdate();
            }
            if (model.UpdateFreeSpin()) {
                if (spinStarNumUpdate != null) {
                    spinStarNumUpdate();
                }
            }
            if (freeSpinUpdate != null) {
                freeSpinUpdate();
            }
            if (specialOfferUpdate != null) {
                specialOfferUpdate();
            }
            if (mainPageSpecialOfferUpdate != null) {
                mainPageSpecialOfferUpdate();
            }

        }
        //每60s做一次flush
        if (flushAcc.Update(Time.deltaTime)) {
            DoodlePlatform.FlushNotify();
        }
    }



    /// <summary>
    /// Order matters: base.Awake runs first, then Init builds the model, and only then is isInit
    /// set so that Update begins ticking.
    /// </summary>
    protected override void Awake() {
        base.Awake();
        Init();
        isInit = true;
    }

    /// <summary>
    /// Sets up the model with NewUser then TestNewUser, runs boot-time settings, fixes up tutorial
    /// and offer state, and finally refreshes the daily event.
    /// </summary>
    private void Init() {
        DoodlePlatform.LogSystemInfo();
        DoodlePlatform.GetTime();
        DoodlePlatform.GetTime();
        DoodlePlatform.GetTime();
        model = new BFModel();
        model.NewUser();
        model.TestNewUser();
        BootGameInit();

        // The offer start time is stamped only while it is still -1. That happens when the
        // tutorial step is at least 23 or more than 6 levels are unlocked. For example, step 25
        // with ticks -1 sets DateTime.UtcNow.Ticks, and a later launch with ticks already set
        // leaves it alone.
        if ((model.TutorialStep >= 23 && BFModel.LtoStartTimeTicks == -1) || (BFModel.LtoStartTimeTicks == -1 && BFModel.UnlockLevelNum > 6)) {
            BFModel.LtoStartTimeTicks = DateTime.UtcNow.Ticks;
        }

        // If the config entry for the saved tutorial step has a non-zero ResetStep, the player is
        // moved to that step. A missing entry or a ResetStep of 0 keeps the saved step.
        TutorialBean tutorialBean = SingletonScript<PMConfigReader>.Instance.tutorial.GetBean(model.TutorialStep);
        if (tutorialBean != null && tutorialBean.ResetStep != 0) {
            model.TutorialStep = tutorialBean.ResetStep;
        }
        BFDailyEvent.RefreshEvent();
    }


    /// <summary>
    /// 在游戏启动的时候隔一段时间做一次
    /// </summary>
    void BootGameInit() {
        FlurryLoggerEntryGame();
        VersionCustomSetting();
    }

    /// <summary>
    /// Users whose birth release version equals Release.history_version[0] get a default
    /// sensitivity of 0.65, and all others get 0.82. On Android the value goes through
    /// DoodlePlatform.DefaultSensitive first. The early return stops the 0.82 branch from
    /// overwriting the 0.65 setting.
    /// </summary>
    void VersionCustomSetting() {
        if (Database.BFOneShot.UserBirthReleaseVersion == Release.history_version[0]) {
            if (AndroidManager.IS_USE_ANDROID) {
                PlayerMotor.defaultSensitive = DoodlePlatform.DefaultSensitive(0.65f);
            } else {
                PlayerMotor.defaultSensitive = 0.65f;
            }
            return;
        }

        if (AndroidManager.IS_USE_ANDROID) {
            PlayerMotor.defaultSensitive = DoodlePlatform.DefaultSensitive(0.82f);
        } else {
            PlayerMotor.defaultSensitive = 0.82f;
        }
    }

    /// <summary>
    /// Logs device info only when IsGoodPhone returns false. The resolution is sent as width x
    /// height, such as "1280x720".
    /// </summary>
    private void FlurryLoggerEntryGame() {
        if (DoodlePlatform.IsGoodPhone()) {
            return;
        }
        FlurryLogger.Instance.EntryPhone(Screen.width + "x" + Screen.height, DoodlePlatform.getAndroidVersion().ToString());
    }

    private delegate void Test();

    /// <summary>
    /// Flushes the model only if Awake got far enough to create it, then always flushes
    /// notifications.
    /// </summary>
    void OnDestroy() {
        if (model != null) {
            model.flush();
        }
        DoodlePlatform.FlushNotify();

    }

    /// <summary>
    /// 扣金币
    /// </summary>
    /// <param name="num">要扣去的数目</param>
    /// <param name="flurry"></param>
    public bool ChangeCash(int num, string flurry = "") {
        // A negative num is a spend. With Cash 50 and num -80, curNum is -30. The shortage window
        // then opens with 30, the missing amount, in the main or in-play UI, and the method
        // returns false with Cash unchanged. A num of zero or more always passes.
        int curNum = BFModel.Cash + num;
        if (curNum < 0) {
            if (!SceneManager.Instance.IsPlayingScene()) {
                MainUIManager.Instance.Next(MainUIManager.UI_NOCURRENCY, "cash", -curNum);
            } else {
                PlayingUIManager.Instance.Next(PlayingUIManager.UI_NOCURRENCY, "cash", -curNum);
            }
            return false;
        }
        // The effect manager is told about the change before Cash itself is updated.
        if (UIEffectManager.Instance != null) {
            UIEffectManager.Instance.ChangeCash(num);
        }

        BFModel.Cash += num;
        // Consumption is logged only for spends that carry a non-empty tag.
        if (num < 0 && flurry != string.Empty) {
            FlurryLogger.Instance.Coins_Consume(BFModel.UnlockLevelNum.ToString(), flurry);
        }
        // A gain shown through UIEffectManager returns here without refreshing the top bar. A
        // spend, or any change when no effect manager exists, refreshes the top bar directly.
        if (num >= 0 && UIEffectManager.Instance != null) {
            return true;
        }
        if (WinTopBar.Instance != null) {
            WinTopBar.Instance.Refresh();
        }

        return true;
    }

    /// <summary>
    /// 修改人物的Gold
    /// </summary>
    /// <param name="num"></param>
    /// <returns></returns>
    public bool ChangeGold(int num, EventDelegate.Callback failListener = null, string flurry = "") {
        // Same flow as ChangeCash, applied to Gold. On a shortfall, failListener runs before the
        // shortage window opens. With Gold 10 and num -25, the window is asked for 15.
        int curNum = BFModel.Gold + num;
        if (curNum < 0) {
            if (failListener != null) {
                failListener();
            }
            if (!SceneManager.Instance.IsPlayingScene()) {
                MainUIManager.Instance.Next(MainUIManager.UI_NOCURRENCY, "gold", -curNum);
            } else {
                PlayingUIManager.Instance.Next(PlayingUIManager.UI_NOCURRENCY, "gold", -curNum);
            }
            return false;
        }
        if (UIEffectManager.Instance != null) {
            UIEffectManager.Instance.ChangeGold(num);
        }
        BFModel.Gold += num;
        if (num < 0 && flurry != string.Empty) {
            FlurryLogger.Instance.Gems_Consume(BFModel.UnlockLevelNum.ToString(), flurry);
        }
        if (num >= 0 && UIEffectManager.Instance != null) {
            return true;
        }

        if (WinTopBar.Instance != null) {
            WinTopBar.Instance.Refresh();
        }
        return true;
    }

    /// <summary>
    /// 修改能量值
    /// </summary>
    /// <param name="num"></param>
    public bool ChangeEnergy(int num, bool forceRefreshTopBar = false) {
        // Success depends entirely on EnergyManager.ChangeRemainNum. When it succeeds, the top bar
        // is refreshed for spends, for forced refreshes, or when no effect manager exists. When it
        // fails, the energy window opens, whatever the sign of num.
        if (model.EnergyManager.ChangeRemainNum(num)) {
            if (num < 0 || forceRefreshTopBar || UIEffectManager.Instance == null) {
                if (WinTopBar.Instance != null) {
                    WinTopBar.Instance.Refresh();
                }
            }
            if (UIEffectManager.Instance != null) {
                UIEffectManager.Instance.ChangeEnergy(num);
            }

            return true;
        }

        if (!SceneManager.Instance.IsPlayingScene()) {
            MainUIManager.Instance.Next(MainUIManager.UI_ENERGY);
        } else {
            PlayingUIManager.Instance.Next(PlayingUIManager.UI_ENERGY);
        }
        return false;
        
    }

    #region 锻炼相关的付费逻辑
    /// <summary>
    /// 用金币升级hp
    /// </summary>
    /// <returns></returns>
    public bool UpgradeHPWithGold() {
        // Returns false at max HP before anything is charged. Because && binds tighter than ||,
        // each clause pairs a cost-type check with its own charge. Type 1 charges gold, type 0
        // charges cash, and any other type charges nothing and returns false. If a gold charge
        // fails, the second clause's type check is false, so cash is never tried as a fallback.
        if (model.IsReachMaxHP()) {
            return false;
        }
        int cost = model.GetCostTrainHP();
        if (model.GetCostTypeTrainHP() == 1 && ChangeGold(-cost, null, "Upgrade_HP") ||
            model.GetCostTypeTrainHP() == 0 && ChangeCash(-cost, "Upgrade_HP")) {
            model.NumHPUpgradeWithGold++;
            model.UpgradeHP(SingletonScript<PMConfigReader>.Instance.exGlobal.HPPerTraining);
            SoundManager.Instance.Play(SoundURI.fx_HP_inc);
            return true;
        }
        return false;
    }

    /// <summary>
    /// 使用免费的锻炼来升级HP
    /// </summary>
    /// <returns></returns>
    public bool UseFreeHPUpgrade() {
        // Only consumes one free training and reports whether that worked. It does not raise HP
        // itself.
        if (model.FreeHPManager.ChangeRemainNum(-1)) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 购买精力
    /// </summary>
    /// <returns></returns>
    public bool BuyEnergy() {
        // The purchase sets energy to the configured full amount rather than adding to it.
        if (ChangeGold(-SingletonScript<PMConfigReader>.Instance.prop.Energy.NumCurrency, null, "Buy:Energy")) {
            model.Energy = SingletonScript<PMConfigReader>.Instance.exGlobal.NumFullEnergy;
            return true;
        }
        return false;
    }

    /// <summary>
    /// 购买免费锻炼次数
    /// </summary>
    /// <returns></returns>
    public bool BuyFreeTrain() {
        // Refills free trainings to MaxNum, so any remaining count is overwritten, not added to.
        if (ChangeGold(-SingletonScript<PMConfigReader>.Instance.prop.FreeTrain.NumCurrency, null, "RefreshHPTraining")) {
            model.FreeHPManager.RemainNum = model.FreeHPManager.MaxNum;
            return true;
        }
        return false;
    }

    /// <summary>
    /// 购买内购道具
    /// </summary>
    /// <param name="bean"></param>
    /// <returns></returns>
    public bool BuyProps(PropBean bean) {
        // The currency type is compared case-insensitively. A type other than cash or gold charges
        // nothing and returns false. After a successful charge, an unrecognised StringID still
        // returns true but grants nothing. The combined booster grants NumItem of both items.
        // Training_VIP adds MaxFreeTraining on top of the current remaining count.
        if ((bean.CurrencyType.ToLower() == "cash" && ChangeCash(-bean.NumCurrency, "Buy:" + bean.StringID)) ||
            (bean.CurrencyType.ToLower() == "gold" && ChangeGold(-bean.NumCurrency, null, "Buy:" + bean.StringID))) {
            switch (bean.StringID) {
                case "Booster_Grenade":
                    model.Props.ChangeGrenade(bean.NumItem);
                    break;
                case "Booster_HealthKit":
                    model.Props.ChangeMedKit(bean.NumItem);
                    break;
                case "Booster_Grenade_HealthKit":
                    model.Props.ChangeGrenade(bean.NumItem);
                    model.Props.ChangeMedKit(bean.NumItem);
                    break;
                case "Enegy_VIP":
                    model.Props.IsDoubleEnergy = true;
                    break;
                case "Training_VIP":
                    model.Props.IsDoubleTrain = true;
                    model.FreeHPManager.RemainNum += SingletonScript<PMConfigReader>.Instance.exGlobal.MaxFreeTraining;
                    break;
                case "Weapon_VIP":
                    model.Props.IsUnlockAllGun = true;
                    model.Weapon.BuyAllWeapon();
                    break;
            }
            return true;
        }
        return false;
    }
    #endregion


    #region 武器选择相关的控制逻辑
    /// <summary>
    /// 解锁购买武器
    /// </summary>
    /// <returns></returns>
    public bool UnlockWeapon(WeaponBean bean, EventDelegate.Callback failListener) {
        // failListener is forwarded to ChangeGold, so it runs only on a gold shortfall. On success
        // the weapon is recorded as bought and then equipped.
        if (ChangeGold(-bean.UnlockGold, failListener, "Unlock:" + bean.StringID)) {
            BFWeapon.Buy(bean.StringID);
            model.Weapon.EquipWeapon(bean);
            return true;
        }
        return false;
    }
    #endregion

    #region 商店界面转盘功能的控制逻辑

    /// <summary>
    /// 限时转盘，每24小时有一次免费的转盘
    /// </summary>
    /// <returns></returns>
    public bool SpinWithGold() {
        // The cost is read from the model before SpinWithGoldNum is incremented. Both the
        // per-model count and the lifetime total grow on success.
        if (ChangeGold(-model.GetCostSpinWithGold(), null, "Spin")) {
            model.SpinWithGoldNum++;
            BFOneShot.SpinTotNum++;
            return true;
        }
        return false;
    }
    #endregion

    #region 每日任务相关的控制逻辑
    /// <summary>
    /// Returns false without claiming when no bonus is available. The claimed amount is credited
    /// with an empty tag, so no consumption is logged. The result is true only when more than zero
    /// gold was granted.
    /// </summary>
    public bool ClaimBonus199() {
        if (!BFBonus199.HasBonus199) {
            return false;
        }
        int getNum = model.Bonus199.ClaimBonus();
        ChangeGold(getNum, null, string.Empty);
        return getNum > 0;
    }
    #endregion

}

/// <summary>
/// Login streak and per-day claim flags, all kept in PlayerPrefs. Claim flags use the key
/// KEY_DAILYBONUS plus the day number, for example "KEY_DAILYBONUS3".
/// </summary>
public class BFDailyBonus {

    private static readonly string KEY_DAILYBONUS = "KEY_DAILYBONUS";
    private static readonly string KEY_LAST_LOGIN_TIME_STAMP = "KEY_LAST_LOGIN_TIME_STAMP";
    private static readonly string KEY_CONSECUTIVE_LOGIN_DAY = "KEY_CONSECUTIVE_LOGIN_DAY";

    /// <summary>
    /// Stored as a string because PlayerPrefs has no long type. If the key was never written,
    /// GetString returns an empty string and long.Parse throws, so NewUser must run before this is
    /// read. UpdateLoginTime catches that exception.
    /// </summary>
    public long LastLoginTimeUtcSec {
        get {
            return long.Parse(PlayerPrefs.GetString(KEY_LAST_LOGIN_TIME_STAMP));
        }
        set {
            PlayerPrefs.SetString(KEY_LAST_LOGIN_TIME_STAMP, value.ToString());
        }
    }

    /// <summary>
    /// Reads 0 when the key has never been set.
    /// </summary>
    public int NumConsecutiveLoginDay {
        get {
            return PlayerPrefs.GetInt(KEY_CONSECUTIVE_LOGIN_DAY);
        }
        set {
            PlayerPrefs.SetInt(KEY_CONSECUTIVE_LOGIN_DAY, value);
        }
    }

    /// <summary>
    /// 新用户
    /// </summary>
    public void NewUser() {
        // Uses the synced server time when available and the local clock otherwise. It starts the
        // streak at day 1 and clears claim flags 0 through 7.
        if (DoodlePlatform.IsSynServerTime()) {
            LastLoginTimeUtcSec = DoodlePlatform.GetSynServerTimeSec();
        } else {
            LastLoginTimeUtcSec = TimeHelper.DateTimeNow2JavaUtcSecond();
        }
        NumConsecutiveLoginDay = 1;
        for (int i = 0; i <= 7; i++) {
            SetIsClaimed(i, false);
        }
    }

    /// <summary>
    /// Every call notifies the platform and saves PlayerPrefs, so each reset loop elsewhere makes
    /// eight such calls.
    /// </summary>
    public void SetIsClaimed(int day, bool isClaimed) {
        PlayerPrefs.SetInt(KEY_DAILYBONUS + day, isClaimed ? 1 : 0);
        DoodlePlatform.ClaimDailyBonus();
        PlayerPrefs.Save();
        PlayerPrefs.Save();
    }

    public bool IsClaimed(int day) {
        return PlayerPrefs.GetInt(KEY_DAILYBONUS + day) > 0;
    }

    /// <summary>
    /// 是否还有未领取的礼包
    /// </summary>
    /// <returns></returns>
    public bool HasUnClaimed() {
        // Checks days 1 through NumConsecutiveLoginDay. On day 3 with days 1 and 2 claimed but not
        // day 3, the result is true. With a count of 0 the loop never runs and the result is
        // false.
        for (int i = 0; i < NumConsecutiveLoginDay; i++) {
            if (!IsClaimed(i + 1)) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Compares calendar days in local time. A login on the next day extends the streak, a gap or
    /// any other different day resets it, and a login on the same day changes nothing, including
    /// the stored time. Any exception, such as a missing stored time, is swallowed and leaves state
    /// as it was.
    /// </summary>
    public void UpdateLoginTime(long utcSeconds) {
        try {
            DateTime lastLog = TimeHelper.JavaUtcSecondToLocalDateTime(LastLoginTimeUtcSec);
            DateTime noewTime = TimeHelper.JavaUtcSecondToLocalDateTime(utcSeconds);
            Logger.D("lastLog: " + lastLog);
            Logger.D("noewTime: " + noewTime);

            // Next-day login: last 10th 23:00 and now 11th 08:00 raises the streak, say from 5 to
            // 6. Spin stars reset and the new time is stored.
            if (TimeHelper.IsTheSameDay(lastLog.AddDays(1), noewTime)) {
                NumConsecutiveLoginDay++;
                // A streak of 7 rolls over to day 1 and all claim flags are cleared, so the
                // seven-day cycle repeats.
                if (NumConsecutiveLoginDay == 8) {
                    NumConsecutiveLoginDay = 1;
                    for (int i = 0; i <= 7; i++) {
                        SetIsClaimed(i, false);
                    }
                }
                LastLoginTimeUtcSec = utcSeconds;
                BFController.Instance.model.SpinStarNum = 0;
            } else if (lastLog.Year < noewTime.Year || lastLog.DayOfYear < noewTime.DayOfYear ||
                       lastLog.Year > noewTime.Year || lastLog.DayOfYear > noewTime.DayOfYear) {
                NumConsecutiveLoginDay = 1;
                for (int i = 0; i <= 7; i++) {
                    SetIsClaimed(i, false);
                }
                BFController.Instance.model.SpinStarNum = 0;
                LastLoginTimeUtcSec = utcSeconds;
            }
        } catch (Exception) {
            
        }
    }

}
/// <summary>
/// 按键位置
/// </summary>
public class BFHudPosition {

    /// <summary>
    /// Each key stores one button position as two floats, under key + "_x" and key + "_y".
    /// </summary>
    public static readonly string KEY_POS_AIM = "KEY_POS_AIM";
    public static readonly string KEY_POS_CROUCH = "KEY_POS_CROUCH";
    public static readonly string KEY_POS_GRENADE = "KEY_POS_GRENADE";
    public static readonly string KEY_POS_HEALTHKIT = "KEY_POS_HEALTHKIT";
    public static readonly string KEY_POS_JOYSTICK = "KEY_POS_JOYSTICK";
    public static readonly string KEY_POS_JUMP = "KEY_POS_JUMP";
    public static readonly string KEY_POS_RADAR = "KEY_POS_RADAR";
    public const string KEY_POS_RELOAD = "KEY_POS_RELOAD";
    public const string KEY_POS_SHOOT = "KEY_POS_SHOOT";
    public static readonly string KEY_POS_SWITCH_GUN = "KEY_POS_SWITCH_GUN";

    /// <summary>
    /// rightColumnX is the shared x of aim, grenade, healthKit and jump. It is read only once, when those
    /// readonly vectors are initialized, so later changes to rightColumnX do not move them. The y of aim,
    /// 17/160, equals 0.10625. All the default coordinates lie between 0 and 1.
    /// </summary>
    public static float rightColumnX = 0.94F;
    //高
    public static readonly Vector2 aim = new Vector2(rightColumnX, (17f / 160f));
    public static readonly Vector2 grenade = new Vector2(rightColumnX, 0.7354167F);
    public static readonly Vector2 healthKit = new Vector2(rightColumnX, 0.58125F);
    public static readonly Vector2 jump = new Vector2(rightColumnX, 0.38F);

    //低
    public static readonly Vector2 crouch = new Vector2(0.05F, 0.09F);
    /// <summary>
    /// Default positions for the left and bottom controls, in the same 0 to 1 normalized space as
    /// the right column.
    /// </summary>
    public static readonly Vector2 joyStick = new Vector2(0.17F, 0.1958333F);
    public static readonly Vector2 radar = new Vector2(0.1F, 0.76F);
    public static readonly Vector2 reload = new Vector2(0.736875F, 0.08854166F);
    public static readonly Vector2 shoot = new Vector2(0.81625F, 0.2895833F);
    public static readonly Vector2 switchGun = new Vector2(0.63F, 0.1F);

    /// <summary>
    /// 瞄准镜
    /// </summary>
    public Vector2 Aim {
        // Each property reads or writes its pair of floats straight through PlayerPrefs with no
        // caching, so every access hits storage.
        get {
            return GetPrefV2(KEY_POS_AIM);
        }
        set {
            SetPrefV2(KEY_POS_AIM, value);
        }
    }

    /// <summary>
    /// 蹲飞
    /// </summary>
    public Vector2 Crouch {
        get {
            return GetPrefV2(KEY_POS_CROUCH);
        }
        set {
            SetPrefV2(KEY_POS_CROUCH, value);
        }
    }

    /// <summary>
    /// 手雷
    /// </summary>
    public Vector2 Grenade {
        get {
            return GetPrefV2(KEY_POS_GRENADE);
        }
        set {
            SetPrefV2(KEY_POS_GRENADE, value);
        }
    }
    /// <summary>
    /// 急救包
    /// </summary>
    public Vector2 HealthKit {
        get {
            return GetPrefV2(KEY_POS_HEALTHKIT);
        }
        set {
            SetPrefV2(KEY_POS_HEALTHKIT, value);
        }
    }
    /// <summary>
    /// 虚拟手柄
    /// </summary>
    public Vector2 JoyStick {
        get {
            return GetPrefV2(KEY_POS_JOYSTICK);
        }
        set {
            SetPrefV2(KEY_POS_JOYSTICK, value);
        }
    }
    /// <summary>
    /// 跳跃
    /// </summary>
    public Vector2 Jump {
        get {
            return GetPrefV2(KEY_POS_JUMP);
        }
        set {
            SetPrefV2(KEY_POS_JUMP, value);
        }
    }

    /// <summary>
    /// 地图雷达
    /// </summary>
    public Vector2 Radar {
        get {
            return GetPrefV2(KEY_POS_RADAR);
        }
        set {
            SetPrefV2(KEY_POS_RADAR, value);
        }
    }
    /// <summary>
    /// 重装子弹
    /// </summary>
    public Vector2 Reload {
        get {
            return GetPrefV2(KEY_POS_RELOAD);
        }
        set {
            SetPrefV2(KEY_POS_RELOAD, value);
        }
    }
    /// <summary>
    /// 射击
    /// </summary>
    public Vector2 Shoot {
        get {
            return GetPrefV2(KEY_POS_SHOOT);
        }
        set {
            SetPrefV2(KEY_POS_SHOOT, value);
        }
    }

    public Vector2 SwitchGun {
        get {
            return GetPrefV2(KEY_POS_SWITCH_GUN);
        }
        set {
            SetPrefV2(KEY_POS_SWITCH_GUN, value);
        }
    }

    /// <summary>
    /// Writes all ten default positions. Without it, every getter returns (0, 0), because
    /// PlayerPrefs.GetFloat defaults to 0 for missing keys.
    /// </summary>
    public void NewUser() {
        Aim = aim;
        Crouch = crouch;
        Grenade = grenade;
        HealthKit = healthKit;
        JoyStick = joyStick;
        Jump = jump;
        Radar = radar;
        Reload = reload;
        Shoot = shoot;
        SwitchGun = switchGun;
    }
    /// <summary>
    /// Returns (0, 0) for a key that was never set. Each missing half reads as 0 on its own.
    /// </summary>
    public Vector2 GetPrefV2(string key) {
        return new Vector2(PlayerPrefs.GetFloat(key + "_x"), PlayerPrefs.GetFloat(key + "_y"));
    }
    /// <summary>
    /// Writes both halves but does not call PlayerPrefs.Save, so persistence to disk depends on a
    /// later save.
    /// </summary>
    public void SetPrefV2(string key, Vector2 vec) {
        PlayerPrefs.SetFloat(key + "_x", vec.x);
        PlayerPrefs.SetFloat(key + "_y", vec.y);
    }
}
