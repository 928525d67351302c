/*
 * Code-behind for the product area: it takes its view model through ViewBinding and forwards
 * clicks to that view model's search command. When bound to the shared
 * CategoryProductSelectorViewModel.Current, it routes the keyword box's key presses to the
 * shopping cart page's handler. After loading it asks the view model to refresh product images,
 * and whenever the grid becomes visible it moves focus to the keyword box.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using PosTouch.ViewModels;
using PeltaLin.Domain.Objects;
using System.Windows.Controls.Primitives;
using PeltaLin.Infrastructure;
using PeltaLin.Domain.Repositories;
using PosTouch.Views.ChildViews.ShoppingcartPage.CommonResources.Leisure;

namespace PosTouch.Views.ChildViews.ShoppingcartPage.CategoryProductSeletor.Leisure
{
    /// <summary>
    /// ProductAreaView.xaml 的交互逻辑
    /// </summary>
    public partial class ProductAreaView : UserControl, IWPFView, System.Windows.Markup.IComponentConnector
    {
        public ProductAreaView()
        {
            InitializeComponent();
        }

        #region IWPFView Layouts
        public IPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        #endregion

        #region IViewBinding Members

        public void ViewBinding(object viewModel)
        {
            // A null view model leaves the previous DataContext and key hook as they were.
            if (viewModel == null)
            {
                return;
            }
            this.DataContext = viewModel;
            
            if (DataContext == CategoryProductSelectorViewModel.Current && PosTouch.Views.Pages.ShoppingcartPage.frm != null)
            {
                // Removing before adding leaves one subscription even when ViewBinding runs more
                // than once on this view, so a key press is not handled twice.
                this.txtKeyWord.PreviewKeyDown -= new KeyEventHandler(PosTouch.Views.Pages.ShoppingcartPage.frm.Child_KeyDown);
                this.txtKeyWord.PreviewKeyDown += new KeyEventHandler(PosTouch.Views.Pages.ShoppingcartPage.frm.Child_KeyDown);
            }
        }

        #endregion

        private void Grid_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var grid = sender as Grid;
            if (grid != null && grid.IsVisible)
            {
                // Focus is queued at Loaded priority so it runs after pending layout work rather
                // than inside the visibility change.
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Loaded, new Action(() =>
                {
                    this.txtKeyWord.Focus();
                }));
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Deferred the same way. Nothing happens unless the DataContext is a
            // CategoryProductSelectorViewModel with a non-null product item list.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Loaded, new Action(() =>
            {
                var categoryProductSelectorViewModel = this.DataContext as CategoryProductSelectorViewModel;
                if (categoryProductSelectorViewModel != null && categoryProductSelectorViewModel.Products != null && categoryProductSelectorViewModel.Products.Items != null)
                {
                    categoryProductSelectorViewModel.RefreshProductImage(categoryProductSelectorViewModel.Products.Items);
                }
            }));
        }

        private void txtKeyWord_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // In the Leisure version, pressing on the keyword box opens the search view. The text
            // block handler below does so in every version.
            if (PeltaLin.Domain.Objects.PosClientContext.IndustryVersion == IndustryVersion.Leisure)
            {
                (this.DataContext as CategoryProductSelectorViewModel)?.OpenSearchViewCommand.Execute(null);
            }
        }

        private void TextBlock_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            (this.DataContext as CategoryProductSelectorViewModel)?.OpenSearchViewCommand.Execute(null);
        }

    }
}
