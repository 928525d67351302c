/*
 * Supplies fixed resource keys for the kit's picker windows, message boxes, toast presenter, popup
 * shadow, loading control and notification view. Each property builds a fresh ComponentResourceKey
 * from typeof(Template) and a dotted id string. WPF treats keys with the same type and id as
 * equal, so code and markup that reference the same property resolve the same resource. No state
 * is kept, and the properties can be read in any order.
 */
using System.Windows;

namespace PeltaLin.UIKit.Controls
{
    public static class DefaultStyle
    {
        public static ComponentResourceKey DateTimePickerWindow_SelectTime
        {
            get
            {
                // The id string must match the resource's key in markup character for character;
                // changing it here alone leaves lookups unresolved.
                return new ComponentResourceKey(typeof(Template), "PeltaLin.UIKit.DefaultStyle.DateTimePickerWindow.SelectTime");
            }
        }

        public static ComponentResourceKey DateTimePickerWindow_SelectDay
        {
            get
            {
                return new ComponentResourceKey(typeof(Template), "PeltaLin.UIKit.DefaultStyle.DateTimePickerWindow.SelectDay");
            }
        }

        public static ComponentResourceKey DateTimePickerWindow_SelectDayTime
        {
            get
            {
                return new ComponentResourceKey(typeof(Template), "PeltaLin.UIKit.DefaultStyle.DateTimePickerWindow.SelectDayTime");
            }
        }

        public static ComponentResourceKey MessageBox_OK
        {
            // The message box ids carry an extra Default segment before the button set, unlike the
            // picker ids above.
            get { return new ComponentResourceKey(typeof(Template), "PeltaLin.UIKit.DefaultStyle.MessageBox.Default.OK"); }
        }
        public static ComponentResourceKey MessageBox_OKCancel
        {
            get { return new ComponentResourceKey(typeof(Template), "PeltaLin.UIKit.DefaultStyle.MessageBox.Default.OKCancel"); }
        }

        public static ComponentResourceKey ToastPresenter
        {
            get { return new ComponentResourceKey(typeof(Template), "PeltaLin.UIKit.DefaultStyle.ToastPresenter.Default"); }
        }

        public static ComponentResourceKey MultiOptionsMessageBox
        {
            get { return new ComponentResourceKey(typeof(Template), "PeltaLin.UIKit.DefaultStyle.MultiOptionsMessageBox.Default"); }
        }
        
        public static ComponentResourceKey PopupShadow
        {
            get { return new ComponentResourceKey(typeof(Template), "PeltaLin.UIKit.DefaultStyle.PopupShadow.Default"); }
        }

        public static ComponentResourceKey LoadingControl
        {
            get { return new ComponentResourceKey(typeof(Template), "PeltaLin.UIKit.DefaultStyle.LoadingControl.Default"); }
        }

        public static ComponentResourceKey NotificationView
        {
            // Like every key here, each read returns a new instance, so compare keys with Equals
            // rather than by reference.
            get { return new ComponentResourceKey(typeof(Template), "PeltaLin.UIKit.DefaultStyle.NotificationView.Default"); }
        }
    }
}
