using UnityEngine;

/// <summary>
/// The $1.99 daily gold plan: once joined, DailyGoldNum gold can be claimed once per server day
/// for DailyGoldDays days. Unclaimed days add up. Kept in PlayerPrefs.
/// </summary>
public class BFBonus199
{
    public const string KEY_BONUS199_REMAIN_DAYS = "KEY_BONUS199_REMAIN_DAYS";
    public const string KEY_BONUS199_LAST_CLAIM_DAY = "KEY_BONUS199_LAST_CLAIM_DAY";
    public const string KEY_BONUS199_LAST_POPUP_DAY = "KEY_BONUS199_LAST_POPUP_DAY";

    private static ExGlobal Excel
    {
        get { return PMConfigReader.Instance.exGlobal; }
    }

    private static int Today
    {
        get { return (int)(DoodlePlatform.GetSynServerTimeSec() / (24 * 60 * 60)); }
    }

    private static int RemainDays
    {
        get { return PlayerPrefs.GetInt(KEY_BONUS199_REMAIN_DAYS, 0); }
        set { PlayerPrefs.SetInt(KEY_BONUS199_REMAIN_DAYS, value); }
    }

    private static int LastClaimDay
    {
        get { return PlayerPrefs.GetInt(KEY_BONUS199_LAST_CLAIM_DAY, 0); }
        set { PlayerPrefs.SetInt(KEY_BONUS199_LAST_CLAIM_DAY, value); }
    }

    private static int LastPopUpDay
    {
        get { return PlayerPrefs.GetInt(KEY_BONUS199_LAST_POPUP_DAY, -1); }
        set { PlayerPrefs.SetInt(KEY_BONUS199_LAST_POPUP_DAY, value); }
    }

    /// <summary>
    /// True while the plan has days left to deliver.
    /// </summary>
    public static bool HasBonus199
    {
        get { return RemainDays > 0; }
    }

    /// <summary>
    /// The plan's screen opens by itself at most once a day.
    /// </summary>
    public static bool IsNeedPopUp
    {
        get { return LastPopUpDay != Today; }
    }

    /// <summary>
    /// Starts (or extends) the plan after its purchase; today's gold is claimable at once.
    /// </summary>
    public static void JoinBonus()
    {
        if (!HasBonus199)
            LastClaimDay = Today - 1;
        RemainDays += Excel.DailyGoldDays;
    }

    public static void PopUp()
    {
        LastPopUpDay = Today;
    }

    private int AvailableDays
    {
        get { return HasBonus199 ? Mathf.Clamp(Today - LastClaimDay, 0, RemainDays) : 0; }
    }

    /// <summary>
    /// Gold that can be claimed now.
    /// </summary>
    public int AvailableNum
    {
        get { return AvailableDays * Excel.DailyGoldNum; }
    }

    /// <summary>
    /// Gold the plan has still to deliver, claimable or not.
    /// </summary>
    public int TotalRemainNum
    {
        get { return RemainDays * Excel.DailyGoldNum; }
    }

    public bool HasEntrance
    {
        get { return Excel.DailyGoldDays > 0 && Excel.DailyGoldNum > 0; }
    }

    public bool HasNew
    {
        get { return HasBonus199 ? AvailableNum > 0 : IsNeedPopUp; }
    }

    /// <summary>
    /// Marks the available days delivered and returns their gold for the caller to add.
    /// </summary>
    public int ClaimBonus()
    {
        int days = AvailableDays;
        if (days <= 0)
            return 0;
        RemainDays -= days;
        LastClaimDay = Today;
        return days * Excel.DailyGoldNum;
    }

    public void NewUser()
    {
        RemainDays = 0;
        LastClaimDay = 0;
        LastPopUpDay = -1;
    }
}
