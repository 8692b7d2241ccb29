/// <summary>
/// One row of the Tutorial table: a menu tutorial step.
/// </summary>
public class TutorialBean
{
    public int Order;
    public int Step;
    public int ResetStep;
    public string Event;
}
