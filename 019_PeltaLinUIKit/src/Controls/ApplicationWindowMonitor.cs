/*
 * Pairs a WPF window monitor for the current application with a Windows Forms monitor, and
 * forwards both kinds of activation change to overridable hooks. Each monitor's deactivation
 * callback calls the other's deactivation method, so leaving a form also resets the window side,
 * and leaving a window resets the form side.
 */
using System;
using System.Windows;
using System.Windows.Forms;

namespace PeltaLin.UIKit.Controls
{
    public class ApplicationWindowMonitor
    {
        private WindowMonitor _windowMonitor;

        private FormMonitor _formMonitor;

        public ApplicationWindowMonitor(Predicate<Window> windowFilter = null, Predicate<Form> formFilter = null)
        {
            _windowMonitor = new WindowMonitor(System.Windows.Application.Current, windowFilter)
            {
                OnWindowDeactivatedCallback = () =>
                {
                    // The null-conditional covers this callback running before the form monitor
                    // below is assigned.
                    _formMonitor?.OnFormDeactivated();
                }
            };

            _windowMonitor.ActiveWindowChanged += WindowMonitorActiveWindowChanged;

            _formMonitor = new FormMonitor(formFilter)
            {
                OnFormDeactivatedCallback = () =>
                {
                    _windowMonitor?.OnWindowDeactivated();
                }
            };

            _formMonitor.ActiveFormChanged += FormMonitorActiveFormChanged;
        }

        private void FormMonitorActiveFormChanged(object sender, ActiveFormChangedEventArgs e)
        {
            OnActiveFormChanged(e.OldForm, e.NewForm);
        }

        private void WindowMonitorActiveWindowChanged(object sender, ActiveWindowChangedEventArgs e)
        {
            OnActiveWindowChanged(e.OldWindow, e.NewWindow);
        }

        /// <summary>
        /// Empty hooks for subclasses to override; the two forwarding handlers above call them.
        /// </summary>
        protected virtual void OnActiveFormChanged(Form oldForm, Form newForm)
        {
        }

        protected virtual void OnActiveWindowChanged(Window oldWindow, Window newWindow)
        {
        }
    }
}
