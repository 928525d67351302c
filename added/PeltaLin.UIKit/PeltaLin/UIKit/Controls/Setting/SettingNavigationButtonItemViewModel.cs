using System;
using System.Windows.Input;
using PeltaLin.Core;

namespace PeltaLin.UIKit.Controls.Setting
{
    /// <summary>
    /// The button of a navigation line (template "NavigationButton"): its command opens the page
    /// the line leads to.
    /// </summary>
    public class SettingNavigationButtonItemViewModel : SystemSettingItemChildViewModel
    {
        public SettingNavigationButtonItemViewModel(string caption, Action open)
        {
            Type = "NavigationButton";
            Caption = caption;
            Command = new ActionCommand(() => IsEnabled && (Parent?.IsEnabled ?? true), () => open?.Invoke());
        }

        public ICommand Command { get; }
    }
}
