using System;
using System.Windows;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// NavigationWindowEx's loading view and OnClosed hook, as WindowEx has them (the payment module's
    /// PaymentProcessWindow shows its waiting notices in LoadingView and unregisters its paying order in
    /// OnClosed). The loading view lies over the window's page presenter, so it stays as pages change.
    /// </summary>
    public partial class NavigationWindowEx
    {
        private readonly LoadingView _loadingView = new LoadingView();
        private bool _overlayAttached;

        // Called from the constructor (NavigationWindowEx.Managed.cs).
        private void InitLoadingView()
        {
            _loadingView.Presenter.Visibility = Visibility.Collapsed;
            Loaded += (s, e) => AttachOverlay();
        }

        public LoadingView LoadingView => _loadingView;

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            OnClosed();
        }

        /// <summary>
        /// Runs after the window has closed.
        /// </summary>
        protected virtual void OnClosed()
        {
        }

        private void AttachOverlay()
        {
            if (_overlayAttached)
                return;
            var presenter = GetTemplateChild("PART_NavWinCP") as UIElement ?? Content as UIElement;
            _overlayAttached = OverlayAdorner.Attach(presenter, _loadingView.Presenter) != null;
        }
    }
}
