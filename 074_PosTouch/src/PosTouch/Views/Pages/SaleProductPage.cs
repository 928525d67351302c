/*
 * Opens the sale product view, taken from the hand-over report namespaces, as a 660×620
 * normal-state form around the supplied SaleProductViewModel, wrapping a new SaleProductView in an
 * ElementHostView.
 */
using System.Windows;
using PeltaLin.UIKit;
using PosTouch.ViewModels.HandOverReportPage;
using PosTouch.Views.ChildViews.HandOverReportPage;
using System.Windows.Forms.Integration;

namespace PosTouch.Views.Pages
{
    internal class SaleProductPage : BaseWinFormPage<ElementHostView>
    {
        public SaleProductPage(SaleProductViewModel model) :base(true)
        {           
            this.FormSize = new System.Drawing.Size(660, 620);
            this.WindowState = System.Windows.Forms.FormWindowState.Normal;
            PageViewModel = model;
        }

        public override ElementHostView RenderPageView()
        {
            return new ElementHostView(new SaleProductView());
        }
    }
}
