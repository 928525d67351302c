/*
 * Exposes a view command that hides the keyboard.
 */
using PeltaLin.Core;
using PosTouch.Views;

namespace PosTouch.ViewModels.Keyboards
{
    public interface IHideKeyboard
    {
        IViewCommand HideKeyboardCommand { get; }
    }
}
