/*
 * Defines a WinForms-hosted page with a fixed 480×600 size and a normal window state for the
 * add-product view model. Its rendered view wraps a new WPF add-product control in an
 * ElementHostView.
 */
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using System.Windows.Forms;
using PosTouch.ViewModels;
using System.Drawing;
using PosTouch.ViewModels.Products;
using PosTouch.Views.ChildViews.Products;
using PosTouch.Views.ChildViews.Products.RapiCashier;

namespace PosTouch.Views.Pages
{
    class AddRapiCashierProductPage : BaseWinFormPage<ElementHostView>
    {
        public AddRapiCashierProductPage(AddRapiCashierProdcutViewModel model)
            : base(true) {
            this.FormSize = new System.Drawing.Size(480, 600);
            this.WindowState = FormWindowState.Normal;
            PageViewModel = model;

        }

        public override ElementHostView RenderPageView() {
            // A new control is created each time this method is called.
            ElementHostView view = new ElementHostView(new AddRapiCashierProdcutView());
            return view;
        }
    }
}
