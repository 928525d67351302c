/*
 * Closes the running on-screen keyboard when a modal window becomes active, for both Windows Forms
 * forms and WPF windows. The base monitor receives a predicate that is false for
 * ScreenKeyboardWindow instances.
 */
using System.Windows;
using System.Windows.Forms;

using PeltaLin.UIKit.Util;

namespace PeltaLin.UIKit.Controls
{
    public class ScreenKeyboardWindowMonitor : ApplicationWindowMonitor
    {
        public ScreenKeyboardWindowMonitor()
            : base(win => !(win is ScreenKeyboardWindow), null)
        {

        }

        protected override void OnActiveFormChanged(Form oldForm, Form newForm)
        {
            if (newForm != null)
            {
                // Only modal targets close the keyboard. Activating a non-modal window leaves it
                // running.
                if (WindowUtility.IsModalWindow(newForm.Handle))
                {
                    if (ScreenKeyboard.IsRunning)
                    {
                        ScreenKeyboard.Close();
                    }
                }
            }
        }

        protected override void OnActiveWindowChanged(Window oldWindow, Window newWindow)
        {
            if (newWindow != null)
            {
                if (WindowUtility.IsModalWindow(Extensions.GetHandle(newWindow)))
                {
                    if (ScreenKeyboard.IsRunning)
                    {
                        ScreenKeyboard.Close();
                    }
                }
            }
        }
    }
}
