/*
 * Shows batch details at 560x600 in normal state, binding the caller's BatchDetailsViewModel and
 * returning a new BatchDetailsView wrapper on each render.
 */
using System.Windows.Forms;
using PosTouch.ViewModels.MessageCenter;
using PosTouch.Views.ChildViews.MessageCenter.QualityGuaranteePeriodRemind;

namespace PosTouch.Views.Pages
{
    internal class BatchDetailsPage : BaseWinFormPage<ElementHostView>
    {
        public BatchDetailsPage(BatchDetailsViewModel batchDetailsViewModel)
            : base(true)
        {
            FormSize = new System.Drawing.Size(560, 600);
            WindowState = FormWindowState.Normal;
            PageViewModel = batchDetailsViewModel;
            // CustomBackRender is set to true here, as on the hot-keys page, while the other pages
            // in this group leave it untouched.
            CustomBackRender = true;
        }

        public override ElementHostView RenderPageView()
        {
            return new ElementHostView(new BatchDetailsView());
        }
    }
}
