using System;
using System.Windows.Input;
using PeltaLin.Core;

namespace PeltaLin.UIKit.Controls.Setting
{
    /// <summary>
    /// Button on a settings line; its command runs the click action with the line.
    /// </summary>
    public class SettingButtonItemViewModel : SystemSettingItemChildViewModel
    {
        public SettingButtonItemViewModel(string caption, Action<SystemSettingItemViewModel> click)
        {
            Type = "Button";
            Caption = caption;
            Command = new ActionCommand(() => IsEnabled, () => click?.Invoke(Parent));
        }

        public ICommand Command { get; }
    }
}
