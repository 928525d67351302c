using PosTouch.ViewModels;

namespace PosTouch.Views.ChildViews.WebView
{
    /// <summary>
    /// View model of the till's web pages with a title bar (back-office and advertisement pages,
    /// GoToAdvertisementH5BroswerView, PeltaLinWebView). Held in no part; written from its callers.
    /// </summary>
    public class PeltaLinWebViewModel : WebViewPageViewModel
    {
    }
}
