/*
 * Opens pregnancy editing in a 360x328 normal-state page bound to a BabyFunctionSelectViewModel,
 * the same model type the pregnancy page uses; each render creates a new PregnancyEditView
 * wrapper.
 */
using System.Windows.Forms;
using PosTouch.ViewModels.Baby;
using PosTouch.Views.ChildViews.Baby;

namespace PosTouch.Views.Pages
{
    internal class PregnancyEditPage : BaseWinFormPage<ElementHostView>
    {
        public PregnancyEditPage(BabyFunctionSelectViewModel viewModel) : base(true)
        {
            FormSize = new System.Drawing.Size(360, 328);
            WindowState = FormWindowState.Normal;
            PageViewModel = viewModel;
        }

        public override ElementHostView RenderPageView()
        {
            return new ElementHostView(new PregnancyEditView());
        }
    }
}
