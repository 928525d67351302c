using System.Collections.Generic;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.UIKit.Controls;
using PosTouch;

namespace PeltaLin.ProductModule.ViewModels
{
    /// <summary>
    /// One product (or style) group of the goods-received summary: its lines (specs/units).
    /// Held in no part; written from InventoryViewModel.BulidAddInventorySummaryViewModel.
    /// </summary>
    public class AddInventorySummaryItemViewModel : Bindable
    {
        public string ProductName { get; set; }

        public List<EditDomainItemViewModel> Items { get; set; }
    }

    /// <summary>
    /// The goods-received summary (InventorySummaryWindow/InventorySummaryWinodw): the lines of the
    /// goods-received list grouped by style, their totals, the supplier, remark and prepayment, and
    /// the stock-in submit (Confirm). Held in no part; written from its callers.
    /// </summary>
    public class AddInventorySummaryViewModel : Bindable
    {
        private readonly InventoryViewModel inventoryViewModel;
        private decimal totalQuantity;
        private decimal totalGiftQuantity;
        private decimal totalAmount;
        private string remark;
        private decimal money;

        public AddInventorySummaryViewModel(InventoryViewModel inventoryViewModel)
        {
            this.inventoryViewModel = inventoryViewModel;
        }

        public List<AddInventorySummaryItemViewModel> Items { get; set; } = new List<AddInventorySummaryItemViewModel>();

        public Supplier SelectedSupplier { get; set; }

        public string SupplierName => SelectedSupplier?.name;

        public bool IsShowBuyPrice { get; set; }

        /// <summary>Whether a line's product keeps batches (batch number, production and expiry dates).</summary>
        public bool IsContainBatchProduct { get; set; }

        /// <summary>The batch columns are shown only when a product of the list keeps batches.</summary>
        public bool IsOpenBatchCol => IsContainBatchProduct;

        public string Remark
        {
            get { return remark; }
            set { remark = value; RaiseNotifyPropertyChanged("Remark"); }
        }

        /// <summary>预付金 (prepayment to the supplier).</summary>
        public decimal Money
        {
            get { return money; }
            set { money = value; RaiseNotifyPropertyChanged("Money"); }
        }

        public decimal TotalQuantity
        {
            get { return totalQuantity; }
            private set { totalQuantity = value; RaiseNotifyPropertyChanged("TotalQuantity"); }
        }

        public decimal TotalGiftQuantity
        {
            get { return totalGiftQuantity; }
            private set { totalGiftQuantity = value; RaiseNotifyPropertyChanged("TotalGiftQuantity"); }
        }

        public decimal TotalAmount
        {
            get { return totalAmount; }
            private set { totalAmount = value; RaiseNotifyPropertyChanged("TotalAmount"); }
        }

        private IEnumerable<EditDomainItemViewModel> AllLines => (Items ?? new List<AddInventorySummaryItemViewModel>()).Where(o => o.Items != null).SelectMany(o => o.Items);

        /// <summary>Recomputes the quantity, gift and amount (quantity × buy price) totals.</summary>
        public void RefreshTotalInfo()
        {
            var lines = AllLines.ToList();
            TotalQuantity = lines.Sum(o => o.Quantity);
            TotalGiftQuantity = lines.Sum(o => o.GiftQuantity);
            TotalAmount = lines.Sum(o => o.Quantity * o.BuyPrice);
        }

        /// <summary>
        /// A repeated (weighed) product stands on several lines with one buy price: a price typed on
        /// one line is given to the product's other lines.
        /// </summary>
        public void RefreshOtherRepeatPInfo(EditDomainItemViewModel changed)
        {
            if (changed == null)
            {
                return;
            }
            foreach (var line in AllLines.Where(o => o != changed && o.ProductUid == changed.ProductUid))
            {
                line.SetBuyPrice(changed.BuyPrice);
            }
        }

        /// <summary>
        /// Submits the stock-in: the summary's quantities, prices and suppliers go back to the
        /// goods-received list, the draft is kept marked "submitting" (-1) until the store server
        /// answers, and the lines are sent under the list's global flow number
        /// (SystemSettingKey.InvertoryGlobalUid, so a retried submit is the same flow).
        /// true: accepted (the list and its draft are cleared); false: refused (msg shown, the
        /// draft kept as a normal draft); null: no answer (the draft stays "submitting" and the
        /// list is locked for a retry of the same flow).
        /// </summary>
        public bool? Confirm(List<AddInventorySummaryItemViewModel> items, decimal money, string remark, bool isConfirmRequest, int noUpdateProductSupplier)
        {
            Items = items;
            inventoryViewModel.SaveAfterInventorySummary(this);
            var lines = inventoryViewModel.AllInventoryItems.Where(o => (o.Stock ?? 0) > 0 || (o.GiftUnitQuantity ?? 0) > 0).Cast<StockProduct>().ToList();
            if (lines.Count == 0)
            {
                return false;
            }

            var systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();
            string flowNo = systemSettingRepository.GetValue(SystemSettingKey.InvertoryGlobalUid, "");
            long flowUid;
            if (!long.TryParse(flowNo, out flowUid) || flowUid <= 0)
            {
                flowUid = UIdGenerator.CreateNew();
                systemSettingRepository.Set(SystemSettingKey.InvertoryGlobalUid, flowUid.ToString(), "进货货流全局编号");
            }
            inventoryViewModel.SaveTempFile(-1);

            string msg;
            bool? result = StockFlowInManager.StockIn(lines, money, remark, isConfirmRequest, noUpdateProductSupplier, flowUid, out msg);
            if (result == true)
            {
                systemSettingRepository.Set(SystemSettingKey.InvertoryGlobalUid, "", "进货货流全局编号");
                inventoryViewModel.IsForbidChange = false;
                inventoryViewModel.ClearOrderCommand.Execute(null);
            }
            else if (result == false)
            {
                inventoryViewModel.SaveTempFile(0);
                InstanceFactory.Current.GetInstance<IMessageController>().Alert(LocalizeExtensions.Localize("进货提交失败：") + msg);
            }
            else
            {
                // The outcome is unknown: the list is locked (as getHistory's retry restores it) so
                // only the same flow can be sent again, and the draft keeps its "submitting" mark.
                inventoryViewModel.IsForbidChange = true;
            }
            return result;
        }
    }
}
