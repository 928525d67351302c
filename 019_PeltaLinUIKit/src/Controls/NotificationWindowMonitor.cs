/*
 * Watches which application window becomes active, ignoring notification host windows. When a
 * modal form or window takes focus while the owner window is disabled, it calls
 * NotificationService.HiddenAndAutoStart. OwnerHandle must be set beforehand for the owner check
 * to work.
 */
using PeltaLin.UIKit.Common;
using PeltaLin.UIKit.Util;
using System.Windows;
using System.Windows.Forms;

namespace PeltaLin.UIKit.Controls
{
    internal class NotificationWindowMonitor : ApplicationWindowMonitor
    {
        /// <summary>
        /// The predicate given to the base excludes every NotificationHostWindow from monitoring.
        /// </summary>
        public NotificationWindowMonitor() :
            base(win => !(win is NotificationHostWindow))
        { }

        public System.IntPtr OwnerHandle
        {
            get;
            set;
        }

        protected override void OnActiveFormChanged(Form oldForm, Form newForm)
        {
            System.Diagnostics.Debug.WriteLine("OnActiveFormChanged: " + oldForm + "==>" + newForm);

            if (newForm != null)
            {
                // Activating the owner form itself never triggers hiding; with OwnerHandle at zero
                // this check is skipped.
                if (OwnerHandle != System.IntPtr.Zero && newForm.Handle == OwnerHandle)
                {
                    return;
                }

                if (WindowUtility.IsModalWindow(newForm.Handle) && !NativeMethods.IsWindowEnabled(OwnerHandle))
                {
                    NotificationService.HiddenAndAutoStart();
                }
            }
        }

        protected override void OnActiveWindowChanged(Window oldWindow, Window newWindow)
        {
            if (newWindow != null)
            {
                // The WPF path has no owner-handle check, only the modal and disabled-owner test.
                if (WindowUtility.IsModalWindow(newWindow.GetHandle()) && !NativeMethods.IsWindowEnabled(OwnerHandle))
                {
                    NotificationService.HiddenAndAutoStart();
                }
            }
        }
    }
}
