using System.Collections;
using UnityEngine;
using jalriNor.Unity;
using Assets.Scripts.LevelEditor;
using Game;

/// <summary>
/// The mission of the level being played: its counters, its clock, and the win or loss that ends
/// it. Free training brings a new round of targets when one is cleared and ends when time is up;
/// other levels are won once every must-kill enemy is dead (wave by wave in zombie mode) and lost
/// on a failure or when time is up.
/// </summary>
public class LevelMissionManager : SingletonMonoBehaviour<LevelMissionManager>
{
    /// <summary>
    /// The timer starts blinking this many seconds before time is up.
    /// </summary>
    const float WARN_REMAIN_SEC = 10f;

    [HideInInspector]
    public int TotalShotNum;
    [HideInInspector]
    public int vitalHitNum;
    [HideInInspector]
    public int TotalDeadEnemyNum;
    [HideInInspector]
    public bool isDamgeWithMachineGun;
    [HideInInspector]
    public float SuccessUseTimeSec;
    [HideInInspector]
    public FailParm FailInfo;

    private int headHitNum;
    private int bodyHitNum;
    private int oneShotKillNum;

    private LevelLoader.CurrentLevelInfo levelInfo;
    private float usedTime;
    private bool isBegin;
    private bool isSucceed;
    private bool isFail;
    private bool isTimeWarned;

    private int waveIdx;
    private int roundDeadNum;

    /// <summary>
    /// Each head hit adds the head shot score.
    /// </summary>
    public int HeadHitNum
    {
        get { return headHitNum; }
        set
        {
            SingletonMonoBehaviour<ScoreManager>.Instance.AddScore((value - headHitNum) * SingletonScript<PMConfigReader>.Instance.exGlobal.HeadshotScore);
            headHitNum = value;
        }
    }

    public int BodyHitNum
    {
        get { return bodyHitNum; }
        set
        {
            SingletonMonoBehaviour<ScoreManager>.Instance.AddScore((value - bodyHitNum) * SingletonScript<PMConfigReader>.Instance.exGlobal.BodyshotScore);
            bodyHitNum = value;
        }
    }

    public int OneShotKillNum
    {
        get { return oneShotKillNum; }
        set
        {
            SingletonMonoBehaviour<ScoreManager>.Instance.AddScore((value - oneShotKillNum) * SingletonScript<PMConfigReader>.Instance.exGlobal.OneShotKillScore);
            oneShotKillNum = value;
        }
    }

    public int TotalEnemyNum { get; set; }

    /// <summary>
    /// Whole seconds played so far.
    /// </summary>
    public int UsedTime
    {
        get { return (int)usedTime; }
    }

    protected override void Awake()
    {
        base.Awake();
        _instance = this;
    }

    public void Reset(LevelLoader.CurrentLevelInfo currentLevelInfo)
    {
        levelInfo = currentLevelInfo;

        TotalShotNum = vitalHitNum = TotalDeadEnemyNum = 0;
        headHitNum = bodyHitNum = oneShotKillNum = TotalEnemyNum = 0;
        isDamgeWithMachineGun = false;
        SuccessUseTimeSec = usedTime = 0;
        FailInfo = null;

        isBegin = isSucceed = isFail = isTimeWarned = false;
        waveIdx = roundDeadNum = 0;
    }

    public void LevelStart()
    {
        isBegin = true;
        usedTime = 0;
    }

    void Update()
    {
        if (!isBegin || isSucceed || isFail)
        {
            return;
        }

        usedTime += Time.deltaTime;

        if (levelInfo.levelTime > 0)
        {
            float remain = Mathf.Max(0, levelInfo.levelTime - usedTime);
            SingletonMonoBehaviour<UIManager>.Instance.UpdateRemainTime(remain, true);

            if (!isTimeWarned && remain <= WARN_REMAIN_SEC)
            {
                isTimeWarned = true;
                SingletonMonoBehaviour<TimeCounter>.Instance.Begin();
            }

            if (remain <= 0)
            {
                // Free training ends with a win when time is up; any other level has failed.
                if (SingletonMonoBehaviour<ScoreManager>.Instance.IsSuccess())
                {
                    MissionSucceed();
                }
                else
                {
                    MissionFail(new FailParm(FailedText.TimesUp));
                }
            }
        }
    }

    public void KillOneEnemy()
    {
        TotalDeadEnemyNum++;

        if (!isBegin || isSucceed || isFail)
        {
            return;
        }

        LevelLoader loader = SingletonScript<LevelLoader>.Instance;
        if (levelInfo.type == LevelType.TrainHP)
        {
            roundDeadNum++;
            if (roundDeadNum >= loader.TargetNum)
            {
                roundDeadNum = 0;
                loader.LoadTargets();
            }
        }
        else if (TotalDeadEnemyNum >= TotalEnemyNum)
        {
            MissionSucceed();
        }
        else if (levelInfo.type == LevelType.ZombieMode)
        {
            roundDeadNum++;
            if (roundDeadNum >= loader.NumEnemyOfWave(waveIdx))
            {
                roundDeadNum = 0;
                waveIdx++;
                StartCoroutine(NextWaveC(waveIdx));
            }
        }
    }

    /// <summary>
    /// The next wave comes a moment after the last kill, once that death has been handled.
    /// </summary>
    IEnumerator NextWaveC(int wave)
    {
        yield return new WaitForSeconds(1f);

        if (!isFail)
        {
            SingletonScript<LevelLoader>.Instance.LoadWaveOfEnemy(wave);
        }
    }

    void MissionSucceed()
    {
        isSucceed = true;
        SuccessUseTimeSec = usedTime;
        SingletonScript<GameLoop>.Instance.Win();
    }

    /// <summary>
    /// Only the first failure counts, and none once the level is won.
    /// </summary>
    public void MissionFail(FailParm parm)
    {
        if (isSucceed || isFail)
        {
            return;
        }

        isFail = true;
        FailInfo = parm;
        SingletonScript<GameLoop>.Instance.Lose();
    }

    public bool IsBegin()
    {
        return isBegin;
    }

    public bool IsSucceed()
    {
        return isSucceed;
    }

    public bool IsFail()
    {
        return isFail;
    }
}
