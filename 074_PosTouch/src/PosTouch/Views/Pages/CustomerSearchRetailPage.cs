/*
 * Hosts CustomerSearchRetailView in a fixed 560×728 page in normal window state, bound to the
 * search view model passed in.
 */
using PosTouch.ViewModels;
using PosTouch.ViewModels.Customers.CustomerSearch;
using PosTouch.Views.ChildViews.Customers.CustomerSearch;
using System.Windows.Forms;

namespace PosTouch.Views.Pages
{
    class CustomerSearchRetailPage : BaseWinFormPage<ElementHostView>
    {
        public CustomerSearchRetailPage(CustomerSearchViewModel model)
            : base(true)
        {
            FormSize = new System.Drawing.Size(560, 728);
            this.WindowState = FormWindowState.Normal;
            PageViewModel = model;
        }

        public override ElementHostView RenderPageView()
        {
            // A new view is created each time the page view is rendered.
            return new ElementHostView(new CustomerSearchRetailView());
        }
    }
}
