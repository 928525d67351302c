/*
 * Minimal input control contract: focus it, clear its text, select all.
 */
namespace PeltaLin
{
    public interface IInputElement
    {
        void Focus();
        void ClearText();
        void SelectAll();
    }
}
