/*
 * Opens baby-adding as a fixed 560x640 page in normal window state, binding the supplied
 * BabyAddViewModel and returning a fresh BabyAddView wrapped in an ElementHostView each time the
 * view is rendered.
 */
using System.Windows.Forms;
using PosTouch.ViewModels.Baby;
using PosTouch.Views.ChildViews.Baby;

namespace PosTouch.Views.Pages
{
    internal class BabyAddPage : BaseWinFormPage<ElementHostView>
    {
        public BabyAddPage(BabyAddViewModel babyAddViewModel) : base(true)
        {
            FormSize = new System.Drawing.Size(560, 640);
            WindowState = FormWindowState.Normal;
            PageViewModel = babyAddViewModel;
        }

        public override ElementHostView RenderPageView()
        {
            return new ElementHostView(new BabyAddView());
        }
    }
}
