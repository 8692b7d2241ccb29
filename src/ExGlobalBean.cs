/// <summary>
/// One row of the ExGlobal table: a named tuning value.
/// </summary>
public class ExGlobalBean
{
    public string StringID;
    public double Value;
}
