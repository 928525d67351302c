/*
 * Code-behind for the pack and unpack page. It binds the given view model, gives it the page's
 * navigation service once loaded, and runs a search when Enter is pressed in the input box.
 */
using PeltaLin.Domain.Objects; 
using PeltaLin.ProductPackModule.ViewModels;
using PeltaLin.UIKit.Controls;
using System.Windows.Input;

namespace PeltaLin.ProductPackModule.Views
{

    /// <summary>
    /// ProductPackPage.xaml 的交互逻辑
    /// </summary>
    public partial class ProductPackPage : WindowPage
    {
        ProductPackViewModel Model;

        public ProductPackPage(ProductPackViewModel productPackViewModel)
        {
            InitializeComponent();
            Model = productPackViewModel;
            this.DataContext = Model;
        }
         
        protected override void OnLoaded()
        {
            base.OnLoaded();
            // This is assigned on load, not in the constructor, so the view model's messages and
            // Close only use this window from this point on.
            Model.windowService = NavigationWindowService;
        }

        private void TextBoxEx_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // The Return key runs the same search as SearchProductCommand.
                Model?.SearchProduct();
            }
        }
    }
}
