/*
 * Batch stock-in window bound to an AddInventorySummaryViewModel. The constructor trims the grid
 * when batch columns are off, and the date, remark and supplier handlers change the model or a
 * single line through child dialogs. Both submit buttons lead to Submit, which checks every line's
 * quantities, counts supplier mismatches, may ask for a prepayment amount, then passes items,
 * money, remark, the request flag and a checkbox value to the model's Confirm. Submit maps
 * Confirm's nullable result onto DialogResultEx before closing. The confirm button first requires
 * cashier authentication for the add-inventory key.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.ProductModule.ViewModels;
using PeltaLin.UIKit.Controls;
using System;
using PeltaLin.UIKit;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MessageBoxResult = PeltaLin.UIKit.Controls.MessageBoxResult;

namespace PeltaLin.ProductModule.Views.Inventory
{
    /// <summary>
    /// 批量进货窗口
    /// </summary>
    public partial class InventorySummaryWinodw : WindowEx
    {
        /// <summary>
        /// The same object as DataContext, kept typed so the handlers can read and write Remark,
        /// Money, Items and SelectedSupplier without casting.
        /// </summary>
        private AddInventorySummaryViewModel _addInventorySummaryViewModel;

        public InventorySummaryWinodw(AddInventorySummaryViewModel model)
        {
            this.InitializeComponent();
            this.DataContext = model;
            _addInventorySummaryViewModel = model;
            // With batch columns off, columns 4 and 5 collapse to zero width and column 1 widens
            // to 300 to fill the freed space.
            if (!_addInventorySummaryViewModel.IsOpenBatchCol)
            {
                PeltaLin_ProductModule_Views_Inventory_ProductName4.Width = new GridLength(0);
                PeltaLin_ProductModule_Views_Inventory_ProductName5.Width = new GridLength(0);
                PeltaLin_ProductModule_Views_Inventory_ProductName1.Width = new GridLength(300);
            }
        }

        private void SelectDate1Click(object sender, MouseButtonEventArgs e)
        {
            var dateTimePickerTextBox = sender as DateTimePickerTextBox;

            // The day picker opens on today, allows years from 10 before to 10 after, and allows
            // all months; a cancelled pick has no value, so the textbox keeps its current date.
            var result = SelectDateTimeService.SelectDay(DateTime.Now, DateTimeRange.Year.CreateBeforeAndAfterYear(10), DateTimeRange.Month.All, null, Window.GetWindow(this), "Theme.DateTimePickerWindow.SelectDayStyle1");
            if (result.HasValue)
            {
                dateTimePickerTextBox.DateTime = result;
            }
        }

        private void btnReark_Click(object sender, RoutedEventArgs e)
        {
            var winod = new InventoryRemarkWindow();
            winod.Owner = this;
            // An existing remark pre-fills the dialog; the remark is written back only on a true
            // dialog result, so cancelling leaves it as it was.
            if (_addInventorySummaryViewModel != null && !String.IsNullOrWhiteSpace(_addInventorySummaryViewModel.Remark))
            {
                winod.RemarkTxt = _addInventorySummaryViewModel.Remark;
            }
            var result = winod.ShowDialog();
            if (result == true && _addInventorySummaryViewModel != null)
            {
                _addInventorySummaryViewModel.Remark = winod.RemarkTxt;
            }
        }

        private void btnRequest_Click(object sender, RoutedEventArgs e)
        {
            // The request path skips cashier authentication and passes true as isConfirmRequest.
            Submit(true);
        }

        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {

            // A failed authentication returns before any validation or dialog runs.
            if (!ModuleMainCommon.CashierAuthentication(true, new CashierAuthVerify(CashierAuthKey.ADDINVENTORY)))
            {
                return;
            }
            Submit(false);        
        }

        private void Submit(bool isConfirmRequest)
        {
            // sg holds the first positive supplier uid seen, and sgErr turns true once a different
            // positive uid appears. sgCount counts lines whose supplier differs from the selected
            // supplier. Lines with SupplierUid 0 or less affect none of the three. Example: uids
            // 5, 5, 7 with supplier 5 selected give sg=5, sgErr=true and sgCount=1.
            long sg = 0;
            bool sgErr = false;
            var sgCount = 0;
            var msgDialog = ObjectsContainer.GetObject<IMessageController>();
            msgDialog.SetOwner(this);
            foreach (var item in _addInventorySummaryViewModel.Items)
            {
                foreach (var i in item.Items)
                {

                    // The first line with a negative quantity, a negative gift quantity, or both
                    // at zero aborts the whole submit before anything is confirmed.
                    if (i.Quantity < 0)
                    {
                        msgDialog.Alert(LocalizeExtensions.Localize("进货数量不允许小于0，请核对！"));
                        return;
                    }

                    if (i.GiftQuantity < 0)
                    {
                        msgDialog.Alert(LocalizeExtensions.Localize("赠送数量不允许小于0，请核对！"));
                        return;
                    }

                    if (i.Quantity == 0 && i.GiftQuantity == 0)
                    {
                        msgDialog.Alert(LocalizeExtensions.Localize("进货数量和赠送数量不能同时等于0，请核对！"));
                        return;
                    }
                    if (i.SupplierUid > 0)
                    {
                        if (sg == 0) 
                        { 
                            sg = i.SupplierUid;
                        }
                        else if(sg!= i.SupplierUid)
                        {
                           sgErr = true;
                        }
                        if (i.SupplierUid != _addInventorySummaryViewModel?.SelectedSupplier?.uid)
                        {
                            sgCount++;
                        }
                    }
                }
            }

            var userConfigRepository = ObjectsContainer.GetObject<IUserConfigRepository>();
            // The mismatch prompt appears only when the config value contains "stockflowin" and at
            // least one line mismatches; Cancel aborts, and any other answer continues.
            if (userConfigRepository.GetValue(UserConfigKeys.PosouttypeVVV).Contains("stockflowin") && sgCount > 0)
            {

                var alert = msgDialog.OKCancel(string.Format(LocalizeExtensions.Localize("列表有{0}个商品的供应商 不是{1}，请确认是否提交？\r\n（注：多个供货商，不支持预付金。如需输入预付金，请按供货商进货）"), sgCount, _addInventorySummaryViewModel?.SelectedSupplier?.name ?? ""), LocalizeExtensions.Localize("出库"), LocalizeExtensions.Localize("提交"), LocalizeExtensions.Localize("取消"));
                if(alert == MessageBoxResult.Cancel)
                {
                    return;
                }
             
            }
            

            // Mixed suppliers only show a notice and skip the money window, so Money keeps
            // whatever value it already held; the submit still goes on.
            if (sgErr)
            {
                msgDialog.Alert(LocalizeExtensions.Localize("该货单有多个供货商，不支持预付金。如需输入预付金，请按供货商进货。"));
            }
            else
            {
                // If the money window is cancelled, Money keeps its previous value.
                var winow = new InventoryMoneyWindow();
                winow.Owner = this;
                var result = winow.ShowDialog();
                if (result == true)
                {
                    _addInventorySummaryViewModel.Money = winow.InputMoney;
                }
            }
            // A checked box passes 0; an unchecked or indeterminate (null) box passes 1.
            int mark = UpdateSupplierCheckBox.IsChecked == true ? 0 : 1;
            var originChecked = _addInventorySummaryViewModel.Confirm(_addInventorySummaryViewModel.Items, _addInventorySummaryViewModel.Money, _addInventorySummaryViewModel.Remark, isConfirmRequest, mark);
            // A true result shows a completion alert and sets OK, and null sets Yes silently. A
            // false result leaves DialogResultEx unset. The window closes in every case that gets
            // this far.
            if (originChecked == true)
            {
                msgDialog.Alert(LocalizeExtensions.Localize("进货提交完成"));
                DialogResultEx = MessageBoxResult.OK;
            }
            else if (originChecked == null)
            {
                DialogResultEx = MessageBoxResult.Yes;
            }
            Close();
        }

        private void Supplier_Click(object sender, MouseButtonEventArgs e)
        {
            var border = sender as Border;

            // Only clicks on a Border whose DataContext is an EditDomainItemViewModel go on; other
            // senders return quietly.
            var vm = border?.DataContext as EditDomainItemViewModel;
            if (vm == null)
            {
                return;
            }

            //获取商品的供应商列表
            var @VM = new SelectedSupplierViewModel(vm.ProductUid, vm.SupplierUid);

            
            var userConfigRepository = ObjectsContainer.GetObject<IUserConfigRepository>();


            var selectSupplier = _addInventorySummaryViewModel?.SelectedSupplier;
            // With "stockflowin" configured and a supplier chosen for the whole order, that
            // supplier is added to the list if absent, so it can be picked even when it is not
            // among the product's own suppliers.
            if (userConfigRepository.GetValue(UserConfigKeys.PosouttypeVVV).Contains("stockflowin")&&  selectSupplier != null)
            {
                if (@VM?.SupplierList != null && @VM.SupplierList.FirstOrDefault(T => T.SupplyUid == selectSupplier.uid) == null)
                {
                    @VM.SupplierList.Add(new SupplyItemViewModel(selectSupplier, @VM));
                }
            }

            // The supplier window opens only when at least one supplier is available, and the
            // line's current supplier is preselected. Only a true result hands the chosen supplier
            // to SetSupplierBuyPrice on that line.
            if (@VM?.SupplierList?.Count() > 0)
            {
                @VM.SupplierUid = vm.SupplierUid;
                var view = new SelectSupplierWindow(@VM);
                view.SetOwner(this);
                var result = view.ShowDialog();
                if (result == true)
                {
                    vm.SetSupplierBuyPrice(view.SelectedSupplier);
                }
            }
        }
    }
}
