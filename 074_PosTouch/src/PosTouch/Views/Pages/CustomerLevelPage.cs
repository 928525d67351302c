/*
 * Hosts the customer level layout in a 1024x768 Windows Forms page, using a view model the caller
 * supplies instead of creating one.
 */
using System.Drawing;
using System.Windows.Forms;
using PosTouch.ViewModels.Customers.CustomerLevel;
using PosTouch.Views.ChildViews.Customers.CustomerLevel;

namespace PosTouch.Views.Pages
{
    class CustomerLevelPage : BaseWinFormPage<CustomerLevelLayout>
    {
        public CustomerLevelPage(CustomerLevelViewModel customerLevelViewModel) : base(true)
        {
            FormSize = new Size(1024, 768);
            WindowState = FormWindowState.Normal;
            PageViewModel = customerLevelViewModel;
        }

        /// <summary>
        /// Returns a new layout each time it is called.
        /// </summary>
        public override CustomerLevelLayout RenderPageView()
        {
            return new CustomerLevelLayout();
        }
    }
}
