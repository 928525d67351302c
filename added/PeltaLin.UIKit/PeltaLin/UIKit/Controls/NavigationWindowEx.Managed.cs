using System.ComponentModel;
using System.Windows.Navigation;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// The hooks the window manager's pooled window (ManagedNavigationWindow) overrides: closing,
    /// navigating and page-loaded steps, the session id of a showing, and clearing the history.
    /// </summary>
    public partial class NavigationWindowEx
    {
        public NavigationWindowEx()
        {
            InitLoadingView();
            this.Navigating += (s, e) => OnNavigating(e);
            this.LoadCompleted += (s, e) => OnLoadPageCompleted(e);
        }

        /// <summary>
        /// Id of the current showing of the window.
        /// </summary>
        public string SessiongId { get; set; }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            OnClosingCore(e);
        }

        protected virtual void OnClosingCore(CancelEventArgs e)
        {
        }

        protected virtual void OnNavigating(NavigatingCancelEventArgs e)
        {
        }

        protected virtual void OnLoadPageCompleted(NavigationEventArgs e)
        {
        }

        /// <summary>
        /// Removes every back entry of the journal.
        /// </summary>
        public void ClearNavigationHistory()
        {
            while (this.CanGoBack)
            {
                if (this.RemoveBackEntry() == null) break;
            }
        }
    }
}
