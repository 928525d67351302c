/*
 * Shows SubmitInventoryView in a 360×512 normal-state WinForms page bound to the submit view model
 * passed in.
 */
using PosTouch.ViewModels.AddInventory;
using PosTouch.Views.ChildViews.AddInventory;
using System.Windows.Forms;

namespace PosTouch.Views.Pages
{
    class SubmitInventoryPage : BaseWinFormPage<ElementHostView>
    {
        public SubmitInventoryPage(SubmitInventoryViewModel model)
            : base(true)
        {
            FormSize = new System.Drawing.Size(360, 512);
            this.WindowState = FormWindowState.Normal;
            PageViewModel = model;
        }


        /// <summary>
        /// Each call builds a fresh SubmitInventoryView inside a new host.
        /// </summary>
        public override ElementHostView RenderPageView()
        {
            return new ElementHostView(new SubmitInventoryView());
        }
    }
}
