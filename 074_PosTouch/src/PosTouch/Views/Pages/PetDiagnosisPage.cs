/*
 * Opens the new-diagnosis view for a pet as a 760×640 normal-state form, binding the passed
 * PetDiagnosisViewModel and wrapping a fresh PetNewDiagnosisView in an ElementHostView whenever
 * RenderPageView is called.
 */
using System.Windows;
using PeltaLin.UIKit;
using System.Windows.Forms.Integration;
using PosTouch.ViewModels.Pet;
using PosTouch.Views.ChildViews.Pet.PetHospital;

namespace PosTouch.Views.Pages
{
    internal class PetDiagnosisPage : BaseWinFormPage<ElementHostView>
    {
        public PetDiagnosisPage(PetDiagnosisViewModel model)
            : base(true)
        {
            this.FormSize = new System.Drawing.Size(760, 640);
            this.WindowState = System.Windows.Forms.FormWindowState.Normal;
            PageViewModel = model;
        }

        public override ElementHostView RenderPageView()
        {
            return new ElementHostView(new PetNewDiagnosisView());
        }
    }
}
