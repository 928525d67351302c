namespace PosTouch.Views.ChildViews.WebView
{
    /// <summary>
    /// The web view of the till's back-office pages (GoToProductSortH5Page, WebViewPage): the browser
    /// view of PeltaLinWebViewWithoutFormStyle. Held in no part; written from its callers.
    /// </summary>
    public class PeltaLinWebView : PeltaLinWebViewWithoutFormStyle
    {
    }
}
