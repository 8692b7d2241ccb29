/*
 * Minimal contract for a UI element that can be shown and closed.
 */
namespace brinenor.ui
{
    public interface IWidget
    {
        void Show();

        void Close();
    }
}
