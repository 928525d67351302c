/*
 * Shows one pass product item in a 560x640 normal-state page using the baby variant of the view;
 * CutomerPassProductItemPage takes the same view model type but renders CutomerPassProductItemView
 * instead.
 */
using System.Windows.Forms;
using PosTouch.ViewModels.Customers;
using PosTouch.Views.ChildViews.Customers.CustomerPassProduct;

namespace PosTouch.Views.Pages
{
    internal class CutomerPassProductItemForBabyPage : BaseWinFormPage<ElementHostView>
    {
        /// <summary>
        /// Holds the same instance as PageViewModel, typed for direct access.
        /// </summary>
        public CustomerPassProductItemViewModel ViewModel { get; set; }

        public CutomerPassProductItemForBabyPage(CustomerPassProductItemViewModel customerPassProductItemViewModel) : base(true)
        {
            FormSize = new System.Drawing.Size(560, 640);
            WindowState = FormWindowState.Normal;
            ViewModel = customerPassProductItemViewModel;
            PageViewModel = ViewModel;
        }

        public override ElementHostView RenderPageView()
        {
            return new ElementHostView(new CustomerPassProductItemForBabyView());
        }
    }
}
