/*
 * Builds a WebPageInfo from a request URL and window settings.
 */
using PeltaLin.UIKit.Controls;

namespace PeltaLin.Domain.Objects
{
    public delegate WebPageInfo CreateWebPageInfoCallback(string requestURL, BrowserWindowSettings browserWindowSettings);
}
