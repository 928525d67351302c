/*
 * Hosts the current-price product input page. Enter calls the view model's Sure, and the view
 * model receives a callback to refocus the input box and, once the page is loaded, the page's
 * navigation service.
 */
using System.Windows.Controls;
using System.Windows.Input;
using PeltaLin.UIKit.Controls;
using PosTouch.ViewModels.Products;
using PosTouch.ViewModels.Products.CurrentPriceProduct;

namespace PosTouch.Views.ChildViews.Products.CurrentPriceProduct
{
    /// <summary>
    /// CurrentPriceProductPage.xaml 的交互逻辑
    /// </summary>
    public partial class CurrentPriceProductPage : WindowPage
    {
        private CurrentPriceProductViewModel currentPriceProductViewModel;

        public CurrentPriceProductPage()
        {
            this.InitializeComponent();
        }

        public CurrentPriceProductPage(CurrentPriceProductViewModel model)
        {
            this.InitializeComponent();
            currentPriceProductViewModel = model;
            // Lets the view model return focus to tbInput after its own actions.
            currentPriceProductViewModel.setFocus = SetFocus;
            DataContext = currentPriceProductViewModel;
        }

        private void WindowPage_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
                currentPriceProductViewModel?.Sure();
        }
        protected override void OnLoaded()
        {
            base.OnLoaded();
            // Focusing and selecting all means typed input replaces the previous value. With the
            // parameterless constructor the view model is null, so the assignment below is
            // skipped.
            this.tbInput.Focus();
            this.tbInput.SelectAll();
            if (currentPriceProductViewModel != null)
                currentPriceProductViewModel.navigationWindowService = NavigationWindowService;
        }

        private void SetFocus()
        {
            this.tbInput.Focus();
        }
    }
}
