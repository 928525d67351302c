using PeltaLin.Core;

namespace PeltaLin.StockTakingModule
{
    /// <summary>
    /// One product line of the count page: its stock before the count, the counted stock typed or
    /// scanned in, and the difference in units and at the selling price (kept on the sheet).
    /// </summary>
    public class PageStoreItemViewModel : Bindable
    {
        private readonly StockTakingSheet sheet;

        internal PageStoreItemViewModel(StockTakingSheet sheet, StockTakingItem item, string categoryName)
        {
            this.sheet = sheet;
            ProductUid = item.ProductUid;
            Barcode = item.Barcode;
            Name = item.Name;
            Unit = item.UniName;
            SellPrice = item.ProductSellPrice;
            CategoryUid = item.CategoryUid;
            CategoryName = categoryName;
        }

        public long ProductUid { get; }
        public string Barcode { get; }
        public string Name { get; }
        public string Unit { get; }
        public decimal SellPrice { get; }
        public long CategoryUid { get; }
        public string CategoryName { get; }

        public decimal OldStock => sheet.GetOldStock(ProductUid);

        public bool IsCounted => sheet.IsCounted(ProductUid);

        /// <summary>
        /// The counted stock; empty until the product is counted. A negative count is refused.
        /// </summary>
        public decimal? NewStock
        {
            get { return IsCounted ? sheet.GetNewStock(ProductUid) : (decimal?)null; }
            set
            {
                if (value.HasValue && sheet.Count(ProductUid, value.Value))
                {
                    Changed?.Invoke();
                }
                Refresh();
            }
        }

        public decimal? DifferenceStock => IsCounted ? sheet.GetDifferenceStock(ProductUid) : (decimal?)null;

        public decimal? DifferenceAmount => IsCounted ? sheet.GetDifferenceAmount(ProductUid) : (decimal?)null;

        /// <summary>
        /// Called when the line's count changes (the page recounts its totals).
        /// </summary>
        internal System.Action Changed { get; set; }

        internal void Refresh()
        {
            RaiseNotifyPropertyChanged(nameof(NewStock));
            RaiseNotifyPropertyChanged(nameof(IsCounted));
            RaiseNotifyPropertyChanged(nameof(DifferenceStock));
            RaiseNotifyPropertyChanged(nameof(DifferenceAmount));
        }
    }
}
