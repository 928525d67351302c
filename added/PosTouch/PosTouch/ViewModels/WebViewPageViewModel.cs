using Xilium.CefGlue.Wrapper;

namespace PosTouch.ViewModels
{
    /// <summary>
    /// View model of a page that shows a web page in the browser control (074 WebView views): the
    /// address to open (the view opens or navigates on each change) and the handler of the page's
    /// queries. Held in no part; written from its views.
    /// </summary>
    public class WebViewPageViewModel : BaseWinFormViewModel<WebViewPageViewModel>
    {
        private string openUrl;

        public WebViewPageViewModel()
        {
            WebJsHandler = new WebJsHandler();
        }

        /// <summary>
        /// The address the view's browser shows.
        /// </summary>
        public string OpenUrl
        {
            get { return openUrl; }
            set
            {
                openUrl = value;
                NotifyPropertyChanged(nameof(OpenUrl));
            }
        }

        /// <summary>
        /// Answers the page's queries (set on the browser with SetHandler).
        /// </summary>
        public CefMessageRouterBrowserSide.Handler WebJsHandler { get; set; }
    }
}
