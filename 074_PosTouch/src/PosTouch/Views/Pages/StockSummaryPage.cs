/*
 * Shows the stock summary in a 1024×768 normal-state form bound to the given
 * StockSummaryViewModel; RenderPageView returns a fresh StockSummaryLayout that serves directly as
 * the page view.
 */
using System.Windows;
using PeltaLin.UIKit;
using PosTouch.ViewModels.ProductOffice.StockEidtDomain;
using PosTouch.Views.ChildViews.ProductOffice.RestaurantVersion.Stock;

namespace PosTouch.Views.Pages
{
    internal class StockSummaryPage : BaseWinFormPage<StockSummaryLayout>
    {
        public StockSummaryPage(StockSummaryViewModel model) : base(true)
        {
            this.FormSize = new System.Drawing.Size(1024, 768);
            this.WindowState = System.Windows.Forms.FormWindowState.Normal;
            PageViewModel = model;
        }

        public override StockSummaryLayout RenderPageView()
        {
            return new StockSummaryLayout();
        }
    }
}
