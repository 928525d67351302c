using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// User control that passes its Loaded and Unloaded events to the overridable OnLoaded and
    /// OnUnloaded, and carries its own Toast and LoadingView (shown over its content).
    /// </summary>
    public class UserControlEx : UserControl
    {
        private readonly Toast _toast = new Toast();
        private readonly LoadingView _loadingView = new LoadingView();
        private OverlayAdorner _overlay;

        public UserControlEx()
        {
            _toast.Presenter.Visibility = Visibility.Collapsed;
            _loadingView.Presenter.Visibility = Visibility.Collapsed;
            Loaded += UserControlExLoaded;
            Unloaded += UserControlExUnloaded;
        }

        /// <summary>
        /// Loading view shown over the control's content.
        /// </summary>
        public LoadingView LoadingView => _loadingView;

        /// <summary>
        /// Toast shown over the control's content.
        /// </summary>
        public Toast Toast => _toast;

        public void ShowToast(string text)
        {
            _toast.Show(text);
        }

        private void UserControlExLoaded(object sender, RoutedEventArgs e)
        {
            if (_overlay == null)
            {
                _overlay = OverlayAdorner.Attach(Content as UIElement, _toast.Presenter, _loadingView.Presenter);
            }
            OnLoaded();
        }

        private void UserControlExUnloaded(object sender, RoutedEventArgs e)
        {
            OnUnloaded();
        }

        /// <summary>
        /// Closes the window the control is shown in (the payment module's password and SMS-code
        /// views close their dialog this way).
        /// </summary>
        public void CloseWindow()
        {
            Window.GetWindow(this)?.Close();
        }

        protected virtual void OnLoaded()
        {
        }

        protected virtual void OnUnloaded()
        {
        }
    }
}
