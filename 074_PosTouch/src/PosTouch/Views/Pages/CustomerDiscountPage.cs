/*
 * Shows customer discounts in a 1024x768 page bound to the given view model, with a new
 * CustomerDiscountView wrapper on each render.
 */
using System.Windows.Forms;
using PosTouch.ViewModels.Customers.CustomerLevel;
using PosTouch.Views.ChildViews.Customers.CustomerLevel;

namespace PosTouch.Views.Pages
{
    internal class CustomerDiscountPage : BaseWinFormPage<ElementHostView>
    {
       
        /// <summary>
        /// windowState defaults to Normal when omitted, so a caller can pass Maximized while others
        /// keep the default.
        /// </summary>
        public CustomerDiscountPage(CustomerDiscountViewModel model, FormWindowState windowState  = FormWindowState.Normal):base(true)
        {
            FormSize = new System.Drawing.Size(1024, 768);
            WindowState = windowState;
            PageViewModel = model;
        }


        public override ElementHostView RenderPageView()
        {
            return new ElementHostView(new CustomerDiscountView());
        }
    }
}
