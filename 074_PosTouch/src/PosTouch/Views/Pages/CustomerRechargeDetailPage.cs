/*
 * WinForms page that hosts the WPF recharge detail control inside an ElementHostView, in a normal
 * window of fixed size.
 */
using PosTouch.ViewModels.Customers.CustomerRecharge;
using PosTouch.Views.ChildViews.Customers.CustomerRecharge;
using System.Drawing;
using System.Windows.Forms;

namespace PosTouch.Views.Pages
{
    class CustomerRechargeDetailPage : BaseWinFormPage<ElementHostView>
    {
        public CustomerRechargeDetailPage(CustomerRechargeDetailViewModel model)
            : base(false)
        {
            // The window opens at 750 by 600.
            this.FormSize = new Size(750, 600);
            this.WindowState = FormWindowState.Normal;
            this.PageViewModel = model;
            // The view model is linked back to this page so it can reach the page that hosts it.
            model.CurrentPage = this ;
        }

        public override ElementHostView RenderPageView()
        {
            // Each call to RenderPageView builds a new control and wraps it for the WinForms host.
            var view = new CustomerRechargeDetailView();

            return new ElementHostView(view);
        }
    }
}
