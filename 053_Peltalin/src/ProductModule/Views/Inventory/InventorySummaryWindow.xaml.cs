/*
 * Code-behind for the purchase-summary window over an AddInventorySummaryViewModel, which it keeps
 * as both DataContext and a field. The constructor sizes the product grid and hides columns
 * according to the batch and warehouse settings. The remark, request-review and direct-purchase
 * buttons lead into Submit. Submit checks each SKU's quantities, counts supplier mismatches, may
 * collect a prepayment amount, then calls the model's Confirm and closes. Clicking a row's
 * supplier cell opens a supplier picker and writes the choice back to that row.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.ProductModule.ViewModels;
using PeltaLin.UIKit.Controls;
using PeltaLin.UIKit;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System;
using PeltaLin.ProductModule.Models;
using MessageBoxResult = PeltaLin.UIKit.Controls.MessageBoxResult;

namespace PeltaLin.ProductModule.Views.Inventory
{
    /// <summary>
    /// InventorySummaryWindow.xaml 的交互逻辑
    /// </summary>
    public partial class InventorySummaryWindow : WindowEx
    {
        /// <summary>
        /// Same instance as DataContext; the handlers read and write Remark, Money, Items and
        /// SelectedSupplier through it.
        /// </summary>
        private AddInventorySummaryViewModel _addInventorySummaryViewModel;
        public InventorySummaryWindow(AddInventorySummaryViewModel model)
        {
            InitializeComponent();
            DataContext = model;
            _addInventorySummaryViewModel = model;
            //宽度
            dgProduct.Width = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Size.Width;

            // Without batch columns, two columns collapse to zero width and the product-name
            // column gets a fixed 300 to take up the freed space.
            if(!_addInventorySummaryViewModel.IsOpenBatchCol)
            {
                PeltaLin_ProductModule_Views_Inventory_ProductName4.Width = new GridLength(0);
                PeltaLin_ProductModule_Views_Inventory_ProductName5.Width = new GridLength(0);
                PeltaLin_ProductModule_Views_Inventory_ProductName1.Width = new GridLength(300);
            }

            // 是否有仓库
            if (PosClientContext.IndustryVersion != IndustryVersion.Warehouse)
            { 
                // This column is collapsed unless the industry version is Warehouse.
                PeltaLin_ProductModule_Views_Inventory_ProductName9.Width = new GridLength(0);
            }
        }

        /// <summary>
        /// 选择进货日期
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SelectDate1Click(object sender, MouseButtonEventArgs e)
        {
            DateTimePickerTextBox selector = sender as DateTimePickerTextBox;
            // The picker starts at today and allows dates from ten years before to ten years
            // after. A null result leaves the field unchanged.
            var model = SelectDateTimeService.SelectDay(DateTime.Now, DateTimeRange.Year.CreateBeforeAndAfterYear(10), DateTimeRange.Month.All, null, Window.GetWindow(this), "Theme.DateTimePickerWindow.SelectDayStyle1");
            if (model != null)
            {
                selector.DateTime = model;
            }
        }

        /// <summary>
        /// 备注按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnReark_Click(object sender, RoutedEventArgs e)
        {
            InventoryRemarkWindow window = new InventoryRemarkWindow();
            window.Owner = this; ;
            // An existing remark is prefilled only when it is not blank.
            if (_addInventorySummaryViewModel != null && !string.IsNullOrWhiteSpace(_addInventorySummaryViewModel.Remark))
            {
                window.RemarkTxt = _addInventorySummaryViewModel.Remark;
            }
            bool? isOK = window.ShowDialog();
            // The remark is replaced only when the dialog returns true; cancelling keeps the old
            // text.
            if (isOK ?? false)
            {
                if (_addInventorySummaryViewModel != null)
                {
                    _addInventorySummaryViewModel.Remark = window.RemarkTxt;
                }
            }
        }

        /// <summary>
        /// 请求审核
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRequest_Click(object sender, RoutedEventArgs e)
        {
            // Passing true marks the submission as a review request rather than a direct purchase.
            this.Submit(true);
        }

        /// <summary>
        /// 直接进货
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {
            // A direct purchase needs cashier authentication for the add-inventory key. If that
            // fails, nothing is submitted and the window stays open.
            if (!ModuleMainCommon.CashierAuthentication(true, new CashierAuthVerify(CashierAuthKey.ADDINVENTORY)))
            {
                return;
            }
            this.Submit(false);
        }

        /// <summary>
        /// 进一步判断流程
        /// </summary>
        /// <param name="isConfirmRequest"></param>
        private void Submit(bool isConfirmRequest)
        {
            // Holds the first positive supplier uid seen; 0 means none has been seen yet.
            long? supplierUidFirst = 0;
            bool hasSupplyDiff = false      ; //是否进货里面有不同供应商，默认没有
            int noSupplierCount = 0;        //未选择供应商的商品个数
            var objMsg = ObjectsContainer.GetObject<IMessageController>(); //记录消息框
            objMsg.SetOwner(this);
            // Validation stops at the first bad SKU with an alert and returns before any dialog or
            // Confirm, leaving the window open.
            foreach (var item in _addInventorySummaryViewModel.Items)
            {
                foreach (var sku in item.Items)
                {
                    if (sku.Quantity<0)
                    {
                        objMsg.Alert(LocalizeExtensions.Localize("进货数量不允许小于0，请核对！"));
                        return;
                    }

                    if (sku.GiftQuantity < 0)
                    {
                        objMsg.Alert(LocalizeExtensions.Localize("赠送数量不允许小于0，请核对！"));
                        return;
                    }
                    // For example, quantity 0 with gift 2 passes, but quantity 0 with gift 0 is
                    // rejected.
                    if (sku.Quantity==0 && sku.GiftQuantity==0)
                    {
                        objMsg.Alert(LocalizeExtensions.Localize("进货数量和赠送数量不能同时等于0，请核对！"));
                        return;
                    }
                    // SKUs without a positive supplier uid take no part in either supplier check.
                    if(sku.SupplierUid > 0)
                    {
                        if (supplierUidFirst == 0)
                        {
                            supplierUidFirst = sku.SupplierUid;
                        }
                        else
                        {
                            // For example, with uids 5, 5, 7 the third SKU sets hasSupplyDiff
                            // because it differs from the first, 5.
                            if (supplierUidFirst != sku.SupplierUid)
                            {
                                hasSupplyDiff = true;
                            }
                        }
                        // This counts SKUs whose supplier differs from the header's selected
                        // supplier. With no selection, the comparison is against null, so every
                        // SKU that has a supplier counts.
                        if (sku.SupplierUid != _addInventorySummaryViewModel?.SelectedSupplier?.uid)
                        {
                            noSupplierCount++;
                        }
                    }
                }
            }

            // 出库 判断供应商都一至
            if (ObjectsContainer.GetObject<IUserConfigRepository>().GetValue(UserConfigKeys.PosouttypeVVV).Contains("stockflowin") && noSupplierCount > 0)
            {
                // The user is asked to confirm only when the out-type config contains
                // "stockflowin" and at least one SKU mismatches; a No answer aborts the
                // submission.
                var miss1 = objMsg.OKCancel(string.Format(LocalizeExtensions.Localize("列表有{0}个商品的供应商 不是{1}，请确认是否提交？\r\n（注：多个供货商，不支持预付金。如需输入预付金，请按供货商进货）"),
                    noSupplierCount, _addInventorySummaryViewModel?.SelectedSupplier?.name ?? ""), LocalizeExtensions.Localize("出库"), LocalizeExtensions.Localize("提交"), LocalizeExtensions.Localize("取消"));
                if (miss1 == MessageBoxResult.No) return;
            }

            // A prepayment is offered only when there is a single supplier. With several suppliers
            // the user gets a notice only, and Money keeps its current value.
            if (hasSupplyDiff)
            {
                objMsg.Alert(LocalizeExtensions.Localize("该货单有多个供货商，不支持预付金。如需输入预付金，请按供货商进货。"));
            }
            else
            {
                var windowMoney = new InventoryMoneyWindow();
                windowMoney.Owner = this;
                bool? isOK = windowMoney.ShowDialog();
                // If the money dialog is not confirmed, Money is left as it was.
                if (isOK ?? false)
                {
                    _addInventorySummaryViewModel.Money = windowMoney.InputMoney;
                }
            }

            // A checked box maps to 0; an unchecked or indeterminate box maps to 1.
            int judgeIsUpdStock = (UpdateSupplierCheckBox.IsChecked??false) ? 0:1 ;
            var result = _addInventorySummaryViewModel.Confirm(_addInventorySummaryViewModel.Items, _addInventorySummaryViewModel.Money, _addInventorySummaryViewModel.Remark, isConfirmRequest, judgeIsUpdStock);
            // True gives a success alert and an OK result, and null gives Cancel. False sets no
            // result. The window closes in all three cases.
            if (result??false)
            {
                objMsg.Alert(LocalizeExtensions.Localize("进货提交完成"));
                base.DialogResultEx = MessageBoxResult.OK;
            }
            else if (result == null)
            {
                base.DialogResultEx = MessageBoxResult.Cancel;
            }
            this.Close();
        }

        /// <summary>
        /// 供应商选择
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Supplier_Click(object sender, MouseButtonEventArgs e)
        {
            // 供应商选择
            var d2 = (sender as Border)?.DataContext as EditDomainItemViewModel;
            // Only rows whose DataContext is an EditDomainItemViewModel go on.
            if (d2 == null) { return; }
            // The picker model is built from the row's product uid and its current supplier uid.
            var supplyRepository = new SelectedSupplierViewModel(d2.ProductUid, d2.SupplierUid);
            var judIsNewOutWarehouse = ObjectsContainer.GetObject<IUserConfigRepository>().GetValue(UserConfigKeys.PosouttypeVVV).Contains("stockflowin");
            var tempSupplier = _addInventorySummaryViewModel?.SelectedSupplier;
            // In stockflowin mode, the header supplier is added to the list if it is missing, so
            // it can always be chosen for this row.
            if (judIsNewOutWarehouse && tempSupplier!=null)
            {
                // 判断当前商品是 供应商列表 是否在当前下拉列表中,如果不在则赋值到列表中
                var filterSupplier = supplyRepository?.SupplierList?.FirstOrDefault((x) =>
                {
                    return x.SupplyUid == tempSupplier.uid;
                });
                if (supplyRepository?.SupplierList != null && filterSupplier == null)
                {
                    supplyRepository.SupplierList.Add(new SupplyItemViewModel(tempSupplier, supplyRepository));
                }
            }
            // The picker opens only when at least one supplier is listed; otherwise the click does
            // nothing.
            if (supplyRepository?.SupplierList?.Count() > 0)
            {
                supplyRepository.SupplierUid = d2.SupplierUid;
                SelectSupplierWindow win = new SelectSupplierWindow(supplyRepository);
                win.SetOwner(this);
                bool? isOK = win.ShowDialog();
                if (isOK ?? false)
                {
                    // On confirm, the chosen supplier is applied to the row through
                    // SetSupplierBuyPrice.
                    d2.SetSupplierBuyPrice(win.SelectedSupplier);
                }
            }
        }
    }
}
