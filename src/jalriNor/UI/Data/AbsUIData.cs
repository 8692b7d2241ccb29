/*
 * Base for the UI data classes, carrying only a name string field.
 */
namespace jalriNor.UI.Data
{
    public class AbsUIData
    {
        public string name;
    }
}
