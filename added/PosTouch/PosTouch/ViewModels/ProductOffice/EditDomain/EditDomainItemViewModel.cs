/*
 * Holds one editable goods row whose price, quantity and unit feed each other through property
 * setters. Setting BuyPrice or Quantity recomputes TotalAmount and raises the notices the view
 * binds to, and choosing a unit rewrites the three prices from the product's base prices. The
 * owning editor plugs in RefreshTotalCountInfo, ChooseSupplier and ReadWeight, and each is called
 * only when set. Price and BuyPrice round on read, to 3 places on a stock page and 2 elsewhere,
 * while the fields keep what was set.
 */
using PeltaLin;
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PosTouch.Views;

namespace PosTouch.ViewModels.ProductOffice.EditDomain
{
    /// <summary>
    /// One product row of the restaurant version's Windows Forms goods editors (stock in, discard,
    /// request; ProductOfficeEditManager builds them): unit, quantity, free quantity, price by page
    /// type, stock, batch and dates, supplier and discard reason. Its rules follow the product
    /// module's row of the same name (PeltaLin.ProductModule.ViewModels.EditDomainItemViewModel).
    /// </summary>
    public class EditDomainItemViewModel : BaseWinFormViewModel<EditDomainItemViewModel>
    {
        private string name;
        private decimal buyPrice;
        private decimal sellPrice;
        private decimal transferPrice;
        private decimal quantity;
        private decimal giftQuantity;
        private string totalAmount;
        private string unit;
        private long unitUid;
        private List<ProductUnit> units;
        private string discardReason;
        private long discardReasonUid;
        private List<DiscardReason> discardReasons;
        private string supplierName;

        /// <summary>刷新合计 (the editor's total line)</summary>
        public Action RefreshTotalCountInfo;

        /// <summary>回车确认 (Enter in a row confirms the editor)</summary>
        public Action ConfirmAction;

        /// <summary>
        /// Defaults: quantity editable, buy price shown and editable; the transfer price stays
        /// hidden until the editor turns it on. Each row gets its own batch and date component.
        /// </summary>
        public EditDomainItemViewModel()
        {
            IsQuantityEnable = true;
            IsShowBuyPrice = true;
            IsEditBuyPrice = true;
            AddInventoryOptionComponent = new AddInventoryOptionComponentViewModel();
        }

        public bool IsShowBuyPrice { get; set; }

        public bool IsEditBuyPrice { get; set; }

        public bool IsShowTransferPrice { get; set; }

        public bool IsQuantityEnable { get; set; }

        /// <summary>进货价可编辑</summary>
        public bool IsEditPrice
        {
            get { return IsShowBuyPrice && IsEditBuyPrice; }
        }

        public int Index { get; set; }

        public EditPageType PageType { get; set; }

        public long ProductUid { get; set; }

        public Product Product { get; set; }

        public string Specification { get; set; }

        public string Name
        {
            get { return name; }
            set { name = value; NotifyPropertyChanged(o => o.Name); }
        }

        public decimal BuyPrice
        {
            // Rounds on read only: 1.2345 reads 1.235 on a stock page (three places, half away
            // from zero) and 1.23 elsewhere, while the field keeps 1.2345.
            get { return Math.Round(buyPrice, PageType == EditPageType.Stock ? 3 : 2, MidpointRounding.AwayFromZero); }
            set
            {
                // The field is set before the total is recomputed, because RefreshTotalAmount
                // reads it through Price. Price and PriceInfo depend on it, hence their notices.
                buyPrice = value;
                RefreshTotalAmount();
                NotifyPropertyChanged(o => o.BuyPrice);
                NotifyPropertyChanged(o => o.Price);
                NotifyPropertyChanged(o => o.PriceInfo);
            }
        }

        public decimal SellPrice
        {
            get { return sellPrice; }
            set { sellPrice = value; NotifyPropertyChanged(o => o.SellPrice); }
        }

        public decimal TransferPrice
        {
            get { return transferPrice; }
            set { transferPrice = value; NotifyPropertyChanged(o => o.TransferPrice); }
        }

        /// <summary>
        /// The row's price: the transfer price (or the selling price when it is hidden) on a transfer,
        /// else the buy price (or the selling price when the buy price is hidden); setting it sets the
        /// buy price.
        /// </summary>
        public decimal Price
        {
            get
            {
                decimal value = PageType == EditPageType.Transfer
                    ? (IsShowTransferPrice ? TransferPrice : SellPrice)
                    : (IsShowBuyPrice ? BuyPrice : SellPrice);
                // BuyPrice is already rounded; this second rounding matters for the transfer and
                // sell prices, which are stored unrounded.
                return Math.Round(value, PageType == EditPageType.Stock ? 3 : 2, MidpointRounding.AwayFromZero);
            }
            set { BuyPrice = value; }
        }

        public string PriceInfo
        {
            get
            {
                // A hidden transfer price is masked rather than shown as the selling price that
                // Price falls back to.
                if (PageType == EditPageType.Transfer && !IsShowTransferPrice)
                {
                    return "**";
                }
                return Price.ToString();
            }
        }

        public decimal? Stock { get; set; }

        public string StockInfo
        {
            // Shows up to three decimals with no trailing zeros, so 12.5000 shows 12.5; no stock
            // shows an empty cell.
            get { return Stock.HasValue ? Stock.Value.ToString("0.###") : ""; }
        }

        public decimal Quantity
        {
            get { return quantity; }
            set
            {
                // Order: field, row total, notice, then the editor's total line, so
                // RefreshTotalCountInfo already sees the new quantity.
                quantity = value;
                RefreshTotalAmount();
                NotifyPropertyChanged(o => o.Quantity);
                RefreshTotalCountInfo?.Invoke();
            }
        }

        /// <summary>赠送数量</summary>
        public decimal GiftQuantity
        {
            get { return giftQuantity; }
            set { giftQuantity = value; NotifyPropertyChanged(o => o.GiftQuantity); }
        }

        public string TotalAmount
        {
            get { return totalAmount; }
            set { totalAmount = value; NotifyPropertyChanged(o => o.TotalAmount); }
        }

        private void RefreshTotalAmount()
        {
            // Uses Price, so the total follows the page type's price and rounding; GiftQuantity is
            // not counted. This final rounding is to even: a price of 0.125 on a stock page times
            // 1 gives 0.12.
            TotalAmount = Math.Round(Price * Quantity, 2).ToString();
        }

        public string Unit
        {
            get { return unit; }
            set { unit = value; NotifyPropertyChanged(o => o.Unit); }
        }

        /// <summary>
        /// The chosen unit; choosing one of Units also takes its name, and its price through the
        /// product's unit exchange rate (ProductUnitManager).
        /// </summary>
        public long UnitUid
        {
            get { return unitUid; }
            set
            {
                // Re-selecting the same unit returns here, so prices typed for it are not replaced
                // by the product's.
                if (unitUid == value)
                {
                    return;
                }
                unitUid = value;
                var chosen = Units?.FirstOrDefault(o => o.UId == value);
                // An id not in Units, or a row without a product, only changes the id; the name
                // and prices stay.
                if (chosen != null && Product != null)
                {
                    Unit = chosen.Name;
                    decimal exchange;
                    // Rates are keyed by product uid and unit uid joined with a dash. A pair with
                    // no entry counts as rate 1, which keeps the base prices.
                    string key = Product.uId.ToString() + '-' + chosen.UId.ToString();
                    if (!ProductUnitManager.ProductUnitExchange.TryGetValue(key, out exchange))
                    {
                        exchange = 1m;
                    }
                    // Prices come from the product's base prices, not the current ones, so
                    // switching units never compounds: buy price 10 with rate 12 gives 120
                    // whatever unit was chosen before. Setting BuyPrice also refreshes the row
                    // total.
                    BuyPrice = Math.Round(Product.buyPrice * exchange, 2);
                    SellPrice = Math.Round(Product.sellPrice * exchange, 2);
                    TransferPrice = Math.Round(Product.TransferPrice * exchange, 2);
                }
                NotifyPropertyChanged(o => o.UnitUid);
            }
        }

        public List<ProductUnit> Units
        {
            get { return units; }
            set { units = value; NotifyPropertyChanged(o => o.Units); }
        }

        /// <summary>报损原因</summary>
        public string DiscardReason
        {
            get { return discardReason; }
            set { discardReason = value; NotifyPropertyChanged(o => o.DiscardReason); }
        }

        public long DiscardReasonUid
        {
            get { return discardReasonUid; }
            set
            {
                // There is no same-value check here, so every set re-reads the list; an id not
                // found keeps the previous reason text.
                discardReasonUid = value;
                var reason = DiscardReasons?.FirstOrDefault(o => o.Uid == value);
                if (reason != null)
                {
                    DiscardReason = reason.Detail;
                }
                NotifyPropertyChanged(o => o.DiscardReasonUid);
            }
        }

        public List<DiscardReason> DiscardReasons
        {
            get { return discardReasons; }
            set { discardReasons = value; NotifyPropertyChanged(o => o.DiscardReasons); }
        }

        public long SupplierUid { get; set; }

        public string SupplierName
        {
            get { return supplierName; }
            set { supplierName = value; NotifyPropertyChanged(o => o.SupplierName); }
        }

        /// <summary>批次号、生产日期、到期日期</summary>
        public AddInventoryOptionComponentViewModel AddInventoryOptionComponent { get; set; }

        /// <summary>选择供应商: the page (the command's parameter) answers the chosen supplier</summary>
        public Func<IWinFormPage, Supplier> ChooseSupplier { get; set; }

        public IViewCommand SupplierChooseCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    // The command's parameter is used when it is a page, else the row's current
                    // page. A null answer (nothing chosen) leaves the supplier as it was.
                    var supplier = ChooseSupplier?.Invoke(obj as IWinFormPage ?? CurrentPage);
                    if (supplier != null)
                    {
                        SupplierUid = supplier.uid;
                        SupplierName = supplier.name;
                    }
                });
            }
        }

        /// <summary>称重: the weight the scale reads (in the product's unit) becomes the quantity</summary>
        public Func<decimal?> ReadWeight { get; set; }

        public IViewCommand DiscardInventoryGetWeightCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    var weight = ReadWeight?.Invoke();
                    // No reading, or a zero or negative weight, leaves the quantity alone;
                    // otherwise setting Quantity also refreshes the row total and the editor's
                    // total line.
                    if (weight.HasValue && weight.Value > 0)
                    {
                        Quantity = weight.Value;
                    }
                });
            }
        }

        /// <summary>选择报损原因: the first reason when none is chosen yet</summary>
        public IViewCommand ReasonCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    // Uid 0 counts as no choice. Once a reason is set the command does nothing,
                    // and an empty or missing list does nothing either.
                    if (DiscardReasonUid == 0 && DiscardReasons != null && DiscardReasons.Count > 0)
                    {
                        DiscardReasonUid = DiscardReasons[0].Uid;
                    }
                });
            }
        }
    }

    /// <summary>
    /// The batch number and the production and expiry dates of a goods-received row.
    /// </summary>
    public class AddInventoryOptionComponentViewModel : BaseWinFormViewModel<AddInventoryOptionComponentViewModel>
    {
        private string batchNumber;
        /// <summary>
        /// Both dates start at midnight of the day the component is created.
        /// </summary>
        private DateTime productionDate = DateTime.Today;
        private DateTime expiryDate = DateTime.Today;

        public string BatchNumber
        {
            get { return batchNumber; }
            set { batchNumber = value; NotifyPropertyChanged(o => o.BatchNumber); }
        }

        public DateTime ProductionDate
        {
            get { return productionDate; }
            set { productionDate = value; NotifyPropertyChanged(o => o.ProductionDate); }
        }

        public DateTime ExpiryDate
        {
            get { return expiryDate; }
            set { expiryDate = value; NotifyPropertyChanged(o => o.ExpiryDate); }
        }
    }
}
