/// <summary>
/// One row of the BossLevelReward table: the reward for first winning a level.
/// </summary>
public class BossLevelRewardBean
{
    public int LevelID;
    public int NumCash;
    public int NumGold;
    public int NumReward3;
    public string Reward3Type;
    public string CompletionText;
}
