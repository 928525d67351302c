/*
 * Window for taking a Chinese-food order. The constructor sizes the window and sets up the shared
 * static cart and product-selector view models for this entry (quick, additional or another
 * order), then binds them. The window registers itself on the cart model, and that reference is
 * cleared when the window is hidden if a guard agrees. Loading starts RFID reading, initialises
 * the cart with the ticket and customer and applies the table-opening rule. Closing without a true
 * DialogResult tries to refund coupon batches and keeps the window open if that fails. A
 * meal-standard button opens a numeric entry and then the meal-standard editor.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Markup;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Commands;
using PeltaLin.UIKit.Controls;
using PosTouch.ViewModels;
using PosTouch.ViewModels.ChineseFoodPage;
using PosTouch.Views.ChildViews.Products;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Converters;
using System.Windows.Controls.Primitives;
using PosTouch.ViewModels.Products;
using PeltaLin.Core;
using PosTouch.Views.ChildViews.ShoppingcartPage.MealStandard;

namespace PosTouch.Views.ChildViews.ShoppingcartPage.ChineseFood
{
    public partial class ShoppingcartWindow : WindowEx
    {
        public bool ShowCouponInputView { get; set; }
        public ShoppingcartWindow(ShoppingcartRequestData requestData = null)
        {
            // A null argument becomes default request data, so the two setters below always
            // receive a non-null value from here.
            if (requestData == null)
            {
                requestData = new ShoppingcartRequestData();
            }

            // This is read before InitializeComponent. A maximized space-management window makes
            // this one open maximized too, unless small page mode already forces it.
            var lastState = ChineseFoodSpaceManageViewModel.Current.FormWindowState;
            ShoppingcartViewModel.Current.IsQuickOrder = requestData.Entry == ShoppingcartEntry.QuickOrder;
            InitializeComponent();
            // Small page mode fixes the restored size at 1024×768 and still opens maximized.
            if(BaseFormSetting.PageSizeMode == PageSizeMode.Small)
            {
                this.Width = 1024;
                this.Height = 768;
                WindowState = System.Windows.WindowState.Maximized;
            }
            else if (lastState == System.Windows.Forms.FormWindowState.Maximized)
            {
                WindowState = System.Windows.WindowState.Maximized;
            }

            // The cart model is set first because the selector setup copies its ordered-product
            // and ordered-category count dictionaries, which that step refreshes or clears.
            SetShoppingcartViewModel(requestData);
            SetCategoryProductSelector(requestData);
            Loaded +=
                new RoutedEventHandler(ShoppingcartWindow_Loaded);

            this.Closing += new System.ComponentModel.CancelEventHandler(ShoppingcartWindow_Closing);

            this.Closed += ShoppingcartWindow_Closed;

            this.IsVisibleChanged += ShoppingcartWindow_IsVisibleChanged;
        }

        private void SetShoppingcartViewModel(ShoppingcartRequestData requestData)
        {
            if (requestData == null)
            {
                return;
            }

            ShoppingcartViewModel.Current.shoppingCartWindow = this;

            // Additional orders reload the order batch and count what is already ordered, so the
            // selector can show those counts. Any other entry starts with cleared counts.
            if (requestData.Entry == ShoppingcartEntry.AdditionalOrder)
            {
                ShoppingcartViewModel.Current.RefreshOrderBatch();
                ShoppingcartViewModel.Current.InitOrderedProductCount();
            }
            else
            {
                ShoppingcartViewModel.Current.ClearOrderedProductCount();
            }

            ShoppingcartViewModel.Current.IsAdditionalOrderMode = requestData.Entry == ShoppingcartEntry.AdditionalOrder;

            this.DataContext = ShoppingcartViewModel.Current;
        }

        private void SetCategoryProductSelector(ShoppingcartRequestData requestData)
        {
            if (requestData == null)
            {
                return;
            }

            var systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();
            CategoryProductSelectorViewModel.Current.ProductInput = new ChineseFoodProductInput();
            CategoryProductSelectorViewModel.Current.IsShowDelayedProduction = requestData.IsShowDelayedProduction;
            CategoryProductSelectorViewModel.Current.ShowRemark = requestData.IsShowRemark;
            CategoryProductSelectorViewModel.Current.IsShowBillPrint = requestData.IsShowBillPrint;
            CategoryProductSelectorViewModel.Current.IsShowPeriodTimeMenu = true;
            CategoryProductSelectorViewModel.Current.OrderedProductCountDic = ShoppingcartViewModel.Current.OrderedProductCountDic;
            CategoryProductSelectorViewModel.Current.OrderedCategoryCountDic = ShoppingcartViewModel.Current.OrderedCategoryCountDic;
            if (requestData.Entry == ShoppingcartEntry.AdditionalOrder)
            {
                // Temporary products show only on additional orders, and only when the setting
                // reads "1". A missing setting defaults to "0", which hides them.
                CategoryProductSelectorViewModel.Current.IsShowTemporaryProduct = systemSettingRepository.GetValue(SystemSettingKey.ShowTemporaryProduct, "0") == "1";
            }
            else
            {
                CategoryProductSelectorViewModel.Current.IsShowTemporaryProduct = false;
            }
            // Load runs after every flag above is set, so it sees this entry's configuration.
            CategoryProductSelectorViewModel.Current.Load();
            productCenter.DataContext = CategoryProductSelectorViewModel.Current;
        }

        private void ShoppingcartWindow_Closed(object sender, EventArgs e)
        {
            // The selector model is shared through its static Current, so search mode is switched
            // off for the next window that uses it.
            CategoryProductSelectorViewModel.Current.UseSearchMode = false;
        }

        void ShoppingcartWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // An accepted dialog, or a case the cart model exempts, closes without refunds.
            // Otherwise the close is cancelled whenever refunding the coupon batches reports
            // failure.
            if (this.DialogResult == true || ShoppingcartViewModel.Current.ShouldSkipWindowClosingCouponRefund())
            {
                return;
            }

            e.Cancel = !ShoppingcartViewModel.Current.TryRefundCouponBatches(CouponExitReason.WindowClosing);
        }

        private void ShoppingcartWindow_IsVisibleChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            // The shared back-reference is cleared only when this window becomes hidden and the
            // guard, given the stored window and this one, agrees.
            if(!IsVisible && WindowReferenceGuard.ShouldClear(ShoppingcartViewModel.Current.shoppingCartWindow, this))
            {
                ShoppingcartViewModel.Current.shoppingCartWindow = null;
            }
        }

        void ShoppingcartWindow_Loaded(object sender, RoutedEventArgs e)
        {
            if (ShowCouponInputView)
            {
                // The coupon scan is queued on the dispatcher so it runs after loading finishes.
                // The flag is reset so the scan happens once per request.
                PeltaLin.UIKit.Extensions.BeginInvoke(this.Dispatcher, (Action) delegate
                    {
                        ShoppingcartViewModel.Current.ScanCouponBatch();
                        ShowCouponInputView = false;
                    });
            }

            if (this.Visibility == System.Windows.Visibility.Visible)
            {
                // RFID reading starts only if the window is actually visible when it loads.
                CategoryProductSelectorViewModel.Current.StartRFIDReadData();
            }

            ShoppingcartViewModel.Current.ShoppingcartInstance.Init(
                ShoppingcartViewModel.Current.Ticket, ShoppingcartViewModel.Current.Customer);

            ShoppingcartViewModel.Current.DoRestaurantOpenTableRule();
        }

        //餐标排菜打开
        private void btnMealStandard_Click(object sender, RoutedEventArgs e)
        {
            // Only one meal-standard package is allowed. The current ticket is checked first, then
            // any pending order saved for the current table.
            var hasExistMealStandardItems = ShoppingcartViewModel.Current.Ticket.Items.Where(t => t.StandardPackage != null);
            if (hasExistMealStandardItems != null && hasExistMealStandardItems.Count() > 0)
            {
                var messageController = ObjectsContainer.GetObject<IMessageController>();
                messageController.SetOwner(this);
                messageController.Alert("已存在餐标排菜套餐，不能再新增餐标", null, null, null);
                return;
            }
            var tableStatus = ShoppingcartViewModel.Current.CurrentTableStatus;
            if (tableStatus != null)
            {
                var pendingOrderRepo = ObjectsContainer.GetObject<IPendingOrderRepository>();
                var pending = pendingOrderRepo.GetPendinOrderByTableStatusUid(tableStatus.Uid);
                // When Items is null the lifted comparison is false, so the package check is
                // skipped.
                if (pending != null && pending.Items?.Count() > 0)
                {
                    if (pending.Items.Any(t => t.StandardPackage != null))
                    {
                        var messageController = ObjectsContainer.GetObject<IMessageController>();
                        messageController.SetOwner(this);
                        messageController.Alert("桌台已存在餐标排菜套餐，不能再新增餐标", null, null, null);
                        return;
                    }
                }
            }

            OpenMealStandardNumericKeyboard();
        }

        /// <summary>
        /// This takes two steps. The numeric keyboard collects the meal-standard amount, and only a
        /// confirmed result opens the meal-standard editor with that amount and the current ticket.
        /// </summary>
        private void OpenMealStandardNumericKeyboard()
        {
            var window = new MealStandardNumericKeyboard();
            window.SetOwner(this);
            var result = window.ShowDialog();
            if (result == true)
            {
                var dialog = new MealStandardWindow(new MealStandardViewModel(window.mealStandardNumeric, ShoppingcartViewModel.Current.Ticket));
                dialog.SetOwner(this);
                dialog.ShowDialog();
            }
        }
    }
}
