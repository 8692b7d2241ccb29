/// <summary>
/// One row of the DailyBonus table: the gifts of one login day.
/// </summary>
public class DailyBonusBean
{
    public int Day;
    public string Reward1;
    public int nReward1;
    public string Reward2;
    public int nReward2;
}
