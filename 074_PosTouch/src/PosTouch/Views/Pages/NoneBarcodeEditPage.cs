/*
 * Hosts NoneBarcodeEditView in a 360×348 normal-state page bound to the given edit view model,
 * with the back area drawn by the page itself.
 */
using PosTouch.ViewModels.Products;
using PosTouch.Views.ChildViews.Products.RapiCashier;
using System.Windows.Forms;

namespace PosTouch.Views.Pages
{
    class NoneBarcodeEditPage : BaseWinFormPage<ElementHostView>
    {
        public NoneBarcodeEditPage(NoneBarcodeEditViewModel model)
            : base(true)
        {
            FormSize = new System.Drawing.Size(360, 348);
            this.WindowState = FormWindowState.Normal;
            PageViewModel = model;
            CustomBackRender = true;
        }

        public override ElementHostView RenderPageView()
        {
            return new ElementHostView(new NoneBarcodeEditView());
        }
    }
}
