/// <summary>
/// One row of the Prop table: a shop item.
/// </summary>
public class PropBean
{
    public string StringID;
    public string Name;
    public string Description;
    public string PropType;
    public string CurrencyType;
    public int NumCurrency;
    public int NumItem;
    public int Attribute;
    public int IsHot;
}
