/*
 * Hosts the customer search view in a normal-state 560×728 form, wrapping a new CustomerSearchView
 * in an ElementHostView each time RenderPageView runs.
 */
using System.Windows;
using PeltaLin.UIKit;
using PosTouch.ViewModels.Customers.CustomerSearch;
using PeltaLin;
using PosTouch.Views.ChildViews.Customers.CustomerSearch;
using System.Windows.Forms.Integration;

namespace PosTouch.Views.Pages
{
    internal class CustomerSearchPage : BaseWinFormPage<ElementHostView>
    {
        public CustomerSearchPage(CustomerSearchViewModel model)
            :base(false)
        {
            this.FormSize = new System.Drawing.Size(560, 728);
            this.WindowState = System.Windows.Forms.FormWindowState.Normal;
            PageViewModel = model;
            // Gives the view model a reference back to this page object, so code holding only the
            // model can reach the page that shows it.
            model.CurrentPage = this;
        }

        public override ElementHostView RenderPageView()
        {
            return new ElementHostView(new CustomerSearchView());
        }
    }
}
