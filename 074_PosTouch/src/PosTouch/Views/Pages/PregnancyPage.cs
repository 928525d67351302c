/*
 * Shows pregnancy information in a short 360x153 normal-state page bound to a
 * BabyFunctionSelectViewModel, shared in type with the edit page; each render wraps a new
 * PregnancyView.
 */
using System.Windows.Forms;
using PosTouch.ViewModels.Baby;
using PosTouch.Views.ChildViews.Baby;

namespace PosTouch.Views.Pages
{
    internal class PregnancyPage : BaseWinFormPage<ElementHostView>
    {
        public PregnancyPage(BabyFunctionSelectViewModel viewModel) : base(true)
        {
            FormSize = new System.Drawing.Size(360, 153);
            WindowState = FormWindowState.Normal;
            PageViewModel = viewModel;
        }

        public override ElementHostView RenderPageView()
        {
            return new ElementHostView(new PregnancyView());
        }
    }
}
