/*
 * Opens the stock-in or transfer order page in a maximized browser window. Both entry points pass
 * a fixed return path and title to one shared routine. That routine asks
 * SelectProductRequestTemplatePage.Current for the address and returns quietly if none is given.
 * It opens the window under the owner handle from MenuRegisterManager.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;
using PosTouch.ViewModels;
using System.Windows;

namespace PosTouch.Views.Pages
{
    internal static class CloudTransferH5Helper
    {
        internal static void OpenAddInventoryOrderMode()
        {
            OpenOrderMode("/ClientFrame/CssStockFlow/StockFlowInMode", "进货");
        }

        internal static void OpenTransferOrderMode()
        {
            OpenOrderMode("/ClientFrame/CssStockFlow/OrderMode", "调货");
        }

        private static void OpenOrderMode(string returnUrl, string title)
        {
            string address;
            // A false result stops here, before the owner handle is fetched or any window is
            // created.
            if (!SelectProductRequestTemplatePage.Current.GetAddress(returnUrl, out address))
                return;

            var ownerHandle = MenuRegisterManager.GetOwnerHandle();
            WebViewWindow.OpenBrowser(new PeltaLinWebPageInfo(address,
                new BrowserWindowSettings()
                {
                    Title = title,
                    Width = 1024.0,
                    Height = 768.0,
                    WindowState = WindowState.Maximized,
                    WindowStartupLocation = PeltaLinWindowStartupLocation.CenterOwner,
                    OwnerHandle = ownerHandle,
                }),
                ownerHandle,
                PeltaLinWindowStartupLocation.CenterOwner);
        }
    }
}
