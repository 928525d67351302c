using System;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// Address and content size of a page opened in a WebViewWindow.
    /// </summary>
    public class WebPageInfo
    {
        public WebPageInfo(string requestURL, double contentWidth, double contentHeight)
        {
            if (string.IsNullOrEmpty(requestURL))
            {
                throw new ArgumentException();
            }
            RequestURL = requestURL;
            ContentWidth = contentWidth;
            ContentHeight = contentHeight;
        }

        public string RequestURL { get; }
        public double ContentWidth { get; }
        public double ContentHeight { get; }
    }
}
