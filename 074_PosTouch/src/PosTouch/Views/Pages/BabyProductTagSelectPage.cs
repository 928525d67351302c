/*
 * Presents product tag selection in a 440x480 page in normal window state, bound to a
 * BabyAddViewModel, the same model type the baby-add page takes; each render returns a new
 * BabyProductTagSelectView inside an ElementHostView.
 */
using System.Windows.Forms;
using PosTouch.ViewModels.Baby;
using PosTouch.Views.ChildViews.Baby;

namespace PosTouch.Views.Pages
{
    internal class BabyProductTagSelectPage : BaseWinFormPage<ElementHostView>
    {
        public BabyProductTagSelectPage(BabyAddViewModel babyAddViewModel) : base(true)
        {
            FormSize = new System.Drawing.Size(440, 480);
            WindowState = FormWindowState.Normal;
            PageViewModel = babyAddViewModel;
        }

        public override ElementHostView RenderPageView()
        {
            return new ElementHostView(new BabyProductTagSelectView());
        }
    }
}
