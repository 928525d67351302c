/*
 * Shows the order's item list in the small layout and turns clicks into selection, remark-editing
 * and discount-detail actions on the item view models. The view model arrives through ViewBinding
 * or is read from the inherited DataContext on Loaded. Both paths store it in tempViewModel for
 * the select-all handler.
 */
using PosTouch.ViewModels;
using PosTouch.ViewModels.ChineseFoodPage;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PeltaLin.Domain.Repositories;

namespace PosTouch.Views.ChildViews.ChineseFoodPage
{
    /// <summary>
    /// Interaction logic for OrderDetailManageView_Small.xaml
    /// </summary>
    public partial class OrderDetailManageView_Small : UserControl, IWPFView
    {
        /// <summary>
        /// Stays null until Loaded or ViewBinding supplies a ChineseFoodOrderViewModel; the
        /// select-all handler does nothing while it is null.
        /// </summary>
        private ChineseFoodOrderViewModel tempViewModel;


        public OrderDetailManageView_Small()
        {
            this.InitializeComponent();
            this.Loaded += OrderDetailManageView_Small_Loaded;
        }
        /// <summary>
        /// A DataContext of another type makes the as-cast store null here.
        /// </summary>
        void OrderDetailManageView_Small_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.DataContext != null)
            {
                this.tempViewModel = this.DataContext as ChineseFoodOrderViewModel;
            }
        }

        public IPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        /// <summary>
        /// A null or differently typed argument leaves both the field and the DataContext
        /// unchanged.
        /// </summary>
        public void ViewBinding(object viewModel)
        {
            if (viewModel == null) return;
            if (viewModel is ChineseFoodOrderViewModel)
            {
                this.tempViewModel = viewModel as ChineseFoodOrderViewModel;
                this.DataContext = this.tempViewModel;
            }
        }

        /// <summary>
        /// PreviewMouseUp runs before the CheckBox toggles on release, so IsChecked still holds the
        /// old state and its negation is the state about to be shown; a null (indeterminate) state
        /// counts as unchecked.
        /// </summary>
        private void cbSelectAll_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            var cb = sender as CheckBox;
            if (cb != null && tempViewModel != null)
            {
                var check = cb.IsChecked ?? false;
                tempViewModel.SelectAllOrderItem(!check);
            }
        }

        /// <summary>
        /// Clicks whose original source is a Button or a CheckBox are left to those controls, so
        /// the whole row does not also toggle.
        /// </summary>
        private void Grid_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var item = sender as Grid;
            if (item != null && item.DataContext is ChineseFoodOrderItemViewModel && e != null
                && !(e.OriginalSource is Button)
                && !(e.OriginalSource is CheckBox))
            {
                var orderItem = item.DataContext as ChineseFoodOrderItemViewModel;
                // Selection is toggled only when the package-item remark edit does not take the
                // click.
                if (!orderItem.TryEditPackageItemRemark())
                {
                    orderItem.IsSelected = !orderItem.IsSelected;
                }
            }
        }

        /// <summary>
        /// Only buttons whose DataContext is an order item open the discount detail.
        /// </summary>
        private void bgItemType_Click(object sender, RoutedEventArgs e)
        {
            var bgItemTypeButton = sender as Button;
            if (bgItemTypeButton != null && bgItemTypeButton.DataContext is ChineseFoodOrderItemViewModel)
            {
                (bgItemTypeButton.DataContext as ChineseFoodOrderItemViewModel).ShowDiscountDetail();
            }
        }
    }
}
