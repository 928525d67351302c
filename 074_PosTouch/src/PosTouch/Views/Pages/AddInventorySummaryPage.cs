/*
 * Defines the window page for the add-inventory summary: the constructor fixes a 1080×768 form
 * size, opens the form maximized and attaches the given view model, and RenderPageView builds a
 * fresh AddInventorySummaryLayout on each call.
 */
using System.Windows;
using PeltaLin.UIKit;
using PosTouch.ViewModels.ProductOffice.EditDomain;
using PosTouch.Views.ChildViews.ProductOffice.RestaurantVersion.AddInventory;

namespace PosTouch.Views.Pages
{
    internal class AddInventorySummaryPage : BaseWinFormPage<AddInventorySummaryLayout>
    {
        public AddInventorySummaryPage(AddInventorySummaryViewModel model) : base(true)
        {
            this.FormSize = new System.Drawing.Size(1080, 768);
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            PageViewModel = model;
        }

        public override AddInventorySummaryLayout RenderPageView()
        {
            return new AddInventorySummaryLayout();
        }
    }
}
