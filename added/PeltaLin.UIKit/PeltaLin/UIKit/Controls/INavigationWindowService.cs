using System.Windows;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// The window a WindowPage is shown in.
    /// </summary>
    public interface INavigationWindowService
    {
        Window CurrentWindow { get; }

        bool IsWindowClosed { get; }

        void CloseWindow();
    }
}
