/*
 * Code-behind for a ticket selection bar hosted in a window. Confirm sets the result to Yes and
 * closes; Cancel only closes. While loaded, it handles the host window's Closing event. On any
 * close that was not confirmed, it sets the selector's current ticket on the page view model to
 * null, so an unconfirmed selection is dropped.
 */
using PeltaLin.TicketModule.ViewModels;
using PeltaLin.UIKit.Controls;
using System.Windows;
using System.Windows.Controls;
using MessageBoxResult = PeltaLin.UIKit.Controls.MessageBoxResult;

namespace PeltaLin.TicketModule.Views
{
    public partial class SelectTicketBarView
    {
        private Window _window;

        private MessageBoxResult DialogResult;

        public SelectTicketBarView()
        {
            InitializeComponent();
        }

        protected override void OnLoaded()
        {
            base.OnLoaded();
            _window = Window.GetWindow(this);
            if (_window != null)
            {
                // Unsubscribing before subscribing prevents a second handler if the control loads
                // again in the same window.
                _window.Closing -= WindowClosingHandler;
                _window.Closing += WindowClosingHandler;
            }
        }

        protected override void OnUnloaded()
        {
            base.OnUnloaded();
            if (_window != null)
            {
                _window.Closing -= WindowClosingHandler;
                _window = null;
            }
        }

        private void WindowClosingHandler(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (DialogResult != MessageBoxResult.Yes && TicketPageViewModel?.CurrentTicketSelector != null)
            {
                TicketPageViewModel.CurrentTicketSelector.CurrentTicket = null;
            }
        }

        private void ConfirmClick(object sender, RoutedEventArgs e)
        {
            DialogResult = MessageBoxResult.Yes;
            CloseWindow();
        }

        private void CancelClick(object sender, RoutedEventArgs e)
        {
            CloseWindow();
        }

        /// <summary>
        /// This is null when DataContext is not a TicketPageViewModel3, in which case closing
        /// leaves the selection untouched.
        /// </summary>
        private TicketPageViewModel3 TicketPageViewModel => DataContext as TicketPageViewModel3;
    }
}
