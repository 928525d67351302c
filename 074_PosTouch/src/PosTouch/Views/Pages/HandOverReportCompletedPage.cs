/*
 * Opens the completed hand-over report view as a small 400×200 normal-state form around the
 * supplied view model, with RenderPageView wrapping a HandOverReportCompletedView in an
 * ElementHostView.
 */
using System.Windows;
using PeltaLin.UIKit;
using PosTouch.ViewModels.HandOverReportPage;
using PosTouch.Views.ChildViews.HandOverReportPage;
using System.Windows.Forms.Integration;

namespace PosTouch.Views.Pages
{
    internal class HandOverReportCompletedPage : BaseWinFormPage<ElementHostView>
    {
        public HandOverReportCompletedPage(HandOverReportCompletedViewModel viewModel)
        :base(true)
        {
            this.FormSize = new System.Drawing.Size(400, 200);
            this.WindowState = System.Windows.Forms.FormWindowState.Normal;
            PageViewModel = viewModel;
        }

        public override ElementHostView RenderPageView()
        {
            // A new view is made on every call; none is cached.
            return new ElementHostView(new HandOverReportCompletedView());
        }
    }
}
