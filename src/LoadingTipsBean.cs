/// <summary>
/// One row of the LoadingTips table.
/// </summary>
public class LoadingTipsBean
{
    public string StringID;
    public int Weight;
    public string Text;
}
