/*
 * Shows product exchange in a square 640x640 page in normal window state, bound to the supplied
 * ExchangeProductViewModel; each render call wraps a new ExchangeProductView in an
 * ElementHostView.
 */
using System.Windows.Forms;
using PosTouch.ViewModels.Customers.CustomerPoints;
using PosTouch.Views.ChildViews.Customers.CustomerPoints;

namespace PosTouch.Views.Pages
{
    internal class ExchangeProductPage : BaseWinFormPage<ElementHostView>
    {
        public ExchangeProductPage(ExchangeProductViewModel viewModel) : base(true)
        {
            FormSize = new System.Drawing.Size(640, 640);
            WindowState = FormWindowState.Normal;
            PageViewModel = viewModel;
        }


        public override ElementHostView RenderPageView()
        {
            return new ElementHostView(new ExchangeProductView());
        }

    }
}
