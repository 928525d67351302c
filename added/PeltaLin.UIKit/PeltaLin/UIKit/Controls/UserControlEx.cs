using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// User control that passes its Loaded and Unloaded events to the overridable OnLoaded and
    /// OnUnloaded.
    /// </summary>
    public class UserControlEx : UserControl
    {
        public UserControlEx()
        {
            Loaded += UserControlExLoaded;
            Unloaded += UserControlExUnloaded;
        }

        private void UserControlExLoaded(object sender, RoutedEventArgs e)
        {
            OnLoaded();
        }

        private void UserControlExUnloaded(object sender, RoutedEventArgs e)
        {
            OnUnloaded();
        }

        protected virtual void OnLoaded()
        {
        }

        protected virtual void OnUnloaded()
        {
        }
    }
}
