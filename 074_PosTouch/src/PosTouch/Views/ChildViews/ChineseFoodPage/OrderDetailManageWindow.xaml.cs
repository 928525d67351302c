/*
 * Hosts one order in a window whose right-hand panel is chosen from the table's status and the
 * page size mode. On hiding or closing, it clears the current order view model's reference to the
 * window when WindowReferenceGuard.ShouldClear reports it for the stored window and this one.
 * Closing also unhooks its handlers and releases the panel's content. Customer and category-status
 * actions act on the ChineseFoodOrderViewModel held in DataContext and close the customer popup.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;
using PosTouch.ViewModels;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PosTouch.ViewModels.ChineseFoodPage;

namespace PosTouch.Views.ChildViews.ChineseFoodPage
{
    /// <summary>
    /// Interaction logic for OrderDetailWindow.xaml
    /// </summary>
    public partial class OrderDetailWindow : WindowEx
    {
        /// <summary>
        /// A null status or TableInStatus.Normal gets the order-operation view. Any other status
        /// gets the order-detail view.
        /// </summary>
        public OrderDetailWindow(TableStatus tableStatus,WindowState formWindowState)
        {
            this.InitializeComponent();
            if (tableStatus ==null ||
                tableStatus.Status == TableInStatus.Normal) 
            {
                // In large mode the caller's window state is kept. Otherwise the window is given a
                // 1024 x 768 size and then maximized.
                if(BaseFormSetting.PageSizeMode == PageSizeMode.Large)
                {
                    this.WindowState = formWindowState;
                    this.rightContent.Content = new OrderOperateManageView();
                }
                else
                {
                    this.Width = 1024;
                    this.Height = 768;
                    this.WindowState = System.Windows.WindowState.Maximized;
                    this.rightContent.Content = new OrderOperateManageView_Small();
                }   
            }
            else
            {
                if (BaseFormSetting.PageSizeMode == PageSizeMode.Large)
                {
                    this.WindowState = formWindowState;
                    this.rightContent.Content = new OrderDetailManageView();
                }
                else
                {
                    this.Width = 1024;
                    this.Height = 768;
                    this.WindowState = System.Windows.WindowState.Maximized;
                    this.rightContent.Content = new OrderDetailManageView_Small();
                }
            }
            this.IsVisibleChanged += OrderDetailWindow_IsVisibleChanged;
          
        }

        /// <summary>
        /// Hiding the window already drops the view model's reference, so a hidden window is not
        /// used again as the current detail window.
        /// </summary>
        private void OrderDetailWindow_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!IsVisible && ChineseFoodOrderViewModel.Current != null && WindowReferenceGuard.ShouldClear(ChineseFoodOrderViewModel.Current.OrderDetailWindow, this)) {
                ChineseFoodOrderViewModel.Current.OrderDetailWindow = null;
            }
        }

        /// <summary>
        /// Both handlers are removed first, so no later event reaches this window after it has
        /// closed.
        /// </summary>
        private void OrderDetailWindow_Closed(object sender, EventArgs e)
        {
            IsVisibleChanged -= OrderDetailWindow_IsVisibleChanged;
            Closed -= OrderDetailWindow_Closed;
            if(this.rightContent !=null)
            {
                object rightContentViewObj = this.rightContent.Content;
                // The content is detached from the presenter before it is disposed, so the panel
                // no longer shows an object that has been released.
                this.rightContent.Content = null;
                if(rightContentViewObj is IDisposable)
                {
                    IDisposable rightContentViewDisposable = rightContentViewObj as IDisposable;
                    if (rightContentViewDisposable != null) rightContentViewDisposable.Dispose();
                }
            }
            this.DataContext = null;
            // Current is null-checked here as in the visibility handler.
            if (ChineseFoodOrderViewModel.Current != null && WindowReferenceGuard.ShouldClear(ChineseFoodOrderViewModel.Current.OrderDetailWindow, this))
            {
                ChineseFoodOrderViewModel.Current.OrderDetailWindow = null;
            }
        }

        /// <summary>
        /// With a customer already attached, the popup opens and selection is skipped. Without one,
        /// the selection command runs.
        /// </summary>
        private void borderCustomer_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if(this.DataContext is ChineseFoodOrderViewModel)
            {
                ChineseFoodOrderViewModel vm = this.DataContext as ChineseFoodOrderViewModel;
                if (vm.IsExistCustomer) 
                {
                    popCustomer.IsOpen = true;
                    return;
                }
                vm.SelectCustomerCommand.Execute(null);
            }
        }

        /// <summary>
        /// After the customer is cleared, the popup is closed because it no longer has a customer
        /// to show.
        /// </summary>
        private void btnClearCustomer_Click(object sender, RoutedEventArgs e)
        {
            if(this.DataContext is ChineseFoodOrderViewModel)
            {
                (this.DataContext as ChineseFoodOrderViewModel).ClearCustomerCommand.Execute(null);
                popCustomer.IsOpen = false;
            }
        }

        /// <summary>
        /// The status window is modal, owned by this window and centered on it; the popup is closed
        /// only after that dialog returns.
        /// </summary>
        private void BtnPrintCategoryDishesStatus_Click(object sender, RoutedEventArgs e)
        {
            if (this.DataContext is ChineseFoodOrderViewModel)
            {
                Window categoryDishesStatus = new PosTouch.Views.ChildViews.ChineseFoodPage.OrderDetail.CategoryDishesStatus(this.DataContext as ChineseFoodOrderViewModel);
                categoryDishesStatus.Owner = this;
                categoryDishesStatus.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
                categoryDishesStatus.ShowDialog();
                popCustomer.IsOpen = false;
            }
        }
    }
}
