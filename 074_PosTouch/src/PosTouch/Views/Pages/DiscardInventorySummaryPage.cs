/*
 * Shows the discard-inventory summary in a 1024×768 form kept in normal state rather than
 * maximized, bound to the supplied view model, with a new DiscardInventorySummaryLayout from each
 * RenderPageView call.
 */
using System.Windows;
using PeltaLin.UIKit;
using PosTouch.ViewModels.ProductOffice.EditDomain;
using PosTouch.Views.ChildViews.ProductOffice.RestaurantVersion.DiscardInventory;

namespace PosTouch.Views.Pages
{
    internal class DiscardInventorySummaryPage : BaseWinFormPage<DiscardInventorySummaryLayout>
    {
        /// <summary>
        /// Passes false to the base constructor, as CustomerSearchPage and PriceScheduleSummaryPage
        /// do, while most other pages here pass true.
        /// </summary>
        public DiscardInventorySummaryPage(DiscardInventorySummaryViewModel model) 
            : base(false)
        {
            this.FormSize = new System.Drawing.Size(1024, 768);
            this.WindowState = System.Windows.Forms.FormWindowState.Normal;
            PageViewModel = model;
        }

        public override DiscardInventorySummaryLayout RenderPageView()
        {
            return new DiscardInventorySummaryLayout();
        }
    }
}
