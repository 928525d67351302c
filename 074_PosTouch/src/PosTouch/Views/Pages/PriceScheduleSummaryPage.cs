/*
 * Shows the price schedule summary as a 1024×768 normal-state form bound to the given view model,
 * rendering PriceScheduleSummaryLayout directly rather than through an ElementHostView, and
 * passing false to its base constructor.
 */
using System.Windows;
using PeltaLin.UIKit;
using System.Windows.Forms.Integration;
using PosTouch.Views.ChildViews.Products.PriceSchedule;
using PosTouch.ViewModels.Products;

namespace PosTouch.Views.Pages
{
    internal class PriceScheduleSummaryPage : BaseWinFormPage<PriceScheduleSummaryLayout>
    {
        public PriceScheduleSummaryPage(PriceScheduleSummaryViewModel model) :base(false)
        {
            this.FormSize = new System.Drawing.Size(1024, 768);
            this.WindowState = System.Windows.Forms.FormWindowState.Normal;
            PageViewModel = model;
        }

        public override PriceScheduleSummaryLayout RenderPageView()
        {
            return new PriceScheduleSummaryLayout();
        }
    }
}
