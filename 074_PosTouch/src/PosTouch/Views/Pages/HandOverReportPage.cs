/*
 * Builds the hand-over report page, which creates its own HandOverReportPageViewModel instead of
 * taking one and renders HandOverReportLayout inside an ElementHostView.
 */
using System.Windows;
using PeltaLin.UIKit;
using PosTouch.ViewModels.HandOverReportPage;
using PosTouch.Views.ChildViews.HandOverReportPage;
using System.Windows.Forms.Integration;

namespace PosTouch.Views.Pages
{
    internal class HandOverReportPage : BaseWinFormPage<ElementHostView>
    {
        public HandOverReportPage()
            :base(true)
        {
            FormSize = new System.Drawing.Size(1024, 768);
            // Matches the window state of ShoppingcartPage.Current when one exists; with no
            // current shopping-cart page it falls back to Maximized.
            WindowState = ShoppingcartPage.Current?.WindowState ?? System.Windows.Forms.FormWindowState.Maximized;
            PageViewModel = new HandOverReportPageViewModel();
        }

        public override ElementHostView RenderPageView()
        {
            return new ElementHostView(new HandOverReportLayout());
        }
    }
}
