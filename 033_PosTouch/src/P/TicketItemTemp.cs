/*
 * Holds one ticket line for receipt and kitchen-ticket templates. Each TemplateField attribute
 * maps a template field name to a property or Format method, and many of these read repositories
 * through ObjectsContainer or use the line's parent ticket to build their text. Several fields
 * keep state in the TemplateBuildArgs cache between lines of the same build: the "ProductNo"
 * counter, and the "packageUId" and "isg" keys for package headers. Because of that, the output
 * depends on lines being rendered in ticket order. Clone makes a deep copy of the whole object
 * graph by binary serialization.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using PosTouch.DAL;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;

namespace PosTouch.P
{

    /// <summary>
    /// Serializable is required by Clone, which round-trips the instance through BinaryFormatter.
    /// Fields without their own formatter fall back to AppInstanceFormatter.
    /// </summary>
    [Serializable]
    [TemplateClass(DefaultFieldFormatterType = typeof(AppInstanceFormatter))]
    class TicketItemTemp : ProductItemTemp
    {
        /// <summary>
        /// Integer-keyed extra attributes. FormatColor reads key 1, FormatSize reads key 2 and
        /// FormatProductNo reads key 4. A stored "y" or "n" under keys 1 and 2 is treated as no
        /// value.
        /// </summary>
        public Dictionary<int, string> AttributeXs { get; set; } = new Dictionary<int, string>();

        /// <summary>
        /// This is a plain serialized field, so when it is set, Clone also serializes the adapter.
        /// </summary>
        private IPrintDataItemAdapter dataAdapter;

        private string productName;

        /// <summary>
        /// Exposes ProductUId as the base class's product id.
        /// </summary>
        internal override long ProductId
        {
            get
            {
                return ProductUId;
            }
        }

        /// <summary>
        /// True whenever a combo package is attached. FormatCategoryName and the category totals
        /// use Package and StandardPackage to leave package lines out.
        /// </summary>
        internal override bool IsPackage
        {
            get
            {
                return Package != null;
            }
        }

        internal override bool IsStandardPackage
        {
            get
            {
                return StandardPackage != null;
            }
        }

        public IPrintDataItemAdapter DataAdapter { get { return dataAdapter; } }

        /// <summary>
        /// Once an adapter is set, its TotalBusiPrice and TotalBusiMoney take precedence over
        /// PromotionPrice and Amount in FormatPromotionPrice and GetAmount.
        /// </summary>
        public void SetDataAdapter(IPrintDataItemAdapter dataAdapter)
        {
            this.dataAdapter = dataAdapter;
        }

        public long ProductUId { get; set; }

        public long OrderItemId { get; set; }

        /// <summary>
        /// Queries the product repository on every read, with no caching. The result is false when
        /// no common attribute exists, and true only when isBarcodeScale is 1.
        /// </summary>
        public bool IsBarcodeProduct
        {
            get
            {
                var pr = ObjectsContainer.GetObject<IProductRepository>();

                var ext = pr.GetProductCommonAttributeByProductUId(ProductUId);

                return ext != null && ext.isBarcodeScale == 1;
            }
        }

        /// <summary>
        /// 是否为称重商品
        /// </summary>
        public bool IsBarcodeWeightProduct
        {
            get
            {
                // A weighed product is a barcode-scale product whose category is not counted. A
                // missing category or a null isCounting becomes 0, so either one also counts as
                // weighed.
                if (IsBarcodeProduct)
                {
                    var iCateRepository = ObjectsContainer.GetObject<ICateRepository>();
                    var cate = iCateRepository.GetCateByProductUId(ProductUId);

                    return (cate?.isCounting ?? 0) == 0;
                }

                return false;
            }
        }

        [TemplateField("商品名称")]
        [TemplateField("品名")]
        [TemplateField("品项")]
        [TemplateField("品名")]
        public string ProductName
        {
            get
            {
                // The hotpot type is joined first, then the takeaway prefix is added. For example,
                // HotpotType "A", name "B" and TakeAwayNum 2 give "【打包】A-B". The Contains check
                // stops the prefix from doubling when the name already holds it, and an empty name
                // is never prefixed.
                var productName = this.productName;
                if (!String.IsNullOrEmpty(HotpotType))
                {
                    productName = string.Format("{0}-{1}", HotpotType, this.productName);
                }
                if (TakeAwayNum > 0 && !string.IsNullOrEmpty(productName) && !productName.Contains("【打包】"))
                {
                    return "【打包】" + productName;
                }
                return productName;
            }
            set { this.productName = value; }
        }

        /// <summary>
        /// When the guide name is null, the template prints the NullText "无".
        /// </summary>
        [TemplateField("导购员", NullText = "无")]
        [TemplateField("导购员姓名", NullText = "无")]
        [TemplateField("商品导购", NullText = "无")]
        public string Guider { get; set; }

        string barcode;

        [TemplateField("条码")]
        public string Barcode
        {
            get
            {
                // In the Health industry, a barcode-scale product with weigh-log serials prints
                // the comma-joined serials instead of the stored barcode. GetCategory reads this
                // same getter.
                if (PosClientContext.IndustryVersion == IndustryVersion.Health)
                {
                    if (IsBarcodeProduct && TagWeighLogSns?.Any() == true)
                    {
                        return String.Join(",", TagWeighLogSns.ToArray());
                    }
                }

                return barcode;
            }
            set { this.barcode = value; }
        }

        /// <summary>
        /// 去包装重量（健康行业参数）
        /// </summary>
        [TemplateField("去包装重量")]
        public string FormatUnPackingQuantity()
        {
            // Total packing weight is the sum of Weight × quantity, where a null quantity adds 0.
            // For example, 0.05×2 plus 0.1×1 gives 0.2 before AppConvert.ToString formats it. Only
            // the first option decides the unit.
            if (ProductPacking != null && ProductPacking.Count > 0)
            {
                string packing = AppConvert.ToString(ProductPacking.Sum(t => t.Weight * (t.quantity ?? 0)), 1000);
                ProductPackageOption option = ProductPacking?.FirstOrDefault();
                string packingText = option == null ? "kg" : GetPackingWeightUnit(option.weightUnit);
                if (PosClientContext.IndustryVersion == IndustryVersion.Health)
                {
                    // In Health, the text reads "去" plus the option name, or "包装重量" when the
                    // option has no name, followed by weight and unit.
                    string optionName = string.IsNullOrWhiteSpace(option?.optionName) ? "包装重量" : option.optionName;
                    return "去" + optionName + ":" + packing + packingText;
                }
                return packing + packingText;
            }

            // With no packing options the result is null, not empty text.
            return null;
        }

        [TemplateField("商品序列号")]
        public string productSn { get; set; }

        public decimal Price { get; set; }

        [TemplateField("单价", Format = "0.##")]
        public string FormatPrice()
        {
            // Weighed products show an empty price when the HIDE_WEIGHT_PRODUCT_PRICE setting
            // equals "1". All other products format Price as currency.
            var userConfig = ObjectsContainer.GetObject<IUserConfigRepository>();
            if (IsBarcodeWeightProduct && userConfig.EqualsValue(UserConfigKeys.HIDE_WEIGHT_PRODUCT_PRICE, "1"))
            {
                return "";
            }

            return PrintResx.FormatCurrency(Price);
        }

        [TemplateField("折后价", FormatResx = "PrintFormat_Currency")]
        public decimal FormatPromotionPrice()
        {
            // The adapter's business price wins when present. The source is fetched twice, once
            // for the check and once for the value.
            if (DataAdapter?.GetPrintDataItemSource()?.TotalBusiPrice.HasValue == true)
            {
                return DataAdapter.GetPrintDataItemSource().TotalBusiPrice.Value;
            }

            return PromotionPrice;
        }

        public decimal PromotionPrice { get; set; }

        public decimal NonCouponDiscountMoney { get; set; }

        [TemplateField("会员价", FormatResx = "PrintFormat_Currency")]
        public decimal CustomerPrice { get; set; }

        [TemplateField("批发模式下商品原价", FormatResx = "PrintFormat_Currency", NullText = "0")]
        public decimal? OriginalPriceInWholeSale { get; set; }

        [TemplateField("生产日期", FormatResx = "PrintFormat_Date")]
        public DateTime? productionDate { get; set; }

        [TemplateField("保质期")]
        public long? shelfLife { get; set; }

        /// <summary>
        /// Raw quantity text as stored on the line. Quantity parses it, while several totals below
        /// convert it directly with Convert.ToDecimal.
        /// </summary>
        public string Qty { get; set; }

        public decimal? Quantity
        {
            get
            {
                // With HEALTH_SHOW_SELL_UNIT set to "1", a weighed product that has weigh-log
                // serials reports 1 sell unit instead of its weight. For example, Qty "0.532"
                // gives 1.
                decimal SellUnitQuantityWhenHealth = 1;
                if (ObjectsContainer.GetObject<IUserConfigRepository>().EqualsValue(UserConfigKeys.HEALTH_SHOW_SELL_UNIT, "1"))
                {
                    if (IsBarcodeWeightProduct && TagWeighLogSns?.Any() == true)
                    {
                        return SellUnitQuantityWhenHealth;
                    }
                }

                if (!string.IsNullOrEmpty(Qty))
                {
                    decimal quantity;
                    // Text that cannot be parsed, or empty text, makes Quantity null. QuantityInfo
                    // then prints "0".
                    if (decimal.TryParse(Qty, out quantity))
                        return quantity;
                }

                return null;
            }
        }

        [TemplateField("数量")]
        public string QuantityInfo
        {
            // The "0.###" format trims trailing zeros and rounds to three places. For example,
            // 2.5000 prints "2.5" and 1.23456 prints "1.235".
            get { return !Quantity.HasValue ? "0" : Quantity.Value.ToString("0.###"); }
        }

        [TemplateField("单位")]
        public string UnitName { get; set; }

        [TemplateField("小计")]
        public string GetAmount()
        {
            // The adapter's business money overrides the stored Amount. FormatCategoryName sums
            // this result with Convert.ToDecimal, so it must stay numeric text.
            if (DataAdapter?.GetPrintDataItemSource()?.TotalBusiMoney.HasValue == true)
            {
                return AppConvert.ToString(DataAdapter.GetPrintDataItemSource().TotalBusiMoney.Value);
            }

            return Amount;
        }

        public string Amount { get; set; }

        public string Tag { get; set; }

        public List<string> TagList { get; set; }

        [TemplateField("口味")]
        public string FormatTag(TemplateBuildArgs args)
        {
            return FormatProductTag(args, TagList, Tag);
        }

        public IEnumerable<ProductAttribute> ProductAttributes { get; set; }

        public string Remark { get; set; }

        [TemplateField("规格")]
        [TemplateField("商品规格")]
        public string Specs { get; set; }

        [TemplateField("税后单价", FormatResx = "PrintFormat_Currency")]
        public decimal? SellPriceWithoutTax { get; set; }

        [TemplateField("税费", FormatResx = "PrintFormat_Currency")]
        public decimal? TaxFee { get; set; }

        [TemplateField("序号")]
        public string FormatNo(TemplateBuildArgs args)
        {
            // Line numbers come from a counter shared through the args cache for one build. Only
            // lines outside a package (empty PackageUid) take a number. For example, item, package
            // component, item print "1", "", "2".
            if (String.IsNullOrEmpty(PackageUid))
            {
                var no = args.GetCacheValue<int>("ProductNo", 0);
                no++;
                args.SetCacheValue("ProductNo", no);
                return no.ToString();
            }

            return String.Empty;
        }

        public string PackageUid { get; set; }

        public string OriginalPriceAmount { get; set; }

        public TicketItemPackage Package { get; set; }

        public TicketItemStandardPackage StandardPackage { get; set; }

        public long GroupUId { get; set; }

        public string ProductAttributeOriginalPrices { get; set; }

        [TemplateField("备注")]
        [TemplateField("单品备注")]
        public string ItemRemark { get; set; }

        public bool IsPetDiagnosisOrderItem { get; set; }

        [TemplateField("含税单价", FormatResx = "PrintFormat_Currency")]
        public decimal? TotalOriginalPriceWithTax { get; set; }

        [TemplateField("不含税单价", FormatResx = "PrintFormat_Currency")]
        public decimal? TotalOriginalPriceWithoutTax { get; set; }

        [TemplateField("商品税费", FormatResx = "PrintFormat_Currency")]
        public decimal? TotalTaxPrice { get; set; }

        [TemplateField("称重码")]
        public string TagWeighLogSnsString
        {
            get
            {
                // Weigh-log serials are printed only for weighed products; every other line gets
                // an empty string.
                if (IsBarcodeWeightProduct)
                {
                    if (TagWeighLogSns?.Any() == true)
                    {
                        return String.Join(",", TagWeighLogSns.ToArray());
                    }
                }
                return "";
            }
        }

        [TemplateField("特价", FormatResx = "PrintFormat_Currency")]
        public decimal FormatDiscountPrice
        {
            get
            {
                // A promotion discount price configured for the product takes precedence.
                // Otherwise the promotion price is used, which may come from the adapter.
                var productLimitPrice = ProductSettingManager.GetPromotionProductDiscountPrice(ProductUId);
                if (productLimitPrice.HasValue)
                {
                    return productLimitPrice.Value;
                }

                return FormatPromotionPrice();
            }
        }

        [TemplateField("特价小计")]
        public string FormatDiscountPriceTotal
        {
            get
            {
                // Multiplies by the raw Qty text, so the Health sell-unit override in Quantity
                // does not apply. A null Qty converts to 0, and non-numeric text throws.
                return PrintResx.FormatCurrency(FormatDiscountPrice * Convert.ToDecimal(Qty));
            }
        }

        public List<ProductBatchCost> BatchCosts { get; set; }

        /// <summary>
        /// 健康行业用
        /// </summary>
        public List<string> TagWeighLogSns { get; set; }

        public List<ProductPackageOption> ProductPacking { get; set; }
        public string CartId { get; set; }

        /// <summary>
        /// 打包数量
        /// </summary>
        public decimal TakeAwayNum { get; set; }

        public Pocket PocketDetail { get; set; }

        public List<TicketItemDiscountDetail> DiscountDetails { get; set; }

        /// <summary>
        /// Collects ids from every line in the collection being rendered, so one call covers the
        /// whole collection rather than a single line. It returns early when the collection is not
        /// TicketItemTemp lines or is empty.
        /// </summary>
        void CheckUserLocalizationCache(TemplateBuildArgs args, UserLocalizationType userLocalizationType)
        {
            var iTicketItems = args.CurrentCollection as IEnumerable<TicketItemTemp>;

            if (iTicketItems == null || iTicketItems.Count() == 0)
                return;

            switch (userLocalizationType)
            {
                case UserLocalizationType.ProductName:
                case UserLocalizationType.ProductSpec:
                    // Both the name and the spec lookups are keyed by ProductUId.
                    args.CheckUserLocalizationCache(iTicketItems.Select(T => T.ProductUId));
                    break;
                case UserLocalizationType.ProductAttributeName:
                    // Attribute uids are deduplicated across all lines before the lookup, and the
                    // call is skipped when no line has attributes.
                    var productAttributeUIds = new List<long>();
                    foreach (var ticketItem in iTicketItems)
                    {
                        if (ticketItem.ProductAttributes == null || ticketItem.ProductAttributes.Count() == 0)
                            continue;

                        foreach (var t in ticketItem.ProductAttributes)
                        {
                            if (!productAttributeUIds.Contains(t.uid))
                                productAttributeUIds.Add(t.uid);
                        }
                    }

                    if (productAttributeUIds.Count > 0)
                        args.CheckUserLocalizationCache(productAttributeUIds);
                    break;
            }
        }

        #region 多语言款式导购
        [TemplateField("商品名称-TR")]
        [TemplateField("品名-TR")]
        [TemplateField("品项-TR")]
        [TemplateField("品名-TR")]
        public string FormatProductNameForUserLocalization(TemplateBuildArgs args)
        {
            CheckUserLocalizationCache(args, UserLocalizationType.ProductName);

            return args.GetUserLocalization(ProductUId, UserLocalizationType.ProductName);
        }

        [TemplateField("规格-TR")]
        [TemplateField("商品规格-TR")]
        public string FormatProductSpecForUserLocalization(TemplateBuildArgs args)
        {
            CheckUserLocalizationCache(args, UserLocalizationType.ProductSpec);

            return args.GetUserLocalization(ProductUId, UserLocalizationType.ProductSpec);
        }

        [TemplateField("口味-TR")]
        public string FormatTagForUserLocalization(TemplateBuildArgs args)
        {
            if (ProductAttributes == null || ProductAttributes.Count() == 0)
            {
                return String.Empty;
            }

            CheckUserLocalizationCache(args, UserLocalizationType.ProductAttributeName);

            // Each attribute's localized name is looked up by its uid and joined with "/".
            var tags = ProductAttributes.Select(T => args.GetUserLocalization(T.uid, UserLocalizationType.ProductAttributeName));
            return String.Join("/", tags);
        }

        #endregion 多语言款式导购

        public string HotpotType { get; set; }

        /// <summary>
        /// When CategoryUId is 0, the category is looked up by barcode and a hit is stored in
        /// CategoryUId. Later calls then go by uid. With no uid and no barcode, the result is null.
        /// </summary>
        Category GetCategory(TemplateBuildArgs args)
        {
            if (this.CategoryUId == 0 && !String.IsNullOrEmpty(this.Barcode))
            {
                var category = args.GetCategoryByBarcode(this.Barcode);
                if (category != null)
                {
                    CategoryUId = category.uid;
                }
                return category;
            }
            else if (CategoryUId != 0)
            {
                return args.GetCategoryByUId(CategoryUId);
            }

            return null;
        }

        #region 口袋设备专用字段

        /// <summary>
        /// 口袋信息
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        [TemplateField("口袋信息")]
        public string FormatPocketInfo(TemplateBuildArgs args)
        {
            return PackageModel.FormatPocketTitle(args, PocketDetail?.PocketName);
        }

        #endregion 口袋设备专用字段

        #region 套餐字段

        [TemplateField("套餐信息")]
        public string FormatPackageInfo(TemplateBuildArgs args, PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.TemplateFieldArgs fieldArgs)
        {
            // The "packageUId" and "isg" cache keys make the header print only on the first line
            // of each package. Later lines of the same package return null. Standard packages
            // compare against GroupBatchUId and never set "isg".
            var isg = args.GetCacheValue<bool>("isg", false);
            var cachePackageUId = args.GetCacheValue<string>("packageUId");
            var info = string.Empty;

            if (StandardPackage != null)
            {
                if (cachePackageUId != StandardPackage.GroupBatchUId.ToString())
                {
                    args.SetCacheValue("packageUId", StandardPackage.GroupBatchUId.ToString());
                    info += "* " + StandardPackage.Name;

                    if (!fieldArgs.HasValue("hidePrice"))
                    {
                        if (fieldArgs.HasValue("showOriginPrice"))
                        {
                            // With showOriginPrice the original amount is shown, otherwise the
                            // package price. Both use "N2", and hidePrice drops the price part
                            // entirely.
                            info += "(套餐价：" + (StandardPackage.OriginalAmount.ToString("N2") ?? "未设置") + ")";
                        }
                        else
                        {
                            info += "(套餐价：" + (StandardPackage.Price.ToString("N2") ?? "未设置") + ")";
                        }
                    }

                    info += $" ×{StandardPackage.Qty}";
                }
            }
            else if (!String.IsNullOrEmpty(PackageUid) && (!isg || cachePackageUId != PackageUid))
            {
                // The parent instance must be a TicketTemp here, because the direct cast throws
                // for any other type.
                var tt = (TicketTemp)args.ParentInstance;
                if (GlobalProperty.CURRENTCOMBOGROPRODUCT.ContainsKey(this.GroupUId))
                {
                    args.SetCacheValue("packageUId", PackageUid);
                    var p = GlobalProperty.CURRENTCOMBOGROPRODUCT[this.GroupUId];
                    // The price falls back to the combo product's sell price when no Package is
                    // set. In the Standard industry, attribute totals are added to both prices.
                    // For example, sell 30, package 25 and attributes 3 give origin 33 and price
                    // 28.
                    decimal originPrice = p.sellPrice, price = Package?.SellPrice ?? p.sellPrice;
                    if (Package?.TicketItemPackageExtend != null
                        && PosClientContext.IndustryVersion == IndustryVersion.Standard)
                    {
                        originPrice += Package.TicketItemPackageExtend.ProductAttributesTotalAmount;
                        price += Package.TicketItemPackageExtend.ProductAttributesTotalAmount;
                    }
                    info += "* " + p.name;
                    if (!fieldArgs.HasValue("hidePrice"))
                    {
                        if (fieldArgs.HasValue("showOriginPrice"))
                        {
                            info += "(套餐价：" + originPrice.ToString("0.##") + ")";
                        }
                        else
                        {
                            info += "(套餐价：" + price.ToString("0.##") + ")";
                        }
                    }
                    // The multiplier defaults to 1 when no Package is attached.
                    info += " ×" + (Package?.Qty ?? 1).ToString("0.##");
                    args.SetCacheValue("isg", true);
                }
                else if (tt.SocketOrderPackageItems != null
                    && tt.SocketOrderPackageItems.Any(T => T.PackageComboGroupUid == this.GroupUId))
                {
                    var p = tt.SocketOrderPackageItems.FirstOrDefault(T => T.PackageComboGroupUid == this.GroupUId);
                    if (p != null)
                    {
                        var price = p.ProductPrice;
                        args.SetCacheValue("packageUId", PackageUid);
                        info += "* " + p.ProductName;
                        if (!fieldArgs.HasValue("hidePrice"))
                        {
                            info += "(套餐价：" + price + ")";
                        }
                        info += " ×" + (p.ProductQuantity ?? 1).ToString("0.##");
                        args.SetCacheValue("isg", true);
                    }
                }
            }
            else
            {
                // A line outside any group that follows a package clears both keys, so the next
                // package prints its header again.
                if (isg && this.GroupUId <= 0)
                {
                    args.SetCacheValue("packageUId", String.Empty);
                    args.SetCacheValue("isg", false);
                }
            }

            // Empty text becomes null.
            return info == String.Empty ? null : info;
        }

        #endregion 套餐字段

        public bool IsRefund { get; set; }

        [TemplateField("品类", LineVisible = typeof(LineVisibleForCheckCategory))]
        [TemplateField("categoryamount", LineVisible = typeof(LineVisibleForCheckCategory))]
        public string FormatCategoryName(TemplateBuildArgs args)
        {
            // The category header prints only on a non-package line with a category, and only when
            // it starts a new run. That is, there is no previous line, or the previous line was in
            // a group, a standard package or another category.
            var previousItem = args.PreviousInstance as TicketItemTemp;
            if (this.GroupUId <= 0 && CategoryUId > 0
                && (previousItem == null || previousItem.GroupUId > 0 || previousItem.IsStandardPackage || previousItem.CategoryUId != this.CategoryUId))
            {
                // fill the category info
                var tt = args.ParentInstance as TicketTemp;
                var category = this.GetCategory(args);
                if (category != null)
                {
                    var totalAmount = 0m;
                    var totalOriginAmount = 0m;
                    if (tt != null)
                    {
                        // Totals cover every non-package line of this category in either the
                        // refund list or the sale list, matching this line's IsRefund. Lines are
                        // summed wherever they sit on the ticket, not only the current run.
                        var items = (IsRefund ? tt.RefundItems : tt.TicketItems)
                            .Where(T => T.CategoryUId == this.CategoryUId && T.Package == null && T.StandardPackage == null);
                        totalAmount = items.Sum(T => Convert.ToDecimal(T.GetAmount()));
                        totalOriginAmount = items.Sum(T =>
                        {
                            var pValue = 0m;
                            // An OriginalPriceAmount that cannot be parsed adds 0. An amount from
                            // GetAmount that is not numeric throws instead.
                            decimal.TryParse(T.OriginalPriceAmount, out pValue);
                            return pValue;
                        });
                    }

                    var tailStr = new StringBuilder();
                    // Element options decide the tail. The subtotal shows unless hidden, and the
                    // original amount shows only when asked for.
                    if (!HasHideCategorySubtotal(args.CurrentElement))
                    {
                        tailStr.Append("小计:" + totalAmount.ToString("0.##"));
                    }

                    if (HasShowOriginAmount(args.CurrentElement))
                    {
                        if (tailStr.Length > 0)
                        {
                            tailStr.Append(", ");
                        }
                        tailStr.Append("原价:" + totalOriginAmount.ToString("0.##"));
                    }

                    if (tailStr.Length > 0)
                    {
                        // For example, subtotal 15.5 and original 18 give ">>name(小计:15.5,
                        // 原价:18)". With neither option, only ">>name" prints.
                        return ">>" + category.name + "(" + tailStr.ToString() + ")";
                    }
                    return ">>" + category.name;
                }
            }
            return string.Empty;
        }

        [TemplateField("品类数量")]
        [TemplateField("categorynumber")]
        public string FormatCategoryQty(TemplateBuildArgs args)
        {
            string qtyInfo = string.Empty;
            // Unlike the category name, this prints on every line that has a category, with no
            // check against the previous line. It may also store CategoryUId through GetCategory.
            var tt = args.ParentInstance as TicketTemp;

            // fill the category qty
            var category = this.GetCategory(args);
            if (category != null)
            {
                decimal totalQty = 0;
                if (tt != null)
                {
                    // Refund lines sum the refund items and sale lines the sale items. A Qty that
                    // is not numeric throws here.
                    totalQty = (IsRefund ? tt.RefundItems : tt.TicketItems).Where(T => T.CategoryUId == this.CategoryUId && T.Package == null && T.StandardPackage == null)
                    .Sum(T => Convert.ToDecimal(T.Qty));
                }

                // The decimal keeps the scale from conversion. For example, Qty "1.50" and "2"
                // print "  Qty:3.50".
                qtyInfo = "  Qty:" + totalQty;
            }
            return qtyInfo;
        }

        [TemplateField("批次号")]
        public string FormatBatchCosts()
        {
            if (this.BatchCosts?.Any() == true)
            {
                // Each batch prints as "batchNo*cost", with the cost truncated to an int. For
                // example, 12.9 prints as 12.
                return String.Join(",", BatchCosts.Select(o => o.batchNo + "*" + (int)o.cost).ToArray());
            }
            return String.Empty;
        }

        [TemplateField("品牌")]
        public string FormatBrand()
        {
            // A null or empty brand becomes an empty string.
            var brand = ProductCommonAttributeService.GetBrandByProductUId(this.ProductUId);
            if (!String.IsNullOrEmpty(brand))
            {
                return brand;
            }
            return String.Empty;
        }

        [TemplateField("颜色尺码")]
        public string FormatColorSize()
        {
            //颜色/尺码
            return FormatColor() + "/" + FormatSize();
        }

        [TemplateField("颜色")]
        public string FormatColor()
        {
            //颜色
            string clothingColor = "";
            if (this.AttributeXs != null)
            {
                // When key 1 is missing, TryGetValue leaves null, which passes the "y"/"n" check
                // and is returned as null.
                this.AttributeXs.TryGetValue(1, out clothingColor);
                if (clothingColor != "y" && clothingColor != "n")
                {
                    return clothingColor;
                }
            }

            return string.Empty;
        }

        [TemplateField("尺码")]
        public string FormatSize()
        {
            // Size is printed only in the Apparel and Shoe industries. Key 2 follows the same null
            // and "y"/"n" rules as the colour.
            if (PosClientContext.IndustryVersion == IndustryVersion.Apparel
                || PosClientContext.IndustryVersion == IndustryVersion.Shoe)
            {
                //尺码
                string clothingSize = "";
                if (this.AttributeXs != null)
                {
                    this.AttributeXs.TryGetValue(2, out clothingSize);
                    if (clothingSize != "y" && clothingSize != "n")
                    {
                        return clothingSize;
                    }
                }
            }

            return string.Empty;
        }

        [TemplateField("导购员编号")]
        public string FormatGuiderNumber()
        {
            return string.Empty;
        }

        [TemplateField("会员价小计")]
        public string FormatCustomerTotal(TemplateBuildArgs args)
        {
            var tt = args.ParentInstance as TicketTemp;
            decimal cPriceAmount;
            // The member price applies only when it is positive and the ticket has a customer with
            // a positive UId. For example, CustomerPrice 8 and Qty "3" give 24; otherwise Price ×
            // Qty is used.
            if (CustomerPrice > 0 && tt != null && tt.Customer != null && tt.Customer.UId > 0)
            {
                cPriceAmount = CustomerPrice * Convert.ToDecimal(Qty);
            }
            else
            {
                cPriceAmount = Price * Convert.ToDecimal(Qty);
            }
            return PrintResx.FormatCurrency(cPriceAmount);
        }

        [TemplateField("折扣")]
        public string FormatPromotion()
        {
            // A zero Price prints "**", which avoids dividing by zero. For example, promotion 8
            // and price 10 give 80 before formatting and the "%" suffix.
            if (Price == 0)
            {
                return "**";
            }
            else
            {
                return String.Format("{0}%", AppConvert.ToString(FormatPromotionPrice() / Price * 100));
            }
        }

        [TemplateField("商品原价小计")]
        [TemplateField("原价小计")]
        public string FormatOriginalPriceAmount()
        {
            // The original amount is shown for lines outside a combo group, or for any
            // non-standard-package line in the CBD industry.
            if ((this.GroupUId <= 0 || PosClientContext.IndustryVersion == IndustryVersion.CBD) && this.StandardPackage == null)
                return OriginalPriceAmount;

            return "";
        }

        [TemplateField("吊牌价")]
        public string FormatTagPrice
        {
            get
            {
                // The tag price comes from the clothing attribute repository and is formatted
                // "0.##". A missing tag price gives an empty string.
                var pr = ObjectsContainer.GetObject<IProductAttributeForClothingRepository>();

                var attr = pr.Get(this.ProductUId);
                if (attr != null && attr.TagPrice.HasValue)
                {
                    return attr.TagPrice.Value.ToString("0.##");
                }

                return "";
            }
        }

        [TemplateField("货号")]
        public string FormatProductNo()
        {
            // The product number is stored under attribute key 4. A missing key gives an empty
            // string.
            if (!AttributeXs.ContainsKey(4))
            {
                return string.Empty;
            }

            return AttributeXs[4];
        }

        [TemplateField("下单序号")]
        public int? Index { get; set; }

        [TemplateField("品名折扣前缀")]
        public string FormatPromotionFlag()
        {
            // The flag shows only when the promotion price differs from Price and at least one
            // discount is not ITEM_MANUAL_GIFT. It is skipped when the composed ProductName
            // already contains "【赠】".
            if (this.FormatPromotionPrice() != this.Price)
            {
                if (DiscountDetails?.Any(o => o.discountType != "ITEM_MANUAL_GIFT") == true && !ProductName.Contains("【赠】"))
                {
                    return "折";
                }
            }
            return "";
        }

        /// <summary>
        /// 包装重量单位
        /// </summary>
        string GetPackingWeightUnit(int? type)
        {
            // Type 1 maps to "kg" and type 2 to "斤". Every other value, null included, falls back
            // to "kg".
            string weightType = string.Empty;
            switch (type)
            {
                case 1:
                    weightType = "kg";
                    break;
                case 2:
                    weightType = "斤";
                    break;
                default:
                    weightType = "kg";
                    break;
            }
            return weightType;
        }

        internal TicketItemTemp Clone()
        {
            object cloneObject = null;
            // Serializes the whole object graph into memory and reads it back, producing an
            // independent copy. Every object reachable from this line, including a set data
            // adapter, must be serializable or Serialize throws.
            BinaryFormatter clonedFormatter = new BinaryFormatter(null, new System.Runtime.Serialization.StreamingContext(System.Runtime.Serialization.StreamingContextStates.Clone));
            using (MemoryStream ms = new MemoryStream())
            {
                clonedFormatter.Serialize(ms, this);
                ms.Position = 0;
                cloneObject = clonedFormatter.Deserialize(ms);
                ms.Close();
            }

            return cloneObject as TicketItemTemp;
        }
    }
}
