using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PeltaLin;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;

namespace PosTouch.ViewModels.TicketViewModels
{
    /// <summary>
    /// The batch picker of a refunded line (RefundProductBatchPage): the batches the line was sold from
    /// (V_TicketItem.batchCosts, with their dates and supplier read from the product's batches), each with the
    /// quantity given back. Together they may not exceed the sold quantity; ApplyTo gives the line their sum.
    /// </summary>
    public class RefundProductBatchViewModel : BaseWinFormViewModel<RefundProductBatchViewModel>
    {
        public RefundProductBatchViewModel(RefundProductItemViewModel item)
        {
            Item = item;
            var batches = (ObjectsContainer.GetObject<IProductBatchRepository>().GetByProductUid(item.ProductUId) ?? Enumerable.Empty<ProductBatch>()).ToList();
            RefundProductBatchItemViewModelList = (item.TicketItem.batchCosts ?? new List<ProductBatchCost>())
                .GroupBy(o => o.batchUid)
                .Select(o =>
                {
                    var cost = o.First();
                    var row = new RefundProductBatchItemViewModel(cost, batches.FirstOrDefault(b => b.uid == cost.batchUid), item.Quantity);
                    var before = item.RefundBatches.FirstOrDefault(b => b.BatchUid == cost.batchUid);
                    if (before != null) row.RefundQuantity = before.RefundQuantity;
                    return row;
                })
                .ToList();
        }

        public RefundProductItemViewModel Item { get; private set; }

        public string ProductName { get { return Item.Name; } }

        public List<RefundProductBatchItemViewModel> RefundProductBatchItemViewModelList { get; private set; }

        /// <summary>
        /// False (msg says why) when the batches together give back more than was sold.
        /// </summary>
        public bool Confirm(out string msg)
        {
            msg = null;
            var total = RefundProductBatchItemViewModelList.Sum(o => o.RefundQuantityValue);
            if (total > Item.Quantity)
            {
                msg = string.Format("退货数量不能大于可退数量{0}".Localize(), Item.Quantity.ToString("0.###"));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Gives the line the batches with a refund quantity and their sum as its refund quantity.
        /// </summary>
        public void ApplyTo(RefundProductItemViewModel item)
        {
            item.RefundBatches = RefundProductBatchItemViewModelList.Where(o => o.RefundQuantityValue > 0).ToList();
            item.RefundQuantity = item.RefundBatches.Sum(o => o.RefundQuantityValue).ToString("0.###");
        }

        public IViewCommand ConfirmCommand
        {
            get
            {
                return new ActionCommand(o =>
                {
                    string msg;
                    if (!Confirm(out msg))
                    {
                        AppMessageBox.Show(msg);
                        return;
                    }
                    Close(DialogResult.OK);
                });
            }
        }

        public IViewCommand CancelCommand
        {
            get { return new ActionCommand(o => Close(DialogResult.Cancel)); }
        }

        private void Close(DialogResult result)
        {
            if (CurrentPage != null)
            {
                CurrentPage.PageDialogResult = result;
                CurrentPage.Back();
            }
        }
    }

    /// <summary>
    /// One batch of a refunded line: its number, production and expiry dates, shelf life and supplier, how much
    /// may be given back (the line's sold quantity) and how much is (RefundQuantity as typed).
    /// </summary>
    public class RefundProductBatchItemViewModel : BaseWinFormViewModel<RefundProductBatchItemViewModel>
    {
        private string refundQuantity;

        public RefundProductBatchItemViewModel(ProductBatchCost cost, ProductBatch batch, decimal refundableQuantity)
        {
            BatchUid = cost.batchUid;
            BatchNo = string.IsNullOrEmpty(cost.batchNo) ? batch?.batchNO : cost.batchNo;
            ProductionDate = batch?.productionDate?.ToString("yyyy-MM-dd");
            ExpiryDate = batch?.expiryDate?.ToString("yyyy-MM-dd");
            ShelfLife = batch?.shelfLife?.ToString();
            SupplierName = batch?.supplierName;
            RefundableQuantity = refundableQuantity;
        }

        public long BatchUid { get; private set; }

        public string BatchNo { get; private set; }

        public string ProductionDate { get; private set; }

        public string ExpiryDate { get; private set; }

        public string ShelfLife { get; private set; }

        public string SupplierName { get; private set; }

        public decimal RefundableQuantity { get; private set; }

        public string RefundQuantity
        {
            get { return refundQuantity; }
            set
            {
                refundQuantity = value;
                NotifyPropertyChanged(o => o.RefundQuantity);
            }
        }

        /// <summary>The refund quantity as a number: 0 when not a number or below 0, at most the refundable quantity.</summary>
        public decimal RefundQuantityValue
        {
            get
            {
                decimal value;
                if (!decimal.TryParse(RefundQuantity, out value) || value < 0) return 0;
                return Math.Min(value, RefundableQuantity);
            }
        }
    }
}
