/*
 * Shows pet registration records in a 480x480 normal-state page, building a PetRegisterViewModel
 * from the customer, the record list and an optional parent form that defaults to null, all passed
 * straight to the model's constructor.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using PeltaLin.Domain.Objects;
using PosTouch.ViewModels.Pet;
using PosTouch.Views.ChildViews.Pet.PetHospital;

namespace PosTouch.Views.Pages
{
    internal class PetRegisterPage : BaseWinFormPage<ElementHostView>
    {
        public PetRegisterPage(Customer customer, List<PetRegisterRecord> petRegisterItems, Form parentForm = null) : base(true)
        {
            FormSize = new System.Drawing.Size(480, 480);
            WindowState = FormWindowState.Normal;
            PageViewModel = new PetRegisterViewModel(customer, petRegisterItems, parentForm);
        }

        /// <summary>
        /// Each call returns a new PetRegisterView wrapper.
        /// </summary>
        public override ElementHostView RenderPageView()
        {
            return new ElementHostView(new PetRegisterView());
        }
    }
}
