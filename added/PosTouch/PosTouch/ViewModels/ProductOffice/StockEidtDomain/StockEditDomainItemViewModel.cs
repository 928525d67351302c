using PeltaLin;
using System;
using PeltaLin.Domain.Objects;

namespace PosTouch.ViewModels.ProductOffice.StockEidtDomain
{
    /// <summary>
    /// One product row of the restaurant version's stock count editor (Stock/MSEditDomainItemView):
    /// the product's stock in the till, the counted quantity and the difference; Status moves from
    /// Default to Passed once a quantity is counted.
    /// </summary>
    public class StockEditDomainItemViewModel : BaseWinFormViewModel<StockEditDomainItemViewModel>
    {
        private decimal quantity;
        private StockEditDomainItemStatus status;

        public Action ConfirmAction;

        public Product Product { get; set; }

        public long ProductUid { get; set; }

        public int Index { get; set; }

        public string Name { get; set; }

        public string Unit { get; set; }

        /// <summary>库存 (the till's stock)</summary>
        public decimal Stock { get; set; }

        /// <summary>盘点数量</summary>
        public decimal Quantity
        {
            get { return quantity; }
            set
            {
                quantity = value;
                if (Status == StockEditDomainItemStatus.Default)
                {
                    Status = StockEditDomainItemStatus.Passed;
                }
                NotifyPropertyChanged(o => o.Quantity);
                NotifyPropertyChanged(o => o.DifferenceInfo);
            }
        }

        /// <summary>盈亏 (counted less the stock)</summary>
        public string DifferenceInfo
        {
            get { return (Quantity - Stock).ToString("0.###"); }
        }

        public StockEditDomainItemStatus Status
        {
            get { return status; }
            set { status = value; NotifyPropertyChanged(o => o.Status); }
        }
    }
}
