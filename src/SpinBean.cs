/// <summary>
/// One row of the Spin table: a prize slot of the wheel.
/// </summary>
public class SpinBean
{
    public string StringID;
    public string Type;
    public string ItemID;
    public int MinAmount;
    public int MaxAmount;
    public string Probability;
    public int IsInflation;
}
