/*
 * Page that wires a CurrentPriceProductViewModel to its view. It gives the view model a callback
 * that refocuses the input box, passes it the page's navigation service on every load, and turns
 * Return key presses into the view model's Sure action.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PeltaLin.ProductModule.ViewModels.CurrentPriceProduct;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.ProductModule.Views.CurrentPriceProduct
{
    /// <summary>
    /// CurrentPriceProductPage.xaml 的交互逻辑
    /// </summary>
    public partial class CurrentPriceProductPage : WindowPage
    {
        private CurrentPriceProductViewModel currentPriceProductViewModel;
        public CurrentPriceProductPage()
        {
            // With this constructor the view model stays null, which is why OnLoaded and the key
            // handler check for null.
            this.InitializeComponent();
        }
        public CurrentPriceProductPage(CurrentPriceProductViewModel model)
        {
            InitializeComponent();
            currentPriceProductViewModel = model;
            currentPriceProductViewModel.setFocus = SetFocus;
            this.DataContext = currentPriceProductViewModel;
        }

        protected override void OnLoaded()
        {
            base.OnLoaded();
            tbInput.Focus();
            // Selecting the existing text lets the next typing replace it.
            tbInput.SelectAll();
            if (currentPriceProductViewModel != null)
            {
                // Reassigned on every load, so the view model always holds this page's current
                // navigation service.
                currentPriceProductViewModel.navigationWindowService = base.NavigationWindowService;
            }
        }

        private void SetFocus()
        {
            tbInput.Focus();
        }

        private void WindowPage_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // PreviewKeyDown tunnels from the page down to the focused element, so Return is
            // caught here from any child control, including tbInput, before that control handles
            // the key.
            if (e.Key == Key.Return)
            {
                currentPriceProductViewModel?.Sure();
            }
        }
    }

}
