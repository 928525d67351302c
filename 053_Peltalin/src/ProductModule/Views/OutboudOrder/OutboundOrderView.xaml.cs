/*
 * Window for building an outbound stock order: it binds a supplied OutboundOrderViewModel, gives
 * the view model a back-reference and a focus callback, and forwards button, key and scale events
 * to it. While a quantity text box for a weighed product has focus, electronic-scale readings are
 * written into that row's quantity; the focus handlers set and clear the two fields that gate
 * this. A remark kept in this window is edited through a dialog and passed into the outbound
 * submission. The submission runs behind a waiting lock and then either closes the window or shows
 * an error.
 */
namespace PeltaLin.ProductModule.Views.OutboudOrder
{
    using PeltaLin.ProductModule.ViewModels;
    using PeltaLin.ProductModule.Views.Inventory;
    using PeltaLin.UIKit;
    using PeltaLin.UIKit.Controls;
    using PosTouch;
    using PeltaLin.Core;
    using PeltaLin.Domain.Events;
    using PeltaLin.Domain.Objects;
    using PeltaLin.Domain.Repositories;
    using PeltaLin.Infrastructure;
    using System.Linq;
    using System;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Controls;

    public partial class OutboundOrderView : WindowEx
    {
        /// <summary>
        /// The view model given to the constructor; handlers return early when it is null.
        /// </summary>
        OutboundOrderViewModel tempViewModel;

        /// <summary>
        /// Row whose quantity text box currently has focus; set on GotFocus, cleared on LostFocus,
        /// and used by WeightChanged as the target for scale readings.
        /// </summary>
        OutboundOrderItemViewModel txtNumberDataContext;

        /// <summary>
        /// 标识当前正在操作的产品是否为称重单品
        /// </summary>
        private bool isWeighProduct = false;

        // 出库订单备注
        private string outboundRemark = "";

        public OutboundOrderView(OutboundOrderViewModel viewModel)
        {
            this.InitializeComponent();

            viewModel.MessageController.SetOwner(this);
            this.DataContext = viewModel;
            this.tempViewModel = viewModel;
            viewModel.View = this;

            this.Left = 0;
            this.Top = 0;
            // With the global maximize flag the window fills the primary screen from the top-left;
            // otherwise it is centred, e.g. a 1024-wide window on a 1920-wide screen gets Left =
            // (1920 - 1024) / 2 = 448.
            if (GlobalProperty.IsWinMax)
            {
                this.Width = SystemParameters.PrimaryScreenWidth;
                this.Height = SystemParameters.PrimaryScreenHeight;
            }
            else
            {
                this.WindowState = WindowState.Normal;
                this.Left = (SystemParameters.PrimaryScreenWidth - this.Width) / 2;
                this.Top = (SystemParameters.PrimaryScreenHeight - this.Height) / 2;
            }

            // This runs once after the window loads, so the search box exists before focus is set,
            // and the scale subscription lasts only from load to unload.
            this.ExecuteOneTimeTaskOnControlLoaded(() =>
            {
                if (tempViewModel != null)
                {
                    tempViewModel.SelectProductGetFocus = this.SelectProductGetFocus;
                }

                this.SelectProductGetFocus();

                //订阅电子秤
                ElectrionicScaleModuleChangeEvent scaleModuleChangeEvent = new ElectrionicScaleModuleChangeEvent();
                scaleModuleChangeEvent.AddEventHandler(this.WeightChanged);

                // Unsubscribing on unload stops scale readings from reaching this window after it
                // is gone.
                this.ExecuteOneTimeTaskOnControlUnloaded(() =>
                {
                    scaleModuleChangeEvent.RemoveEventHandler(this.WeightChanged);
                });
            });
        }

        #region 公共方法

        /// <summary>商品搜索框获取焦点</summary>
        public void SelectProductGetFocus()
        {
            this.productSearch.Focus();
        }
        #endregion

        private void WeightChanged(ElectrionicScaleModuleChangeArgs scaleModuleChangeArgs)
        {
            //更新商品的数量
            if (!isWeighProduct) return;

            // Null events and zero or negative weights are dropped, so an empty scale never
            // changes the row's quantity.
            if (scaleModuleChangeArgs == null || scaleModuleChangeArgs.Weight <= 0) return;
            if (txtNumberDataContext != null)
                tempViewModel?.SetNumberForElectronicScale(scaleModuleChangeArgs.Weight, txtNumberDataContext);
        }

        private void Supplier_Click(object sender, MouseButtonEventArgs e)
        {
            if (tempViewModel == null) return;

            // When IsFullOrderSupplier is true, clicking a row's supplier does nothing.
            if (tempViewModel.IsFullOrderSupplier) return;

            // Only clicks on a Border whose DataContext is an order row continue; vm is that row.
            if (!((sender as Border)?.DataContext is OutboundOrderItemViewModel vm)) return;

            var selectedSupplierViewModel = new SelectedSupplierViewModel(vm.UId, vm.supplierId);

            // The user config value is read as text and checked with a substring test for
            // "stockflowin".
            var supStockFlowIn = ObjectsContainer.GetObject<IUserConfigRepository>().GetValue(UserConfigKeys.PosouttypeVVV).Contains("stockflowin");

            var selectSupplier = tempViewModel.SelectSupplierItem;

            //出库列表显示供应商
            if (supStockFlowIn && selectSupplier != null)
            {
                // With that setting on and an order-level supplier selected, that supplier is
                // appended to the row's list unless an entry with the same uid is already present.
                if (selectedSupplierViewModel?.SupplierList != null && selectedSupplierViewModel.SupplierList.FirstOrDefault(T => T.SupplyUid == selectSupplier.uid) == null)
                {
                    selectedSupplierViewModel.SupplierList.Add(new SupplyItemViewModel(selectSupplier, selectedSupplierViewModel));
                }
            }

            // The dialog opens only when at least one supplier is listed; the row's current
            // supplier is preselected, and the buy price changes only if the dialog returns true.
            if (selectedSupplierViewModel != null && selectedSupplierViewModel.SupplierList?.Count > 0)
            {
                selectedSupplierViewModel.SupplierUid = vm.supplierId;
                var selectWindow = new SelectSupplierWindow(selectedSupplierViewModel);
                selectWindow.SetOwner(this);
                if (selectWindow.ShowDialog() == true)
                {
                    vm.SetSupplierBuyPrice(selectWindow.SelectedSupplier);
                }
            }
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void txtNumber_GetFocus(object sender, RoutedEventArgs e)
        {
            if (!(sender is TextBoxEx textBox)) return;
            txtNumberDataContext = textBox.DataContext as OutboundOrderItemViewModel;

            if (txtNumberDataContext == null) return;

            var productRepository = ObjectsContainer.GetObject<IProductRepository>();

            // The weigh flag is looked up per product uid each time a quantity box gains focus.
            isWeighProduct = productRepository.IsWeighProduct(txtNumberDataContext.UId);
        }

        private void txtNumber_LostFocus(object sender, RoutedEventArgs e)
        {
            // Clearing both fields on lost focus stops scale readings from changing a row the user
            // has left.
            txtNumberDataContext = null;
            isWeighProduct = false;
        }

        private void Remark_Click(object sender, RoutedEventArgs e)
        {
            // The current remark is pre-filled; it is replaced only when the dialog returns true,
            // so closing it keeps the previous text.
            var submitOutboundOrder = new SubmitOutboundOrder(outboundRemark);
            submitOutboundOrder.SetOwner(this);
            var result = submitOutboundOrder.ShowDialog();
            if (result == true)
            {
                // 保存备注供后续提交出库使用
                outboundRemark = submitOutboundOrder.Remark;
            }
        }

        /// <summary>提交订单: 提交到出入库,出入库的明细状态为\待确认\</summary>
        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            this.SubmitOutboundOrder(true);
        }

        /// <summary>确认订单: 提交到出入库,出入库的明细状态为\已入库\</summary>
        private void Confirm_Click(object sender, RoutedEventArgs e)
        {
            // Confirming requires cashier authentication for the outbound-inventory key; plain
            // submit skips this check.
            if (!ModuleMainCommon.CashierAuthentication(true, new CashierAuthVerify(CashierAuthKey.OUTINVENTORY)))
            {
                return;
            }

            this.SubmitOutboundOrder(false);
        }

        private void SubmitOutboundOrder(bool confirmationRequired)
        {
            if (this.tempViewModel == null) return;

            // SubmitCommand acts as a precheck; false stops before any outbound work.
            if (!this.tempViewModel.SubmitCommand())
            {
                return;
            }

            var msgController = InstanceFactory.Current.GetInstance<IMessageController>();
            msgController.SetOwner(this);

            var msg = string.Empty;
            // The outbound call runs inside WaitingWorkerThread.Lock with a progress message; its
            // bool result picks the success or failure branch, and msg is filled from the lambda's
            // out argument.
            if (WaitingWorkerThread.Lock(LocalizeExtensions.Localize("出库操作"), LocalizeExtensions.Localize("系统正在处理商品出库，请稍后..."),
            () =>
            {
                return this.tempViewModel.OutboundOrder(outboundRemark, confirmationRequired, out msg);
            }))
            {
                // The success text depends on confirmationRequired, and the window closes only on
                // success.
                if (confirmationRequired)
                {
                    msgController.Alert(LocalizeExtensions.Localize("出库单已成功提交", "PeltaLin.ProductModule"));
                }
                else
                {
                    msgController.Alert(LocalizeExtensions.Localize("已成功出库", "PeltaLin.ProductModule"));
                }

                this.Close();
            }
            else
            {
                // A failure without a message falls back to a localized unknown-error text.
                if (string.IsNullOrEmpty(msg))
                {
                    msg = LocalizeExtensions.Localize("未知异常", "PeltaLin.ProductModule");
                }

                msgController.Alert(msg);
            }
        }

        /// <summary>商品搜索支持回车键搜索</summary>
        private void ProductSearch_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            //商品搜索回车搜索
            if (e.Key == Key.Return)
            {
                (this.tempViewModel?.SearchProductCommand as ICommand)?.Execute(null);
                // Marking Enter handled keeps the key from reaching the search box; a search
                // command that is not an ICommand is skipped silently.
                e.Handled = true;
            }
        }

    }
}
