/*
 * Shows the request summary in a form that starts maximized, with 1080×768 as its set size, bound
 * to the given RequestSummaryViewModel; RenderPageView creates a new RequestSummaryLayout each
 * time.
 */
using System.Windows;
using PeltaLin.UIKit;
using System.Windows.Forms.Integration;
using PosTouch.ViewModels.ProductOffice.EditDomain;
using PosTouch.Views.ChildViews.ProductOffice.RestaurantVersion.Request;

namespace PosTouch.Views.Pages
{
    internal class RequestSummaryPage : BaseWinFormPage<RequestSummaryLayout>
    {
        public RequestSummaryPage(RequestSummaryViewModel model) :base(true)
        {
            this.FormSize = new System.Drawing.Size(1080, 768);
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            PageViewModel = model;
        }

        public override RequestSummaryLayout RenderPageView()
        {
            return new RequestSummaryLayout();
        }
    }
}
