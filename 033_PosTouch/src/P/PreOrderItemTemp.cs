/*
 * Holds one pre-order line item and exposes TemplateField-tagged formatters that the ticket
 * template engine calls to fill each printed column. Several formatters keep per-build state in
 * caches on TemplateBuildArgs. One cache holds timing-product lookups and two hold category
 * lookups. The "packageUId"/"isg" pair makes a package header print only on the first item of a
 * package. When a data adapter has been set, its print source amounts take priority over the
 * item's own Amount and PromotionPrice. Items with a StandardPackage, or with GroupUId above zero,
 * print blank subtotal columns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;

namespace PosTouch.P
{
    /// <summary>
    /// 预点单下单的商品
    /// </summary>
    class PreOrderItemTemp:ProductItemTemp
    {
        /// <summary>
        /// Null until SetDataAdapter is called; while null every formatter falls back to the item's
        /// own price and amount fields.
        /// </summary>
        private IPrintDataItemAdapter dataAdapter;

        public PreOrderItemTemp()
        {
            
        }


        /// <summary>
        /// 打印模型对象，若这个对象有直接赋值，则优先从这个对象拿对应的信息
        /// </summary>
        public IPrintDataItemAdapter DataAdapter
        {
            get { return dataAdapter; }
        }

        /// <summary>
        /// Passing null restores the fallback to the item's own amounts; the adapter is read at
        /// format time, so it must be set before printing.
        /// </summary>
        public void SetDataAdapter(IPrintDataItemAdapter dataAdapter)
        {
            this.dataAdapter = dataAdapter;
        }

        /// <summary>
        /// 商品Id
        /// </summary>
        internal override long ProductId
        {
            // ProductId simply exposes ProductUId, which is also the key used for timing-product
            // lookups.
            get { return ProductUId; }
        }

        /// <summary>
        /// 是否为套餐
        /// </summary>
        internal override bool IsPackage
        {
            // True whenever Package is set, independent of whether PackageUid is filled in.
            get { return Package != null; }
        }

        /// <summary>
        /// 是否为标准套餐
        /// </summary>
        internal override bool IsStandardPackage
        {
            get { return StandardPackage != null; }
        }

        /// <summary>
        /// 产品对象
        /// </summary>
        public Product Product { get; set; }

        /// <summary>
        /// 产品Uid
        /// </summary>
        public long ProductUId { get; set; }

        /// <summary>
        /// 是否打包
        /// </summary>
        public bool IsPacked { get; set; }

        /// <summary>
        /// 预付单下单的商品名称
        /// </summary>
        public string ProductName { get; set; }
        /// <summary>
        /// 格式化商品名称
        /// </summary>
        /// <returns></returns>
        [TemplateField("品项"), TemplateField("品名"), TemplateField("商品名称")]
        public string FormatProductName()
        {
            // Only the packed flag changes the name; e.g. ProductName "Tea" with IsPacked true
            // prints "【打包】Tea".
            var productName = ProductName;

            if (IsPacked)
            {
                productName = string.Format("【打包】{0}", productName);
            }

            return productName;
        }

        /// <summary>
        /// 导购员
        /// </summary>
        [TemplateField("导购员")]
        public string Guider { get; set; }

        /// <summary>
        /// 条码
        /// </summary>
        [TemplateField("条码")]
        public string Barcode { get; set; }

        /// <summary>
        /// 零售价
        /// </summary>
        public decimal Price { get; set; }

        /// <summary>
        /// 实售价
        /// </summary>
        public decimal PromotionPrice { get; set; }

        /// <summary>
        /// 购买数量
        /// </summary>
        public string Qty { get; set; }

        /// <summary>
        /// 数值显示的数量
        /// </summary>
        public decimal Quantity { get; set; }

        /// <summary>
        /// 商品单位
        /// </summary>
        [TemplateField("单位")]
        public string UnitName { get; set; }

        /// <summary>
        /// 开票金额
        /// </summary>
        public decimal Amount { get; set; }

        /// <summary>
        /// 是否pos作用的备注
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// remark 和attribute的集合
        /// </summary>
        public string Tag { get; set; }

        /// <summary>
        /// Passed together with the trimmed Tag to FormatProductTag by FormatTag.
        /// </summary>
        public List<string> TagList { get; set; }

        /// <summary>
        /// 纯备注(Remark)
        /// </summary>
        [TemplateField("备注")]
        public string PureRemark { get; set; }

        /// <summary>
        /// 菜品组
        /// </summary>
        public long GroupUId { get; set; }

        /// <summary>
        /// 菜品组价格总和
        /// </summary>
        public decimal AdditionPrice { get; set; }

        /// <summary>
        /// 套餐打印，套餐下所有产品的PackageUid均为一致
        /// </summary>
        public string PackageUid { get; set; }

        /// <summary>
        /// 退款商品
        /// </summary>
        public bool IsRefund { get; set; }

        /// <summary>
        /// 套餐
        /// </summary>
        public TicketItemPackage Package { get; set; }

        /// <summary>
        /// 标准套餐
        /// </summary>
        public TicketItemStandardPackage StandardPackage { get; set; }

        /// <summary>
        /// 商品规格
        /// </summary>
        [TemplateField("规格"), TemplateField("商品规格")]
        public string Attribute6
        {
            get;
            set;
        }

        /// <summary>
        /// 下单序号,只有大于0才打印
        /// </summary>
        /// <returns></returns>
        [TemplateField("顺序号"), TemplateField("下单序号")]
        public string FormatIndex()
        {
            var index = string.Empty;
            // Index of zero or below prints an empty string; e.g. Index 3 prints "3".
            if (Index > 0)
            {
                index = Index.ToString();
            }
            return index;
        }

        /// <summary>
        /// 格式化菜品的套餐信息
        /// </summary>
        /// <param name="args"></param>
        /// <param name="fieldArgs"></param>
        /// <returns></returns>
        [TemplateField("套餐信息")]
        public string FormatPackageInfo(TemplateBuildArgs args, TemplateFieldArgs fieldArgs)
        {
            // Both values are stored on args, so they carry over from one item to the next within
            // the same build; isg reads as false until first set.
            bool isg = args.GetCacheValue<bool>("isg", false);
            string packageUId = args.GetCacheValue<string>("packageUId");

            string val = string.Empty;

            // For a standard package the header is emitted only when this item's PackageUid
            // differs from the last recorded one. E.g. items A(P1), B(P1), C(P2) print headers on
            // A and C only.
            if (StandardPackage != null)
            {
                if (packageUId != PackageUid)
                {
                    args.SetCacheValue("packageUId", PackageUid);
                    val += "* " + StandardPackage.Name;
                    if (!fieldArgs.HasValue("hidePrice"))
                        val += "(套餐价：" + (StandardPackage.Price.ToString("N2") ?? "未设置") + ")";
                    val += "×" + StandardPackage.Qty;
                }
            }
            else
            {
                // A non-standard package header needs a PackageUid and a GroupUId present in
                // GlobalProperty.CURRENTCOMBOGROPRODUCT. There must also be either no open package
                // (isg false) or a different package from the last one.
                if (!string.IsNullOrEmpty(PackageUid) && (!isg || packageUId != PackageUid)
                    && GlobalProperty.CURRENTCOMBOGROPRODUCT.ContainsKey(GroupUId))
                {
                    args.SetCacheValue("packageUId", PackageUid);
                    val += "* " + Package?.Name;
                    if (!fieldArgs.HasValue("hidePrice"))
                        val += "(套餐价：" + (Package?.SellPrice?.ToString("N2") ?? "未设置") + ")";
                    // Quantity defaults to 1 when Package or its Qty is null.
                    val += "×" + (Package?.Qty ?? 1);
                    args.SetCacheValue("isg", true);
                }
                else if (isg && GroupUId <= 0)
                {
                    args.SetCacheValue("packageUId", string.Empty);
                    args.SetCacheValue("isg", false);
                }
            }
            // Callers get null rather than an empty string when no header applies.
            return val == string.Empty ? null : val;
        }

        /// <summary>
        /// 品类
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        [TemplateField("品类")]
        public string FormatCategoryName(TemplateBuildArgs args)
        {
            // Category headers are produced only for items with GroupUId zero or below. The
            // category is looked up by barcode when CategoryUId is 0, otherwise by CategoryUId,
            // through dictionaries cached on args.
            var model = this;
            if (model.GroupUId <= 0)
            {
                Category category = null;
                if (CategoryUId == 0)
                {
                    if (!string.IsNullOrEmpty(Barcode))
                    {
                        var caches = args.GetCacheValue<Dictionary<string, Category>>("CateByBarcode");
                        if (caches == null)
                        {
                            caches = new Dictionary<string, Category>();
                            args.SetCacheValue("CateByBarcode", caches);
                        }
                        // A barcode lookup that finds a category writes its uid back to
                        // CategoryUId. That changes the path taken on later calls and the
                        // comparison against the next item.
                        if (!caches.TryGetValue(model.Barcode, out category))
                        {
                            category = CategoryManager.GetCategoryByBarcode(model.Barcode);
                            if (category != null)
                            {
                                model.CategoryUId = category.uid;
                            }
                        }
                    }
                }
                else
                {
                    var caches = args.GetCacheValue<Dictionary<long, Category>>("CateByUId");
                    if (caches == null)
                    {
                        caches = new Dictionary<long, Category>();
                        args.SetCacheValue("CateByUId", caches);
                    }
                    if (!caches.TryGetValue(model.CategoryUId, out category))
                    {
                        category = CategoryManager.GetCategoryByUId(model.CategoryUId);
                    }
                }

                if (category != null)
                {
                    // ParentInstance must be a PreOrderTemp; any other parent makes this cast
                    // throw.
                    var model_list = (PreOrderTemp)args.ParentInstance;
                    var preview = args.PreviousInstance as PreOrderItemTemp;

                    // A run of same-category items shares one header. The header is printed only
                    // when there is no previous item, or the previous one is a group item, a
                    // standard package or from another category.
                    if (preview == null || preview.GroupUId > 0 || preview.IsStandardPackage || preview.CategoryUId != model.CategoryUId)
                    {
                        // Sums the refund list for refund items and the regular list otherwise.
                        // Only non-package items count, and they match by CategoryUId or, when
                        // this item has a barcode, by the same barcode.
                        var coll = (IsRefund ? model_list.RefundPreOrderItems : model_list.PreOrderItems).Where(T => (T.CategoryUId == model.CategoryUId || (!string.IsNullOrEmpty(model.Barcode) && T.Barcode==model.Barcode)) && T.Package == null && T.StandardPackage == null);
                        // Each item contributes its adapter's TotalBusiMoney when available, else
                        // Amount; e.g. 10 and 5.5 print "(小计:15.5)" since "0.##" drops trailing
                        // zeros.
                        var amount = coll.Sum(T => T.DataAdapter?.GetPrintDataItemSource()?.TotalBusiMoney ?? T.Amount);

                        //增加原价
                        var originalPriceAmount = coll.Sum(T => T.OriginalPriceAmount);
                        // Whether the original-price total is appended is decided per template
                        // element by HasShowOriginAmount.
                        if (HasShowOriginAmount(args.CurrentElement))
                        {
                            return ">>" + category.name + "(小计:" + amount.ToString("0.##") + ",原价:" + originalPriceAmount.ToString("0.##") + ")";
                        }
                        return ">>" + category.name + "(小计:" + amount.ToString("0.##") + ")";
                    }
                }

            }
            return null;
        }

        /// <summary>
        /// Looks up the timing-product settings for ProductUId once per build and stores the result
        /// even when it is null. Later calls for the same product then hit the cache instead of
        /// querying again.
        /// </summary>
        private V_TimingProduct CheckTimingProduct(TemplateBuildArgs args)
        {
            var model = this;
            V_TimingProduct timing = null;
            var caches = args.GetCacheValue<Dictionary<long, V_TimingProduct>>("TimingDict");

            if (caches == null)
            {
                caches = new Dictionary<long, V_TimingProduct>();
                args.SetCacheValue("TimingDict", caches);
            }
            if (!caches.TryGetValue(model.ProductUId, out timing))
            {
                timing = ProductSettingManager.GetTimingProduct(model.ProductUId, null);
                caches[model.ProductUId] = timing;
            }
            return timing;
        }

        /// <summary>
        /// 格式化价格
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        [TemplateField("单价")]
        public string FormatPrice(TemplateBuildArgs args)
        {
            // Timing products print "--" instead of a unit price.
            if (CheckTimingProduct(args) != null)
                return "--";
            return Price.ToString("0.##");
        }

        /// <summary>
        /// 单品折扣后价格
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        [TemplateField("折后价")]
        public string FormatPromotionPrice(TemplateBuildArgs args)
        {
            if (CheckTimingProduct(args) != null)
                return "--";
            // The adapter's TotalBusiPrice wins when present; otherwise PromotionPrice is printed,
            // e.g. 12.50 as "12.5".
            if (DataAdapter?.GetPrintDataItemSource()?.TotalBusiPrice != null)
            {
                var price = DataAdapter.GetPrintDataItemSource().TotalBusiPrice;
                if (price == null)
                    return null;
                return price.Value.ToString("0.##");
            }
            return PromotionPrice.ToString("0.##");
        }

        /// <summary>
        /// 格式化购买数量
        /// </summary>
        /// <returns></returns>
        [TemplateField("数量")]
        public string FormatQty(TemplateBuildArgs args)
        {
            var time = CheckTimingProduct(args);
            // For timing products the Qty text is parsed as a decimal and formatted by the timing
            // settings; Convert.ToDecimal throws on non-numeric text. Trailing zeros are then
            // trimmed.
            var qty = time == null ? Qty.ToString() : time.getTimeFormatedString(Convert.ToDecimal(Qty));
            if (qty != null)
            {
                qty = AppConvert.TrimZero(qty);
            }
            return qty;
        }

        /// <summary>
        /// 格式化优惠
        /// </summary>
        /// <returns></returns>
        [TemplateField("折扣")]
        public string FormatPromotion()
        {
            var model = this;
            // Discount is PromotionPrice / Price × 100, e.g. 8 / 10 gives 80 and prints through
            // AppConvert.ToString plus "%". A zero Price prints "**" instead of dividing by zero.
            if (model.Price != 0)
            {
                return AppConvert.ToString((model.PromotionPrice / model.Price) * 100) + "%";
            }
            else
            {
                return "**";
            }
        }

        /// <summary>
        /// 格式化小记
        /// </summary>
        /// <returns></returns>
        [TemplateField("小计")]
        public string FormatAmount()
        {
            var model = this;
            // Standard-package and group items print a blank subtotal. Others use the adapter's
            // TotalBusiMoney if it has a value, else Amount + AdditionPrice; e.g. 12 + 3 prints
            // "15".
            if (model.StandardPackage != null || model.GroupUId > 0)
            {
                return "";
            }
            if (DataAdapter?.GetPrintDataItemSource()?.TotalBusiMoney.HasValue == true)
            {
                return DataAdapter.GetPrintDataItemSource().TotalBusiMoney.GetValueOrDefault().ToString("0.##");
            }
            return (model.Amount + model.AdditionPrice).ToString("0.##");
        }

        /// <summary>
        /// 口味(pos和返菜的打印会用到，套餐中的菜品打Childrem，口味需要与菜名一行)
        /// </summary>
        /// <returns></returns>
        [TemplateField("口味")]
        public string FormatTag(TemplateBuildArgs args)
        {
            var tag = this.Tag;
            // Only one trailing "/" is removed, e.g. "辣/少冰/" becomes "辣/少冰".
            if (!string.IsNullOrEmpty(tag) && tag.EndsWith("/"))
            {
                tag = tag.Substring(0, tag.Length - 1);
            }
            return FormatProductTag(args, TagList, tag);
        }

        /// <summary>
        /// 品项折扣明细 
        /// </summary>
        public List<TicketItemDiscountDetail> DiscountDetails { get; set; }

        /// <summary>
        /// Prints the "折" prefix only when PromotionPrice differs from Price and a discount detail
        /// of a type other than "ITEM_MANUAL_GIFT" exists. The name must also not already contain
        /// "【赠】".
        /// </summary>
        [TemplateField("品名折扣前缀")]
        public string FormatPromotion(TemplateBuildArgs args)
        {
            if (this.PromotionPrice != this.Price)
            {
                var details = this.DiscountDetails;

                if (details != null && details.Any(o => o.discountType != "ITEM_MANUAL_GIFT") && !this.ProductName.Contains("【赠】"))
                {
                    return "折";
                }
            }

            return "";
        }

        /// <summary>
        /// 加料金额
        /// </summary>
        public decimal AttributeAmount
        {
            get;
            set;
        }

        /// <summary>
        /// 原价小计
        /// </summary>
        [TemplateField("商品原价小计"), TemplateField("原价小计")]
        public string FormatOriginalPriceAmount()
        {
            // Blank for group and standard-package items. Otherwise prints OriginalPriceAmount
            // (Price × Quantity + AttributeAmount, e.g. 6 × 2 + 1 = 13) with default decimal
            // formatting rather than "0.##".
            if (GroupUId > 0 || StandardPackage != null)
            {
                return "";
            }
            else
            {
                return OriginalPriceAmount.ToString();
            }
        }

        /// <summary>
        /// 商品原价小计
        /// </summary>
        public decimal OriginalPriceAmount => (Price * Quantity) + AttributeAmount;



    }
}
