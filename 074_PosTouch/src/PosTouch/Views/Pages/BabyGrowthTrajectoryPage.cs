/*
 * Shows the growth trajectory in a small 360x260 page in normal window state, bound to a
 * BabyDetailViewModel, the same model type the detail page binds; each render wraps a new
 * BabyGrowthTrajectoryView in an ElementHostView.
 */
using System.Windows.Forms;
using PosTouch.ViewModels.Baby;
using PosTouch.Views.ChildViews.Baby;

namespace PosTouch.Views.Pages
{
    internal class BabyGrowthTrajectoryPage : BaseWinFormPage<ElementHostView>
    {
        public BabyGrowthTrajectoryPage(BabyDetailViewModel babyDetailViewModel ) : base(true)
        {
            FormSize = new System.Drawing.Size(360, 260);
            WindowState = FormWindowState.Normal;
            PageViewModel = babyDetailViewModel;
        }

        public override ElementHostView RenderPageView()
        {
            return new ElementHostView(new BabyGrowthTrajectoryView());
        }
    }
}
