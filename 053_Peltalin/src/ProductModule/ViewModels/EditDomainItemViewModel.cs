/*
 * Holds one editable product line for the stock, stock-add, order and transfer pages, and keeps
 * its prices, quantity and displayed totals consistent. PageType chooses which price is shown, how
 * it is rounded and when values are masked as "**", so it should be set before prices or
 * quantities are assigned. The setters for quantity and prices recompute a total string and call
 * Action hooks supplied by the owner, so the page can refresh its counts and summary. Changing the
 * unit reloads base prices from the product repository and scales them by a per-unit rate.
 * SetSupplierBuyPrice picks a buy price from supplier and price-repository data, depending on a
 * cashier permission. A separate options view-model holds batch and date fields with commands that
 * toggle month pickers.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PosTouch;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.ProductModule.ViewModels
{
    /// <summary>
    /// 编辑盘点、进货、损溢商品ViewModel
    /// </summary>
    public class EditDomainItemViewModel : Bindable
    {
        /// <summary>
        /// 刷新总数量
        /// </summary>
        public Action RefreshTotalCountInfo;

        /// <summary>
        /// 确认操作
        /// </summary>
        public Action ConfirmAction;

        /// <summary>
        /// Invoked after BuyPrice, Quantity, GiftQuantity and Price are set, so the owner can
        /// recompute its summary; SellPrice and SetBuyPrice do not invoke it.
        /// </summary>
        public Action RefreshSummaryTotalInfo;

        /// <summary>
        /// Invoked only by the BuyPrice setter, with this instance as its argument; SetBuyPrice
        /// changes the price without calling it, so a price can be applied to this line without
        /// firing the hook again.
        /// </summary>
        public Action<EditDomainItemViewModel> RefreshOtherRepeatPInfo;

        /// <summary>
        /// 是否显示进货价
        /// </summary>
        public bool IsShowBuyPrice { get; set; } = true;

        /// <summary>
        /// 是否显示库存
        /// </summary>
        public bool IsShowStock { get; set; } = true;
        
        /// <summary>
        /// 是否可以编辑进货价
        /// </summary>
        public bool IsEditBuyPrice { get; set; } = true;

        /// <summary>
        /// 是否显示调货价
        /// </summary>
        public bool IsShowTransferPrice { get; set; } = true;

        public bool IsShowBatch { get; set; } = true;

        #region 统一model

        private string name;

        /// <summary>
        /// Prices are stored unrounded; their getters round them on each read, so comparisons
        /// inside the setters use the raw values.
        /// </summary>
        private decimal buyPrice;
        private decimal sellPrice;
        private decimal transferPrice;
        private decimal giftQuantity;
        private decimal inventoryAmount;
        /// <summary>
        /// Holds the raw number text produced by decimal.ToString(); the TotalAmount getter adds
        /// the currency prefix or the "**" mask.
        /// </summary>
        private string totalAmount;
        private bool isShowLastBuyPrice;
        private Nullable<decimal> lastBuyPrice;
        private string unit;
        private long unitUid;
        private List<ProductUnit> units;
        private string discardReason;
        private long discardReasonUid;
        private List<DiscardReason> discardReasons;
        private string supplierName;
        private string specification;
        private string remark;

        /// <summary>
        /// Only read by the UnitUid setter. A key such as "151-12" has its rate multiplied into the
        /// base prices; a key that is absent means the base prices are used unscaled.
        /// </summary>
        private readonly Dictionary<string, decimal> ProductUnitExchange = new Dictionary<string, decimal>();//Key为ProductUid-ProductUnitUid，例151-0表示151的0级单位，value = 单位系数
        /// <summary>
        /// Resolved once per instance from ObjectsContainer and used only by SetSupplierBuyPrice.
        /// </summary>
        private IProductPriceRepository productPriceRepository = ObjectsContainer.GetObject<IProductPriceRepository>();

        public EditDomainItemViewModel()
        {
            // Created here so the options component is never null on a new instance; its own
            // constructor sets both dates to today.
            AddInventoryOptionComponent = new AddInventoryOptionComponentViewModel();
            // Defaults to true; QuantityEnableAndReUpload also requires the weighed-product rule
            // in QuantityEnable to allow editing.
            IsQuantityEnable = true;

        }

        public bool IsQuantityEnable { get; set; }

        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
                RaiseNotifyPropertyChanged();
            }
        }

        public decimal BuyPrice
        {
            get
            {
                // Stock pages round to 3 decimals away from zero, e.g. 1.2345 becomes 1.235; other
                // pages use Math.Round's default to-even rounding at 2 decimals, e.g. 1.125
                // becomes 1.12.
                if (PageType == EditPageType.Stock)
                {
                    return Math.Round(buyPrice, 3, MidpointRounding.AwayFromZero);
                }

                return Math.Round(buyPrice, 2);
            }
            set
            {
                // Compared against the unrounded field, so setting the same raw value does
                // nothing. A real change recomputes the total, calls both hooks and notifies
                // Price, because Price can read BuyPrice.
                if (buyPrice != value)
                {
                    buyPrice = value;
                    RefreshTotalAmount();
                    RefreshOtherRepeatPInfo?.Invoke(this);
                    RefreshSummaryTotalInfo?.Invoke();
                    RaiseNotifyPropertyChanged();
                    RaiseNotifyPropertyChanged(nameof(Price));
                }
            }
        }

        /// <summary>
        /// Does the same as the BuyPrice setter but skips RefreshOtherRepeatPInfo and
        /// RefreshSummaryTotalInfo.
        /// </summary>
        public void SetBuyPrice(decimal value)
        {
            if (buyPrice != value)
            {
                buyPrice = value;
                RefreshTotalAmount();
                RaiseNotifyPropertyChanged(nameof(BuyPrice));
                RaiseNotifyPropertyChanged(nameof(Price));
            }
        }

        private void RefreshTotalAmount()
        {
            // Transfer pages multiply by Price, which is the transfer or sell price. Other pages
            // use the buy price when it is shown and StockActionMode is not "1", and the sell
            // price otherwise. For example, Quantity 3 and BuyPrice 2.50 give "7.50". The rounded
            // getters are used here, not the raw fields.
            switch (PageType)
            {
                case EditPageType.Transfer:
                    TotalAmount = (Quantity * Price).ToString();
                    break;
                default:
                    var userConfigRepository = ObjectsContainer.GetObject<IUserConfigRepository>();
                    if (IsShowBuyPrice && !userConfigRepository.EqualsValue(UserConfigKeys.StockActionMode, "1"))
                    {
                        TotalAmount = (Quantity * BuyPrice).ToString();
                    }
                    else
                    {
                        TotalAmount = (Quantity * SellPrice).ToString();
                    }
                    break;
            }
        }

        /// <summary>
        /// Keyed by ProductUid. On Order pages the UnitUid setter takes its base buy price from
        /// this map when it has an entry.
        /// </summary>
        public Dictionary<long, decimal> DicProductBuyPrice { get; set; }

        public decimal SellPrice
        {
            get
            {
                return Math.Round(sellPrice, 2);
            }
            // Unlike BuyPrice, there is no equality check and no summary hook; every assignment
            // recomputes the total and notifies Price.
            set
            {
                sellPrice = value;
                RefreshTotalAmount();

                RaiseNotifyPropertyChanged();
                RaiseNotifyPropertyChanged(nameof(Price));
            }
        }

        /// <summary>
        /// 调货原价
        /// </summary>
        public decimal OriTransferPrice { get; set; }

        /// <summary>
        /// Setting this does not recompute the total. On Transfer pages Price and the total pick it
        /// up the next time they are refreshed.
        /// </summary>
        public decimal TransferPrice
        {
            get
            {
                return Math.Round(transferPrice, 2);
            }
            set
            {
                transferPrice = value;

                RaiseNotifyPropertyChanged(nameof(transferPrice));
            }
        }

        public decimal Price
        {
            get
            {
                // Chooses the price shown for the page: on Transfer pages the transfer price if
                // visible, else the sell price; on other pages the buy price if visible, else the
                // sell price. The result is rounded again using the same rule as BuyPrice.
                var priceValue = decimal.Zero;
                switch (PageType)
                {
                    case EditPageType.Transfer:
                        priceValue = IsShowTransferPrice ? TransferPrice : SellPrice;
                        break;
                    default:
                        priceValue = IsShowBuyPrice ? BuyPrice : SellPrice;
                        break;
                }
                if (PageType == EditPageType.Stock)
                {
                    return Math.Round(priceValue, 3, MidpointRounding.AwayFromZero);
                }

                return Math.Round(priceValue, 2);
            }
            set
            {
                // Always writes BuyPrice, even on Transfer pages, so the BuyPrice setter's total
                // and hooks run before the steps below.
                BuyPrice = value;

                var userConfigRepository = ObjectsContainer.GetObject<IUserConfigRepository>();
                if (!userConfigRepository.EqualsValue(UserConfigKeys.StockActionMode, "1"))
                {
                    // Overwrites the total with the unrounded input, e.g. Quantity 2 times 1.005
                    // gives "2.010", unless StockActionMode is "1".
                    TotalAmount = (Quantity * value).ToString();
                }
                RaiseNotifyPropertyChanged(nameof(Price));
                RaiseNotifyPropertyChanged(nameof(PriceInfo));
                RefreshSummaryTotalInfo?.Invoke();

                if (PageType == EditPageType.Stock)
                {
                    // Assigns the backing field directly; the InventoryAmount setter would derive
                    // BuyPrice again from amount divided by quantity.
                    inventoryAmount = Price * Quantity;
                }

                RaiseNotifyPropertyChanged(nameof(InventoryAmount));
            }
        }

        public string PriceInfo
        {
            get
            {
                // On StockAdd and Order pages the value is masked only when IsShowPrice is false
                // and the buy price is the shown price. On Transfer pages it is masked when the
                // transfer price is hidden.
                switch (PageType)
                {
                    case EditPageType.StockAdd:
                    case EditPageType.Order:
                        return IsShowPrice || !IsShowBuyPrice ? Price.ToMoney() : "**";
                    case EditPageType.Transfer:
                        return IsShowTransferPrice ? Price.ToString() : "**";
                    default:
                        return Price.ToString();
                }
            }
        }

        public decimal? Stock { get; set; }

        public string StockInfo
        {
            get
            {
                // StockAdd shows null stock as 0 or masks it. Other pages call ToString on the
                // nullable, which gives an empty string for null.
                if (PageType == EditPageType.StockAdd)
                {
                    return IsShowStock ? (Stock ?? 0).ToString() : "**";
                }

                return Stock.ToString();
            }
        }

        private decimal quantity { get; set; }

        public decimal Quantity
        {
            get
            {
                return quantity;
            }
            // There is no equality check, so every assignment refreshes the total, both count
            // hooks and, on Stock pages, the inventory amount, which is kept at Price times
            // Quantity.
            set
            {
                quantity = value;
                RefreshTotalAmount();
                RefreshTotalCountInfo?.Invoke();
                RefreshSummaryTotalInfo?.Invoke();

                RaiseNotifyPropertyChanged();

                if (PageType == EditPageType.Stock)
                {
                    inventoryAmount = Price * Quantity;
                }

                RaiseNotifyPropertyChanged(nameof(InventoryAmount));
            }
        }

        /// <summary>
        /// 是否允许修改数量（称重商品称重后不允许直接修改）
        /// </summary>
        public bool QuantityEnable
        {
            // Editing is blocked only for a weighed product on StockAdd or Stock pages whose
            // operation code appears in WeighProductOperateConfig; other pages leave PosOperate
            // empty and always return true. Repositories are looked up on every read.
            get
            {
                var productRepository = ObjectsContainer.GetObject<IProductRepository>();
                var PosOperate = "";
                if (PageType == EditPageType.StockAdd)
                {
                    PosOperate = "damageReport";
                }
                else if (PageType == EditPageType.Stock)
                {
                    PosOperate = "stockFlowIn";
                }
                /*变更原因：称重限制*/
                return string.IsNullOrEmpty(PosOperate) == true ||
                    productRepository.IsWeighProduct(ProductUid) == false ||
                    !ObjectsContainer.GetObject<IUserConfigRepository>().GetValue(UserConfigKeys.WeighProductOperateConfig).Contains(PosOperate)
                    ;
            }
        }

        public bool QuantityEnableAndReUpload => IsQuantityEnable && QuantityEnable;

        public string Category { get; set; }

        public decimal GiftQuantity
        {
            get
            {
                return giftQuantity;
            }
            // Changes the summary hook only; gift quantity is not part of TotalAmount.
            set
            {
                giftQuantity = value;
                RefreshSummaryTotalInfo?.Invoke();

                RaiseNotifyPropertyChanged();
            }
        }

        public decimal InventoryAmount
        {
            get { return inventoryAmount; }
            // When Quantity is non-zero, the amount is turned back into a unit buy price, e.g. 10
            // over 4 sets BuyPrice 2.5, and the BuyPrice setter then runs its total and hooks.
            // With zero quantity only the amount is stored.
            set
            {
                inventoryAmount = value;

                if (Quantity != decimal.Zero)
                {
                    BuyPrice = inventoryAmount / Quantity;
                }

                RaiseNotifyPropertyChanged(nameof(InventoryAmount));
            }
        }

        /// <summary>
        /// Evaluated on each read from the global client context; true only for the Retail industry
        /// version.
        /// </summary>
        public bool IsShowInventoryAmount => PosClientContext.IndustryVersion == IndustryVersion.Retail;

        public string TotalAmount
        {
            get
            {
                // Uses the same masking rules as PriceInfo. Other pages prefix the value with a
                // subtotal label, so "7.50" is shown after that label and the ¥ sign.
                switch (PageType)
                {
                    case EditPageType.StockAdd:
                    case EditPageType.Order:
                        var userConfigRepository = ObjectsContainer.GetObject<IUserConfigRepository>();
                        return IsShowPrice || !IsShowBuyPrice ? $"¥{totalAmount}" : "**";
                    case EditPageType.Transfer:
                        return IsShowTransferPrice ? $"¥{totalAmount}" : "**";
                    default:
                        return $"小计：¥{totalAmount}";
                }
            }
            set
            {
                totalAmount = value;
                RaiseNotifyPropertyChanged();
            }
        }

        public bool IsShowLastBuyPrice
        {
            get { return isShowLastBuyPrice; }
            set
            {
                isShowLastBuyPrice = value;
                RaiseNotifyPropertyChanged();
            }
        }

        public Nullable<decimal> LastBuyPrice
        {
            get { return lastBuyPrice; }
            set
            {
                lastBuyPrice = value;
                RaiseNotifyPropertyChanged();
            }
        }

        public string LastBuyPriceInfo => LastBuyPrice == null ? "" : $"上次进货价：¥{LastBuyPrice}";

        public string Unit
        {
            get
            {
                // Re-derives the name from Units whenever UnitUid is positive and matches an
                // entry, and caches it in the field. Otherwise it returns the last assigned name.
                if (Units != null && Units.Count > 0 && UnitUid > 0)
                {
                    var findModel = Units.FirstOrDefault(T => T.UId == UnitUid);
                    if (findModel != null)
                    {
                        unit = findModel.Name;
                    }
                }
                return unit;
            }
            set
            {
                unit = value;
                RaiseNotifyPropertyChanged();
            }
        }

        public long UnitUid
        {
            get { return unitUid; }
            set
            {
                // Prices are recalculated only when the unit actually changes from an already
                // positive unit. The first assignment from 0 only stores the value, so loading a
                // line does not overwrite its prices.
                if (unitUid != value && unitUid > 0)
                {
                    unitUid = value;
                    // Built after the new unitUid is stored, so the key refers to the newly
                    // selected unit.
                    string key=$"{ProductUid}-{UnitUid}";
                    var product = ObjectsContainer.GetObject<IProductRepository>().GetProductByUId(ProductUid);
                    // The base buy price defaults to the product's own price; Order pages prefer
                    // the DicProductBuyPrice entry and Transfer pages use OriTransferPrice
                    // instead.
                    var originalBuyPrice = product.buyPrice;
                    if (PageType == EditPageType.Order)
                    {
                        if (DicProductBuyPrice != null && DicProductBuyPrice.ContainsKey(ProductUid))
                        {
                            originalBuyPrice = DicProductBuyPrice[ProductUid];
                        }
                    }
                    else if (PageType == EditPageType.Transfer)
                    {
                        originalBuyPrice = OriTransferPrice;
                    }
                    // With a rate, e.g. base 2.00 and rate 12, BuyPrice and TransferPrice become
                    // 24.00; Stock pages scale lastBuyPrice when it is set. SellPrice is scaled
                    // only on StockAdd and Transfer pages.
                    if (ProductUnitExchange.ContainsKey(key))
                    {
                        decimal unitRate = ProductUnitExchange[key];
                        if (PageType == EditPageType.Stock)
                        {
                            BuyPrice = (lastBuyPrice ?? originalBuyPrice) * unitRate;
                        }
                        else
                        {
                            BuyPrice = originalBuyPrice * unitRate;
                        }
                        TransferPrice = originalBuyPrice * unitRate;
                        if (PageType == EditPageType.StockAdd || PageType == EditPageType.Transfer)
                        {
                            SellPrice = product.sellPrice * unitRate;
                        }
                    }
                    else
                    {
                        // Without a rate, every page resets SellPrice to the product's price and
                        // uses the unscaled base prices.
                        SellPrice = product.sellPrice;
                        if (PageType == EditPageType.Stock)
                        {
                            BuyPrice = lastBuyPrice ?? originalBuyPrice;
                        }
                        else
                        {
                            BuyPrice = originalBuyPrice;
                        }
                        TransferPrice = originalBuyPrice;
                    }
                }
                else
                {
                    unitUid = value;
                }
                // Refreshes the display name from Units; it becomes null when the list is null or
                // has no matching entry.
                Unit = Units?.FirstOrDefault(t => t.UId == unitUid)?.Name;

                RaiseNotifyPropertyChanged();
                RaiseNotifyPropertyChanged(nameof(Price));
            }
        }

        public List<ProductUnit> Units
        {
            get { return units; }
            set
            {
                units = value;
                RaiseNotifyPropertyChanged();
            }
        }

        public string DiscardReason
        {
            get { return discardReason; }
            set
            {
                discardReason = value;
                RaiseNotifyPropertyChanged();
            }
        }

        public long DiscardReasonUid
        {
            get { return discardReasonUid; }
            set
            {
                discardReasonUid = value;
                // Copies the matching reason's Detail into DiscardReason. An unknown Uid or a null
                // list leaves the previous text in place.
                var model = DiscardReasons?.FirstOrDefault(T => T.Uid == discardReasonUid);

                if (model != null)
                {
                    DiscardReason = model.Detail;
                }

                RaiseNotifyPropertyChanged();
            }
        }

        public List<DiscardReason> DiscardReasons
        {
            get { return discardReasons; }
            set
            {
                discardReasons = value;
                RaiseNotifyPropertyChanged();
            }
        }

        public string SupplierName
        {
            get { return supplierName; }
            set
            {
                supplierName = value;
                RaiseNotifyPropertyChanged();
            }
        }

        public long SupplierUid { get; set; }

        #endregion 统一model
        #region Model初始化使用

        public string PriceTitle
        {
            get
            {
                // Returns localized labels; the Stock and Transfer labels follow the same
                // visibility flags that Price uses to pick its source.
                switch (PageType)
                {
                    case EditPageType.Stock:
                        return IsShowBuyPrice ? "进货价".Localize() : "销售价".Localize();
                    case EditPageType.Order:
                        return "订货价".Localize();
                    case EditPageType.Transfer:
                        return IsShowTransferPrice ? "调货价".Localize() : "销售价".Localize();
                    default:
                        return "价格".Localize();
                }
            }
        }

        /// <summary>
        /// Price can be edited only when the buy price is both visible and marked editable.
        /// </summary>
        public bool IsEditPrice => IsShowBuyPrice && IsEditBuyPrice;

        public string Specification
        {
            get
            {
                return specification;
            }
            set
            {
                specification = value;
                RaiseNotifyPropertyChanged();
            }
        }

        public string Remark
        {
            get
            {
                return remark;
            }
            set
            {
                remark = value;
                RaiseNotifyPropertyChanged();
            }
        }

        public bool IsNewSupplyChain { get; set; }

        public long ProductUid { get; set; }

        /// <summary>
        /// 跟当前ViewModel关联的商品信息，已关联的属性不需要再初始化
        /// </summary>
        public Product Product { get; set; }

        /// <summary>
        /// 是否有需要输入序列号的商品
        /// </summary>
        public bool IsContainBatchProduct { get; set; }

        /// <summary>
        /// 调货是否读取秤的数据
        /// </summary>
        public bool IsReadScaleOnTransfer { get; set; }

        /// <summary>
        /// Forwards to the owner's ConfirmAction; it does nothing when no action is set.
        /// </summary>
        public void Confirm()
        {
            ConfirmAction?.Invoke();
        }

        #endregion Model初始化使用

        public OptionComponentViewModel OptionComponent { get; set; }

        public AddInventoryOptionComponentViewModel AddInventoryOptionComponent { get; set; }

        public EditPageType PageType { get; set; }

        public bool IsShowPrice { get; set; }

        public int Index { get; set; }

        public long? RepeatProductSpecUid { get; set; }

        internal void SetSupplierBuyPrice(Supplier s)
        {
            // Supplier identity is copied before any permission check, so it is kept even when no
            // price is applied.
            if (s != null)
            {
                SupplierUid = s.uid;
                SupplierName = s.name;
            }
            // Returns early for new-supply-chain lines when the SupplyChainBuyPrice permission
            // check fails. The same check is repeated below for the other lines.
            if (IsNewSupplyChain && !ModuleMainCommon.CashierAuthentication(false, new CashierAuthVerify(CashierAuthKey.SupplyChainBuyPrice, false, 1L)))
            {
                return;
            }
            var hasPriceAuth = ModuleMainCommon.CashierAuthentication(false, new CashierAuthVerify(CashierAuthKey.SupplyChainBuyPrice, false, 1L));
            if (s != null && s.SupplierRange != null)
            {
                //n 当前供应商最近进货价 - 辅助配置（分类）- 商品-修改进价-一级规格value
                if (hasPriceAuth)
                {
                    // With permission, the order of precedence is the supplier's last buy price,
                    // then the stored product price, then the supplier's buy price, each rounded
                    // to 3 decimals away from zero. The first one found wins.
                    if (s.SupplierRange.LastBuyPrice.HasValue)
                    {
                        BuyPrice = Math.Round(s.SupplierRange.LastBuyPrice.Value, 3, MidpointRounding.AwayFromZero);

                        return;
                    }
                    var findProductPrice = productPriceRepository.GetProductPriceByProductUid(ProductUid);
                    if (findProductPrice != null)
                    {
                        BuyPrice = Math.Round(findProductPrice.LastBuyPrice, 3, MidpointRounding.AwayFromZero);
                        return;
                    }
                    if (s.SupplierRange.BuyPrice.HasValue)
                    {
                        BuyPrice = Math.Round(s.SupplierRange.BuyPrice.Value, 3, MidpointRounding.AwayFromZero);
                        return;
                    }
                }
                else if (s.SupplierRange.BuyPrice.HasValue)
                {
                    BuyPrice = s.SupplierRange.BuyPrice.Value;
                    return;
                }
            }
            else
            {
                // With no supplier range, only the stored product price is tried. If nothing
                // applies, BuyPrice keeps its current value.
                if (hasPriceAuth)
                {
                    var findProductPrice = productPriceRepository.GetProductPriceByProductUid(ProductUid);
                    if (findProductPrice != null)
                    {
                        BuyPrice = Math.Round(findProductPrice.LastBuyPrice, 3, MidpointRounding.AwayFromZero);
                        return;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Has no members of its own; an instance can be held in the OptionComponent property.
    /// </summary>
    public class OptionComponentViewModel : Bindable
    {
        public OptionComponentViewModel()
        {
        }
    }

    /// <summary>
    /// Holds the batch number, production and expiry dates, shelf life and month-picker visibility
    /// flags for the AddInventoryOptionComponent of a line.
    /// </summary>
    public class AddInventoryOptionComponentViewModel : Bindable
    {
        private string batchNumber;

        private DateTime productionDate;

        private DateTime expiryDate;

        private string shelfLife;

        private bool isShowProductDateMonth;

        private bool isShowExpiryDateMonth;

        public AddInventoryOptionComponentViewModel()
        {
            ProductionDate = DateTime.Now.Date;
            ExpiryDate = DateTime.Now.Date;
        }

        public string BatchNumber
        {
            get { return batchNumber; }
            // This setter raises no change notification, unlike the other properties in this
            // class.
            set { batchNumber = value; }
        }

        public DateTime ProductionDate
        {
            get
            {
                return productionDate;
            }
            set
            {
                productionDate = value;
                RaiseNotifyPropertyChanged(nameof(ProductionDate));
            }
        }

        public string StrProductionDate
        {
            get
            {
                // Formats the date as yyyy-MM-dd, e.g. 2 March gives month 03 and day 02.
                return ProductionDate.ToString("yyyy-MM-dd");
            }
        }

        public DateTime ExpiryDate
        {
            get
            {
                return expiryDate;
            }
            set
            {
                expiryDate = value;
                RaiseNotifyPropertyChanged(nameof(ExpiryDate));
            }
        }

        public string StrExpiryDate
        {
            get
            {
                return ExpiryDate.ToString("yyyy-MM-dd");
            }
        }

        public string ShelfLife
        {
            // Wraps the stored number of days in a shelf-life label, e.g. "30" becomes a 30-day
            // label. Null or empty input gives an empty string.
            get { return string.IsNullOrEmpty(shelfLife) ? "" : $"保质期{shelfLife}天"; }
            set
            {
                shelfLife = value;
                RaiseNotifyPropertyChanged(nameof(ShelfLife));
            }
        }

        public bool IsShowProductDateMonth
        {
            get { return isShowProductDateMonth; }
            set
            {
                isShowProductDateMonth = value;
                RaiseNotifyPropertyChanged(nameof(IsShowProductDateMonth));
            }
        }

        public bool IsShowExpiryDateMonth
        {
            get { return isShowExpiryDateMonth; }
            set
            {
                isShowExpiryDateMonth = value;
                RaiseNotifyPropertyChanged(nameof(IsShowExpiryDateMonth));
            }
        }

        public IViewCommand ShowProductDateMonthCommand
        {
            get
            {
                // Each read returns a new ActionCommand whose execution flips
                // IsShowProductDateMonth and notifies the view.
                return new ActionCommand(obj =>
                {
                    IsShowProductDateMonth = !IsShowProductDateMonth;
                });
            }
        }

        public IViewCommand ShowExpiryDateMonthCommand
        {
            get
            {
                // Each read returns a new ActionCommand that toggles IsShowExpiryDateMonth in the
                // same way.
                return new ActionCommand(obj =>
                {
                    IsShowExpiryDateMonth = !IsShowExpiryDateMonth;
                });
            }
        }
    }
}
