/*
 * Builds a CustomerCreditViewModel from the customer and the isBorrow flag and shows it in a
 * 400x510 normal-state page whose view is a new CustomerCreditView on each render.
 */
using System.Windows.Forms;
using PeltaLin.Domain.Objects;
using PosTouch.ViewModels.Customers;
using PosTouch.Views.ChildViews.Customers.CustomerCredit;

namespace PosTouch.Views.Pages
{
    internal class CustomerCreditPage : BaseWinFormPage<ElementHostView>
    {
        /// <summary>
        /// Typed handle to the same object assigned to PageViewModel, so callers can reach it
        /// without casting.
        /// </summary>
        public CustomerCreditViewModel ViewModel { get; set; }
        
        public CustomerCreditPage(Customer customer, bool isBorrow) : base(true)
        {
            FormSize = new System.Drawing.Size(400, 510);
            WindowState = FormWindowState.Normal;
            ViewModel = new CustomerCreditViewModel(customer, isBorrow);
            PageViewModel = ViewModel;
        }

        public override ElementHostView RenderPageView()
        {
            return new ElementHostView(new CustomerCreditView());
        }
    }
}
