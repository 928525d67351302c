/*
 * Code-behind for a WPF user control that hands its view model user input from tab changes and key
 * presses. ViewBinding has to run first, because it sets tempViewModel and DataContext. Each event
 * handler checks tempViewModel for null, so it does nothing before binding or when another view
 * model type was passed. A tab change and a Return key press in either text box both go to the
 * same view model, which holds the operation type and runs the product search.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PeltaLin.Domain.Objects;
using PosTouch.ViewModels;
using PosTouch.ViewModels.Products;

namespace PosTouch.Views.ChildViews.Products.Pack
{
    public partial class ProductPackView : UserControl, IWPFView
    {        
        /// <summary>
        /// This is set only by ViewBinding, and only when the argument is a ProductPackViewModel;
        /// otherwise it stays null.
        /// </summary>
        ProductPackViewModel tempViewModel;

        public ProductPackView()
        {
            InitializeComponent();
            // Both arrow images are loaded from the same resource name.
            this.imgArrow.Source = ResourceManager.GetImageSourceWithDefaultResources("Images.Product.Arrow.png");
            this.imgPackArrow.Source = ResourceManager.GetImageSourceWithDefaultResources("Images.Product.Arrow.png");
        }

        #region IWPFView
        public IPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        public void ViewBinding(object viewModel)
        {
            if (viewModel == null)
                return;

            if (viewModel is ProductPackViewModel)
            {
                this.tempViewModel = viewModel as ProductPackViewModel;
                this.DataContext = tempViewModel;

                // The manager is given ALL minus each listed action type, and then only Back is
                // registered on it, mapped to the view model's BackCommand.
                AppHotKeyManager hotKeyManager = new AppHotKeyManager(this, HotKeyActionType.ALL - HotKeyActionType.Cancel -
                     HotKeyActionType.SubmitPayment - HotKeyActionType.DeleteShopCartItem - HotKeyActionType.ClearShopCart - HotKeyActionType.MoveDownCheckItem -
                     HotKeyActionType.MoveUpCheckItem -HotKeyActionType.SubCheckItemCount - HotKeyActionType.AddCheckItemCount - HotKeyActionType.MoveUpCurrentPageShopCartItem -
                     HotKeyActionType.MoveDownCurrentPageShopCartItem);

                hotKeyManager.RegisterHotKey(HotKeyActionType.Back, this.tempViewModel.BackCommand, null);
            }
        }

        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.tempViewModel != null)
            {
                // The selected index becomes OpType before Clean runs on the view model.
                this.tempViewModel.OpType = tb.SelectedIndex;
                this.tempViewModel.Clean();
            }
        }

        private void txtUnpack_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Only Return starts a search; e.Handled is never set, so every key, Return included,
            // still reaches the text box.
            if (e.Key == Key.Return)
            {
                if (this.tempViewModel != null)
                {
                    this.tempViewModel.SearchProduct();
                }
            }
        }

        private void txtPack_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // This behaves the same as the unpack handler: the view model's SearchProduct decides
            // what to search for.
            if (e.Key == Key.Return)
            {
                if (this.tempViewModel != null)
                {
                    this.tempViewModel.SearchProduct();
                }
            }
        }
        #endregion
    }
}
