using UnityEngine;

/// <summary>
/// A count that comes back by one every recoverSec seconds until it reaches MaxNum. The count and
/// the time of the last recovery are kept in PlayerPrefs under the two keys given.
/// </summary>
public class RecoveryData
{
    public delegate int FullNum();

    private readonly string countKey;
    private readonly string timeKey;
    private readonly int recoverSec;
    private readonly FullNum fullNum;
    // Counts time by this phone's clock rather than the synced server time.
    private readonly bool useLocalTime;
    // Recovers only once the server time is synced.
    private readonly bool needSynTime;

    public RecoveryData(string countKey, string timeKey, int recoverSec, FullNum fullNum, bool useLocalTime, bool needSynTime)
    {
        this.countKey = countKey;
        this.timeKey = timeKey;
        this.recoverSec = recoverSec;
        this.fullNum = fullNum;
        this.useLocalTime = useLocalTime;
        this.needSynTime = needSynTime;
    }

    /// <summary>
    /// May go past MaxNum, e.g. after a reward; it then stops recovering until spent below it.
    /// </summary>
    public int RemainNum
    {
        get { return PlayerPrefs.GetInt(countKey, 0); }
        set { PlayerPrefs.SetInt(countKey, value); }
    }

    public int MaxNum
    {
        get { return fullNum(); }
    }

    private long TimeStamp
    {
        get { return long.Parse(PlayerPrefs.GetString(timeKey, "0")); }
        set { PlayerPrefs.SetString(timeKey, value.ToString()); }
    }

    private long Now()
    {
        return useLocalTime ? TimeHelper.DateTimeNow2JavaUtcSecond() : DoodlePlatform.GetSynServerTimeSec();
    }

    private bool CanRecover()
    {
        return !needSynTime || DoodlePlatform.IsSynServerTime();
    }

    public bool IsFull()
    {
        return RemainNum >= MaxNum;
    }

    /// <summary>
    /// Adds num (negative spends). Refused, with nothing changed, when the count would go below 0.
    /// Spending from full starts the recovery clock now.
    /// </summary>
    public bool ChangeRemainNum(int num)
    {
        int result = RemainNum + num;
        if (result < 0)
            return false;

        if (IsFull() && result < MaxNum)
            TimeStamp = Now();
        RemainNum = result;
        return true;
    }

    /// <summary>
    /// Adds the units recovered since the last stamp. True when at least one came back.
    /// </summary>
    public bool Update()
    {
        if (!CanRecover())
            return false;

        long now = Now();
        if (IsFull())
        {
            TimeStamp = now;
            return false;
        }

        long passed = now - TimeStamp;
        if (passed < recoverSec)
            return false;

        int units = (int)System.Math.Min(passed / recoverSec, MaxNum - RemainNum);
        RemainNum += units;
        TimeStamp = IsFull() ? now : TimeStamp + (long)units * recoverSec;
        return true;
    }

    /// <summary>
    /// Seconds until the next unit comes back; 0 when full.
    /// </summary>
    public int RemainRecoveryTimeSec()
    {
        if (IsFull())
            return 0;
        long remain = recoverSec - (Now() - TimeStamp);
        return (int)System.Math.Max(0, System.Math.Min(remain, recoverSec));
    }

    /// <summary>
    /// Called when the server time is synced: a stamp from a clock that ran ahead is pulled back
    /// to now, so the recovery cannot be sped up by changing the phone's clock.
    /// </summary>
    public void SynTimeStamp()
    {
        long now = Now();
        if (TimeStamp > now)
            TimeStamp = now;
    }

    public void NewUser()
    {
        RemainNum = MaxNum;
        TimeStamp = Now();
    }
}
