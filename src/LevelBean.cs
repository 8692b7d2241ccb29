/// <summary>
/// One row of the Level table.
/// </summary>
public class LevelBean
{
    /// <summary>
    /// Numbering starts at 1, so each name casts to its own number: (int)Level.Five is 5.
    /// </summary>
    public enum Level { One = 1, Two, Three, Four, Five }

    public int LevelID;
    public int Order;
    public string MissionType;
    public string Map;
    public int TimeSec;
    public int FixPos;
    public int PlayerPos;
    public string EnemyPos;
    public string EnemyNum;
    public double EnemeyHPRatio;
    public double EnemyAttack;
    public double EnemyHitRate;
    public string MissionTarget;
    public int EnemyWave;
    public int EnemyAI;
    public int PowerYellow;
    public int PowerGreen;
    public int EnergyCost;
    public int NumReward;
    public double CashRewardRatio;
    /// <summary>
    /// This field is a float, while EnemeyHPRatio and CashRewardRatio are doubles. Arithmetic that
    /// mixes them is done in double.
    /// </summary>
    public float EasyModeCostRatio;
    public int Star1Kill;
    public int Star2Secs;
    public int Star3Headshots;
}
