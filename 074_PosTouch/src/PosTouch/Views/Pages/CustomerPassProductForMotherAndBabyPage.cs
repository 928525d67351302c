/*
 * Shows a customer's pass products in a 1024x768 page that follows the shopping cart page's window
 * state, falling back to Normal when ShoppingcartPage.Current is null, and renders a new
 * CustomerPassProductView each time.
 */
using System.Windows.Forms;
using PeltaLin.Domain.Objects;
using PosTouch.ViewModels.Customers;
using PosTouch.Views.ChildViews.Customers.CustomerPassProduct;

namespace PosTouch.Views.Pages
{
    internal class CustomerPassProductForMotherAndBabyPage : BaseWinFormPage<ElementHostView>
    {
        public CustomerPassProductForMotherAndBabyPage(Customer customer, CustomerPassProductForMotherAndBabyViewModel customerPassProductForMotherAndBabyViewModel = null) : base(true)
        {
            FormSize = new System.Drawing.Size(1024, 768);
            
            //  此处直接获取Current的状态即可，不能必须获取models[0],避免出现获取错误的页面再进行后退，出现错误的情况
            WindowState = ShoppingcartPage.Current == null ? FormWindowState.Normal : ShoppingcartPage.Current.WindowState;

            // A caller-supplied view model is used as is; only when the optional argument is null
            // is a new model built from the customer, so customer is read on that path alone.
            if (customerPassProductForMotherAndBabyViewModel == null)
                customerPassProductForMotherAndBabyViewModel = new CustomerPassProductForMotherAndBabyViewModel(customer);
            PageViewModel = customerPassProductForMotherAndBabyViewModel;
        }

        public override ElementHostView RenderPageView()
        {
            return new ElementHostView(new CustomerPassProductView());
        }
    }
}
