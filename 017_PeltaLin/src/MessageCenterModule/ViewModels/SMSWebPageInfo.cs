/*
 * Builds web page info for the SMS service, placing the given width and height into the browser
 * window content settings.
 */
using PeltaLin.UIKit.Controls;

namespace PeltaLin.MessageCenterModule.ViewModels
{
    class SMSWebPageInfo : UIKit.Controls.WebPageInfo
    {
        public SMSWebPageInfo(string requestURL, double browserWidth, double browserHeight):base(requestURL, new UIKit.Controls.BrowserWindowSettings() { ContentWidth=browserWidth, ContentHeight=browserHeight })
        {

        }
    }
}
