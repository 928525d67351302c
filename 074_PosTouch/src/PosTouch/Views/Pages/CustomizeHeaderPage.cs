/*
 * Shows CustomizeHeaderView in a 453×480 normal-state page bound to a RetailVersionGridViewModel.
 */
using System.Windows.Forms;

namespace PosTouch.Views.Pages
{
    class CustomizeHeaderPage :BaseWinFormPage<ElementHostView>
    {
        public CustomizeHeaderPage(RetailVersionGridViewModel model)
            : base(true)
        {
            FormSize = new System.Drawing.Size(453, 480);
            this.WindowState = FormWindowState.Normal;
            PageViewModel = model;
        }

        public override ElementHostView RenderPageView()
        {
            return new ElementHostView(new CustomizeHeaderView());
        }
    }
}
