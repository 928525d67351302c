/*
 * Code-behind for the product selector control. ViewBinding sets the DataContext to whatever
 * non-null model it gets. Shopping cart key handling is hooked onto the keyword box only for the
 * shared selector instance. Once the control loads and a grid inside it becomes visible, work is
 * queued on the dispatcher at Loaded priority: product images are refreshed and the keyword box
 * takes focus. Focus is also reasserted on every text change.
 */
using PosTouch.ViewModels.GiftPackage;
using PosTouch.Views.Pages;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace PosTouch.Views.ChildViews.GiftPackage
{
    /// <summary>
    /// GiftPlatterProductSelector.xaml 的交互逻辑
    /// </summary>
    public partial class GiftPlatterProductSelector : UserControl, IWPFView
    {
        public GiftPlatterProductSelector()
        {
            InitializeComponent();
            // The RestaurantPet and KTV industry versions replace the background with an image
            // brush. Other versions keep the background defined in XAML.
            if (PeltaLin.Domain.Objects.PosClientContext.IndustryVersion == PeltaLin.Domain.Objects.IndustryVersion.RestaurantPet || PeltaLin.Domain.Objects.PosClientContext.IndustryVersion == PeltaLin.Domain.Objects.IndustryVersion.KTV)
                this.Background = new ImageBrush(PeltaLin.Domain.Objects.ResourceManager.GetImageSource("Images.LeisureBackgroundImage.png"));
        }

        #region IWPFView interface
        public IPage CurrentPage { get; set; }
        public IViewLocator ViewLocator { get; set; }
        public void ViewBinding(object viewModel)
        {
            if (viewModel == null) return;
            this.DataContext = viewModel;
            // The handler is hooked only when the bound model is the same object as
            // GiftPlatterSelectorViewModel.Current. Removing it before adding it means repeated
            // ViewBinding calls leave exactly one subscription.
            if (DataContext == GiftPlatterSelectorViewModel.Current)
            {
                txtKeyWord.PreviewKeyDown -= PosTouch.Views.Pages.ShoppingcartPage.frm.Child_KeyDown;
                txtKeyWord.PreviewKeyDown += PosTouch.Views.Pages.ShoppingcartPage.frm.Child_KeyDown;
            }
        }
        #endregion

        #region event handler
        private void Grid_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var grid = sender as Grid;
            if (grid != null)
            {
                if (grid.IsVisible)
                {
                    // Focus is queued at Loaded priority instead of being set at once, so it runs
                    // after the dispatcher has handled the pending layout of the newly visible
                    // grid.
                    this.Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() =>
                    {
                        txtKeyWord.Focus();
                    }));
                }
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The refresh is deferred in the same way, and each link from the view model to Items
            // is null-checked. Loading before a GiftPlatterSelectorViewModel is bound therefore
            // does nothing.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() =>
            {
                var vm = this.DataContext as GiftPlatterSelectorViewModel;
                if (vm != null && vm.Products != null && vm.Products.Items != null)
                {
                    vm.RefreshProductImage(vm.Products.Items);
                }
            }));
        }

        private void txtKeyWord_TextChanged(object sender, TextChangedEventArgs e)
        {
            txtKeyWord.Focus();
        }
        #endregion
    }
}
