/*
 * Hosts customer search with history in a 1024x768 page fixed to normal window state, binding the
 * supplied CustomerSearchViewModel and wrapping a new CustomerSearchWithHistoryView in an
 * ElementHostView on every render.
 */
using System.Windows.Forms;
using PosTouch.ViewModels.Customers.CustomerSearch;
using PosTouch.Views.ChildViews.Customers.CustomerSearch;

namespace PosTouch.Views.Pages
{
    internal class CustomerSearchWithHistoryPage:BaseWinFormPage<ElementHostView>
    {
        public CustomerSearchWithHistoryPage(CustomerSearchViewModel model):base(true)
        {
            FormSize = new System.Drawing.Size(1024, 768);
            WindowState = FormWindowState.Normal;
            PageViewModel = model;
        }

        public override ElementHostView RenderPageView()
        {
            return new ElementHostView(new CustomerSearchWithHistoryView());
        }
    }
}
