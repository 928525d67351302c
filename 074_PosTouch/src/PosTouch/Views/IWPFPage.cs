/*
 * WPF page: window size and state, nullable dialog result, current window, template selector, and
 * refreshing a property by name.
 */
using System.Windows;
using System.Windows.Controls;

namespace PosTouch.Views
{
    public interface IWPFPage : IPage
    {
        Size WindowSize { get; }

        WindowState WindowState { get; }

        bool? PageDialogResult { get; set; }

        Window CurrentWindow { get; set; }

        DataTemplateSelector PageViewSelector { get; set; }

        void RefreshProperty(string propertyName);
    }
}
