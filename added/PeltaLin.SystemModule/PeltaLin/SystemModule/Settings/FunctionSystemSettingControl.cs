using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.SystemModule.Settings
{
    /// <summary>
    /// The settings control of a function entry; it raises SettingChangedEvent (bubbling, with
    /// SystenSettingChangedRoutedEventArgs) when a setting item's value is changed.
    /// </summary>
    public class FunctionSystemSettingControl : Control
    {
        public static readonly RoutedEvent SettingChangedEvent = EventManager.RegisterRoutedEvent(
            "SettingChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(FunctionSystemSettingControl));

        public event RoutedEventHandler SettingChanged
        {
            add { AddHandler(SettingChangedEvent, value); }
            remove { RemoveHandler(SettingChangedEvent, value); }
        }
    }
}
