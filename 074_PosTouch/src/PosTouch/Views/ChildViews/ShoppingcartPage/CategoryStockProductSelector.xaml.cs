/*
 * Hosts a category and product picker with a keyword box, using whatever data context ViewBinding
 * hands over and keeping keyboard focus in the box. When the bound view model is the shared
 * CategoryProductSelectorViewModel.Current, key presses in the box also go to the shopping cart
 * page handler. After loading, product images are refreshed, and Enter on an empty box completes a
 * discard-inventory input.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using PeltaLin.Domain.Objects;
using System;
using PosTouch.ViewModels;
using System.Windows.Threading;
using PosTouch.ViewModels.Products;
using PosTouch.Views.Pages;

namespace PosTouch.Views.ChildViews.ShoppingCartPage
{
    /// <summary>
    /// Interaction logic for CategoryStockProductSelector.xaml
    /// </summary>
    public partial class CategoryStockProductSelector : UserControl, IWPFView
    {
        public CategoryStockProductSelector()
        {
            InitializeComponent();
            // The snooker and net-cafe industry versions replace the background with an embedded
            // image.
            if (PosClientContext.IndustryVersion == IndustryVersion.SNOOKER || PosClientContext.IndustryVersion == IndustryVersion.NETCAFE)
                this.Background = new ImageBrush(PeltaLin.Domain.Objects.ResourceManager.GetImageSource("Images.LeisureBackgroundImage.png"));
        }

        #region IWPFView 成员

        public IPage CurrentPage
        {
            get; set;
        }

        public IViewLocator ViewLocator
        {
            get;
            set;
        }

        #endregion

        public void ViewBinding(object viewModel)
        {
            // A null view model leaves the previous data context and key handler untouched.
            if (viewModel == null) return;
            
            this.DataContext = viewModel;

            //绑定键盘事件
            if (this.DataContext == CategoryProductSelectorViewModel.Current)
            {
                // Removing the handler before adding it keeps repeated calls with the same view
                // model from stacking duplicate handlers.
                this.txtKeyWord.PreviewKeyDown -= PosTouch.Views.Pages.ShoppingcartPage.frm.Child_KeyDown;
                this.txtKeyWord.PreviewKeyDown += PosTouch.Views.Pages.ShoppingcartPage.frm.Child_KeyDown;
            }
        }

        private void Grid_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var grid = sender as Grid;

            if (grid != null)
            {

                if (grid.IsVisible == true)
                {
                    // Focus is deferred to Loaded dispatcher priority so it runs after the
                    // now-visible grid has finished layout.
                    this.Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() =>
                    {
                        this.txtKeyWord.Focus();
                    }));
                }
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Deferred the same way so the data context and product list are in place before
            // images are refreshed. A missing view model, product list or item collection skips
            // the refresh.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() =>
            {
                var vm = this.DataContext as CategoryProductSelectorViewModel;
                if (vm != null)
                {
                    if (vm.Products != null && vm.Products.Items!=null)
                    {
                        vm.RefreshProductImage(vm.Products.Items);
                    }
                }
            }));
        }

        private void txtKeyWord_TextChanged(object sender, TextChangedEventArgs e)
        {
            this.txtKeyWord.Focus();
        }

        public void SetInputFocus()
        {
            this.txtKeyWord.Focus();
        }

        private void txtKeyWord_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                var dataContext = this.txtKeyWord.DataContext as CategoryProductSelectorViewModel;
                if (dataContext != null)
                {
                    // Only a discard-inventory ProductInput reacts, and only when the box is
                    // empty, so pressing Enter after typing a keyword does not call Complete.
                    if (dataContext.ProductInput is PosTouch.RestaurantVersion.frmDiscardInventory)
                    {
                        if (String.IsNullOrEmpty(this.txtKeyWord.Text) == true)
                        {
                            PosTouch.RestaurantVersion.frmDiscardInventory frmDiscardInventory = dataContext.ProductInput as PosTouch.RestaurantVersion.frmDiscardInventory;
                            frmDiscardInventory.Complete();
                        }
                    }
                }
                
            }
        }
    }
}
