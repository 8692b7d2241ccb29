/// <summary>
/// One row of the PlayingTutor table: a tutorial step inside a level.
/// </summary>
public class PlayingTutorBean
{
    public int Level;
    public int Order;
    public int Step;
    public string Panel;
    public string Button;
    public string BlinkButton;
    public string Action;
    public string Dialogue;
    public string WaitNextSignal;
    public float AutoNextStepSec;
}
