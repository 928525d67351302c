/*
 * Opens pet adding in a 560x640 page fixed to normal window state, binding the given
 * PetAddViewModel and creating a new PetAddView inside an ElementHostView on every render call.
 */
using System.Windows.Forms;
using PosTouch.ViewModels.Pet;
using PosTouch.Views.ChildViews.Pet;

namespace PosTouch.Views.Pages
{
    internal class PetAddPage : BaseWinFormPage<ElementHostView>
    {
        public PetAddPage(PetAddViewModel petAddViewModel) : base(true)
        {
            FormSize = new System.Drawing.Size(560, 640);
            WindowState = FormWindowState.Normal;
            PageViewModel = petAddViewModel;
        }

        public override ElementHostView RenderPageView()
        {
            return new ElementHostView(new PetAddView());
        }
    }
}
