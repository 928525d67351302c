using PosTouch.Views.ChildViews.WebView;

namespace PosTouch.Views.Pages
{
    /// <summary>
    /// A page that shows a web address in PeltaLinWebView (GoToProductSortH5Page opens the
    /// back-office address in it). Held in no part; written from its callers.
    /// </summary>
    public class WebViewPage : BaseWinFormPage<PeltaLinWebView>
    {
        public WebViewPage(string address, bool isDialog) : base(isDialog)
        {
            PageViewModel = new PeltaLinWebViewModel { CurrentPage = this, OpenUrl = address };
        }

        public override PeltaLinWebView RenderPageView()
        {
            return new PeltaLinWebView();
        }
    }
}
