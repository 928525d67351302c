/*
 * Shows a pass product item in a 560x640 normal-state page, rendering a new
 * CutomerPassProductItemView on each call; the baby variant binds the same view model type to a
 * different view.
 */
using System.Windows.Forms;
using PosTouch.ViewModels.Customers;
using PosTouch.Views.ChildViews.Customers.PassPorductRecord;

namespace PosTouch.Views.Pages
{
    internal class CutomerPassProductItemPage : BaseWinFormPage<ElementHostView>
    {
        /// <summary>
        /// Same object as PageViewModel, exposed with its concrete type.
        /// </summary>
        public CustomerPassProductItemViewModel ViewModel { get; set; }

        public CutomerPassProductItemPage(CustomerPassProductItemViewModel customerPassProductItemViewModel) : base(true)
        {
            FormSize = new System.Drawing.Size(560, 640);
            WindowState = FormWindowState.Normal;
            ViewModel = customerPassProductItemViewModel;
            PageViewModel = ViewModel;
        }

        public override ElementHostView RenderPageView()
        {
            return new ElementHostView(new CutomerPassProductItemView());
        }
    }
}
