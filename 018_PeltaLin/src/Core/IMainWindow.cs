/*
 * Positions a WinForms Form or a WPF Window relative to the application's main window.
 */
namespace PeltaLin.Core
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Interop;

    public interface IMainWindow
    {
        void WindowStartupLocationWithMainWindow(System.Windows.Forms.Form form);
        void WindowStartupLocationWithMainWindow(Window window);
    }
}
