/*
 * Shows a pet's details in a 560x640 normal-state page, with the supplied PetDetailViewModel as
 * its page model and a new PetDetailView wrapped in an ElementHostView on each render.
 */
using System.Windows.Forms;
using PosTouch.ViewModels.Pet;
using PosTouch.Views.ChildViews.Pet;

namespace PosTouch.Views.Pages
{
    internal class PetDetailPage : BaseWinFormPage<ElementHostView>
    {
        public PetDetailPage(PetDetailViewModel petAddViewModel) : base(true)
        {
            FormSize = new System.Drawing.Size(560, 640);
            WindowState = FormWindowState.Normal;
            PageViewModel = petAddViewModel;
        }

        public override ElementHostView RenderPageView()
        {
            return new ElementHostView(new PetDetailView());
        }
    }
}
