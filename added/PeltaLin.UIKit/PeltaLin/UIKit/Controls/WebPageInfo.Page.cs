using System;

namespace PeltaLin.UIKit.Controls
{
    public partial class WebPageInfo
    {
        /// <summary>
        /// A script the window runs in the page each time a document has loaded (a page's bridge to the
        /// program, as the bakery order's address picker sets it).
        /// </summary>
        public string DocumentLoadedScript { get; set; }

        /// <summary>
        /// Raised by CloseWebPage: the window showing the page closes.
        /// </summary>
        public event Action CloseRequested;

        /// <summary>
        /// Asks the window showing the page to close (a handler of the page's call has finished with it).
        /// </summary>
        public void CloseWebPage()
        {
            CloseRequested?.Invoke();
        }
    }
}
