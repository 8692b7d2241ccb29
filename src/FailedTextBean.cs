/// <summary>
/// One row of the FailedText table.
/// </summary>
public class FailedTextBean
{
    public string StringID;
    public string MissionType;
    public string FailedType;
    public string Text;
}
