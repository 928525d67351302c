/*
 * Hang-order action bar. Hanging and clearing are handed to the ShoppingcartViewModel in
 * DataContext, together with the window handle. Take-order goes through a hang-order handler
 * fetched from that view model on Loaded, and any failure text is shown through a message
 * controller. Self-service-order and service-notice clicks are only logged.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.ShoppingcartModule.Shoppingcart.ViewModels;
using PeltaLin.UIKit.Controls;
using PeltaLin.UIKit.Util;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.ShoppingcartModule.Shoppingcart.Views
{
    public partial class ShoppingcartHangOrderActionView : UserControl
    {
        /// <summary>
        /// Resolved once in the constructor, and used only to show a take-order failure.
        /// </summary>
        private IMessageController messageController;
        /// <summary>
        /// This stays null unless DataContext is a ShoppingcartViewModel when Loaded fires. While
        /// it is null, take-order does nothing.
        /// </summary>
        private IHangOrderHandler hangOrderHandler;
        public ShoppingcartHangOrderActionView()
        {
            this.InitializeComponent();
            // This must come after InitializeComponent, since it touches buttons created by the
            // XAML.
            this.UpdateWelvebexButtonVisibility();
            messageController = PeltaLin.Core.InstanceFactory.Current.GetInstance<IMessageController>();
            this.Loaded += new RoutedEventHandler(ShoppingcartHangOrderActionView_Loaded);
        }

        private void UpdateWelvebexButtonVisibility()
        {
            // Both buttons are only ever hidden here, never shown again. Their XAML visibility
            // holds when the flag is off.
            if (PosClientContextWelvebex.Enabled)
            {
                btnSelfServiceOrder.Visibility = System.Windows.Visibility.Collapsed;
                btnServiceNotice.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// DataContext may not be set at construction time, so the handler is fetched on Loaded.
        /// Loaded can fire again after re-attachment, and then it re-fetches.
        /// </summary>
        void ShoppingcartHangOrderActionView_Loaded(object sender, RoutedEventArgs e)
        {
            ShoppingcartViewModel vm = this.DataContext as ShoppingcartViewModel;
            if (vm != null)
            {
                hangOrderHandler = vm.GetHangOrderHandler();
            }
        }

        private void btnHangOrder_Click(object sender, RoutedEventArgs e)
        {
            ShoppingcartViewModel vm = this.DataContext as ShoppingcartViewModel;
            if (vm != null)
            {
                // Any view model checks run there. This view only passes along its window handle,
                // or zero if it has none.
                vm.OnHangOrder(this.GetWindowHandle().GetValueOrDefault());
            }
        }

        private void btnClear_Click(object sender, RoutedEventArgs e)
        {
            ShoppingcartViewModel vm = this.DataContext as ShoppingcartViewModel;
            if (vm != null)
            {
                vm.OnClearShoppingcart(this.GetWindowHandle().GetValueOrDefault());
            }
        }

        /// <summary>
        /// This handler only logs the menu click and opens nothing itself.
        /// </summary>
        private void btnSelfServiceOrder_Click(object sender, RoutedEventArgs e)
        {
            TraceLoggerForMenuExtensions.TryLogMenuClick(MenuIds.OpenShoppingCartItemSelfServiceOrderDialog, "自助单".Localize(), "main_view_order_action", "open");
        }

        private void btnServiceNotice_Click(object sender, RoutedEventArgs e)
        {
            TraceLoggerForMenuExtensions.TryLogMenuClick(MenuIds.OpenShoppingCartItemServiceCallDialog, "服务铃".Localize(), "main_view_order_action", "open");
        }

        /// <summary>
        /// The click is logged before the handler check, so it is recorded even when take-order
        /// cannot run.
        /// </summary>
        private void btnTakeOrder_Click(object sender, RoutedEventArgs e)
        {
            TraceLoggerForMenuExtensions.TryLogMenuClick(MenuIds.OpenShoppingCartItemTakeOrderDialog, "取单".Localize(), "main_view_order_action", "open");
            if (this.hangOrderHandler == null)
            {
                return;
            }
            string text;
            // TakeOrder returns false on failure and gives the message through text, which is then
            // shown as an alert.
            if (!this.hangOrderHandler.TakeOrder(out text))
            {
                this.messageController.Alert(text, null, null, null);
            }
        }
        
    }
}
