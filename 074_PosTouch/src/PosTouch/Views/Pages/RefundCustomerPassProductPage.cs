/*
 * Hosts the refund of a customer pass product in a 400x406 normal-state page, bound to the
 * supplied RefundCustomerPassProductViewModel, returning a new RefundCustomerPassProductView
 * wrapped in an ElementHostView on every render call.
 */
using System.Windows.Forms;
using PosTouch.ViewModels.Customers;
using PosTouch.Views.ChildViews.Customers.CustomerPassProduct;

namespace PosTouch.Views.Pages
{
    internal class RefundCustomerPassProductPage : BaseWinFormPage<ElementHostView>
    {
        public RefundCustomerPassProductPage(RefundCustomerPassProductViewModel model) : base(true)
        {
            FormSize = new System.Drawing.Size(400, 406);
            WindowState = FormWindowState.Normal;
            PageViewModel = model;
        }

        public override ElementHostView RenderPageView()
        {
            return new ElementHostView(new RefundCustomerPassProductView());
        }
    }
}
