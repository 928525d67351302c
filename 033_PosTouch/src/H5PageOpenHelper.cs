/*
 * Opens back-office web pages inside an in-app browser window rather than an external browser. A
 * site path is first turned into a full address by the system services; if that fails, the
 * returned error appears in a centered message box and no window opens. Otherwise the address goes
 * to a maximized web view window tied to the menu owner handle.
 */
using System.Windows;
using System.Windows.Forms;
using PeltaLin;
using PeltaLin.Infrastructure;
using PeltaLin.Domain.Services;
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;

namespace PosTouch
{
    internal static class H5PageOpenHelper
    {
        internal static void OpenStockTakingHistory()
        {
            // The window title is passed through Localize before being shown.
            OpenManageSitePage("/ClientFrame/Inventory/StockTakingHistory", "盘点历史".Localize());
        }

        internal static void OpenManageSitePage(string remotePath, string title)
        {
            string err;
            string address;
            var svc = ObjectsContainer.GetObject<ISystemServices>(false);
            // The remote path is resolved to a full address here, and the same call fills err when
            // it fails.
            if (!svc.GotoManageSiteWithoutOpenBrowser(out err, out address, remotePath))
            {
                AppMessageBox.Show(err, FormStartPosition.CenterScreen, (Form)null);
                return;
            }
            OpenWebPage(address, title);
        }

        internal static void OpenWebPage(string address, string title)
        {
            // The same owner handle is passed both in the window settings and to OpenBrowser
            // itself.
            var owner = MenuRegisterManager.GetOwnerHandle();
            PeltaLin.UIKit.Controls.WebViewWindow.OpenBrowser(new WebPageInfo(address, new BrowserWindowSettings
            {
                Title = title, Width = 1024, Height = 768, WindowState = System.Windows.WindowState.Maximized, WindowStartupLocation = PeltaLin.UIKit.Controls.PeltaLinWindowStartupLocation.CenterScreen, OwnerHandle = owner
            }), owner, PeltaLin.UIKit.Controls.PeltaLinWindowStartupLocation.CenterScreen);
        }
    }
}
