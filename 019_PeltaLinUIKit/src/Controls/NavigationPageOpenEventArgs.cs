/*
 * Routed event data that carries a settings page configuration, which only this assembly can set.
 */
using System.Windows;

namespace PeltaLin.UIKit.Controls
{
    public class NavigationPageOpenEventArgs : RoutedEventArgs
    {
        public NavigationPageOpenEventArgs(RoutedEvent routedEvent) : base(routedEvent)
        {
        }

        public SystemSettingPageConfig SystemSettingPageConfig { get; internal set; }
    }
}
