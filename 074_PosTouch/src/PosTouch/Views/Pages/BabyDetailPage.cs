/*
 * Shows a baby's details in a 560x640 page in normal window state; the caller's
 * BabyDetailViewModel becomes the page view model, and each render call returns a new
 * BabyDetailView inside an ElementHostView.
 */
using System.Windows.Forms;
using PosTouch.ViewModels.Baby;
using PosTouch.Views.ChildViews.Baby;

namespace PosTouch.Views.Pages
{
    internal class BabyDetailPage : BaseWinFormPage<ElementHostView>
    {
        public BabyDetailPage(BabyDetailViewModel babyDetailViewModel ) : base(true)
        {
            FormSize = new System.Drawing.Size(560, 640);
            WindowState = FormWindowState.Normal;
            PageViewModel = babyDetailViewModel;
        }

        public override ElementHostView RenderPageView()
        {
            return new ElementHostView(new BabyDetailView());
        }
    }
}
