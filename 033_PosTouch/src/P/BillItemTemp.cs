/*
 * Holds one printable bill line for ticket templates. Its TemplateField methods turn the raw
 * values into the text for each placeholder. Several formatters read or write the template build
 * cache, so their results depend on the rows printed before them. FormatPackageInfo prints a
 * package header once per run of rows that share a package uid. FormatCategoryName prints a
 * category subtotal header once per run of same-category rows. Timing products, looked up through
 * a per-build cache, print "--" for prices and a time-formatted quantity.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PosTouch.P
{
    /// <summary>
    /// 小票模板中产品类型和明细类型
    /// </summary>
    internal class BillItemTemp : ProductItemTemp
    {
        #region ProductItemTemp
        /// <summary>
        /// The base class identifies a line by its product, and here that is the product uid.
        /// </summary>
        internal override long ProductId
        {
            get
            {
                return ProductUId;
            }
        }

        /// <summary>
        /// A row counts as a package row only when its package object is set, regardless of
        /// PackageUid.
        /// </summary>
        internal override bool IsPackage { get { return Package != null; } }

        internal override bool IsStandardPackage { get { return StandardPackage != null; } }
        #endregion

        /// <summary>
        /// 商品
        /// 商品UId信息
        /// </summary>
        public Product Product { get; set; }

        /// <summary>
        /// Used as the key for the timing-product cache and returned as ProductId.
        /// </summary>
        public long ProductUId { get; set; }

        /// <summary>
        /// 是否打包商品
        /// </summary>
        public bool IsPacked { get; set; }

        /// <summary>
        /// 商品名
        /// </summary>
        public string ProductName { get; set; }

        /// <summary>
        /// 格式化商品名
        /// </summary>
        /// <returns></returns>
        [TemplateField("品项")]
        [TemplateField("品名")]
        [TemplateField("商品名称")]
        public string FormatProductName()
        {
            // Packed items get a fixed prefix in front of the name; other names print unchanged,
            // including null.
            var productName = ProductName;
            if (IsPacked)
            {
                productName = string.Format(@"【打包】{0}", productName);
            }
            return productName;
        }

        /// <summary>
        /// 导购信息
        /// </summary>
        [TemplateField("导购员", NullText = "无")]
        public string Guider { get; set; }


        /// <summary>
        /// 条码
        /// </summary>
        [TemplateField("条码")]
        public string Barcode { get; set; }


        /// <summary>
        /// 价格
        /// </summary>
        public decimal Price { get; set; }


        /// <summary>
        /// 折后价格 = 原价*折扣
        /// </summary>
        public decimal PromotionPrice { get; set; }


        /// <summary>
        /// 数量
        /// </summary>
        public string Qty { get; set; }

        /// <summary>
        /// Unit Name
        /// </summary>
        [TemplateField("单位")]
        public string UnitName { get; set; }

        /// <summary>
        /// 小计
        /// </summary>
        public decimal Amount { get; set; }
        /// <summary>
        /// 口味
        /// </summary>
        public string Tag { get; set; }

        /// <summary>
        /// Passed together with Tag to FormatProductTag when the flavour field is printed.
        /// </summary>
        public List<string> TagList { get; set; }

        /// <summary>
        /// 规格
        /// </summary>
        [TemplateField("规格")]
        public string Specs { get; set; }

        /// <summary>
        /// 商品备注
        /// </summary>
        [TemplateField("备注")]
        public string PureRemark { get; set; }

        public string Remark { get; set; }

        public long GroupUId { get; set; }

        public decimal AdditionPrice { get; set; }

        /// <summary>
        /// Rows of the same package share this uid; package headers and the element filter group
        /// rows by it.
        /// </summary>
        public string PackageUid { get; set; }

        /// <summary>
        /// 套餐
        /// </summary>
        public TicketItemPackage Package { get; set; }
        /// <summary>
        /// 标准套餐
        /// </summary>
        public TicketItemStandardPackage StandardPackage { get; set; }

        /// <summary>
        /// 格式化序号
        /// </summary>
        [TemplateField("顺序号")]
        [TemplateField("下单序号")]
        public string FormatIndex()
        {
            // An Index of 0 or below prints as an empty string rather than "0".
            var index = string.Empty;
            if (Index > 0)
            {
                index = Index.ToString();
            }
            return index;
        }

        /// <summary>
        /// 套餐
        /// </summary>
        [TemplateField("套餐信息")]
        public string FormatPackageInfo(TemplateBuildArgs args, TemplateFieldArgs fieldArgs)
        {
            // "isg" is true while a run of custom-group package rows is open. "packageUId" holds
            // the uid of the last package whose header was printed. Both persist across rows in
            // the build cache.
            var isg = args.GetCacheValue<bool>("isg", false);
            var lastPackageUId = args.GetCacheValue<string>("packageUId");
            var context = string.Empty;

            if (StandardPackage != null)
            {
                // Only the first row of each standard package prints its header, and following
                // rows with the same uid print nothing. This branch never touches "isg".
                if (lastPackageUId != PackageUid)
                {
                    args.SetCacheValue("packageUId", PackageUid);
                    context += @"* " + StandardPackage.Name;
                    if(!fieldArgs.HasValue("hidePrice"))
                    {
                        context += "(套餐价：" + (StandardPackage.Price.ToString("N2") ?? "未设置") + ")";
                    }
                    context += "×" + StandardPackage.Qty;
                }
            }
            else if (!string.IsNullOrEmpty(PackageUid) && (!isg || (isg && lastPackageUId != PackageUid)) && GlobalProperty.CURRENTCOMBOGROPRODUCT.ContainsKey(GroupUId))
            {
                //解析小票模板方法，执行多次
                args.SetCacheValue("packageUId", PackageUid);
                // This branch only runs for a group registered in CURRENTCOMBOGROPRODUCT; Package
                // itself may still be null, so it is read with a null check like the next lines.
                context += "* " + Package?.Name;
                if(!fieldArgs.HasValue("hidePrice"))
                {
                    context += "(套餐价：" + (Package?.SellPrice?.ToString("N2") ?? "未设置") + ")";
                }
                context += "×" + (Package?.Qty ?? 1);
                // With isg set, following rows of the same package skip the header, because the
                // uid matches the cached one.
                args.SetCacheValue("isg", true);
            }
            else if (isg && GroupUId <= 0)
            {
                // The first ordinary row after a group run clears both cache values, so a later
                // package with the same uid prints its header again.
                args.SetCacheValue("packageUId", string.Empty);
                args.SetCacheValue("isg", false);
            }

            // Returning null instead of an empty string lets the template treat a non-header row
            // as having no value.
            return context == string.Empty ? null : context;
        }

        /// <summary>
        /// 打印品类信息
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        [TemplateField("品类")]
        public string FormatCategoryName(TemplateBuildArgs args)
        {
            var tit = this;
            // Package-group rows never get a category header.
            if (tit.GroupUId <= 0)
            {
                Category category = null;
                if (CategoryUId == 0)
                {
                    if (!string.IsNullOrEmpty(tit.Barcode))
                    {
                        category = args.GetCategoryByBarcode(tit.Barcode);
                        if (category != null)
                        {
                            // The uid found through the barcode is written back to the row, so
                            // later calls and the following row compare by uid.
                            tit.CategoryUId = category.uid;
                        }
                    }
                }
                else
                {
                    category = args.GetCategoryByUId(tit.CategoryUId);
                }
                if (category != null)
                {
                    // The parent instance must be a BillTemp, otherwise this cast throws. The
                    // subtotal is computed over its BillItems.
                    var btemp = (BillTemp)args.ParentInstance;
                    var ltit = args.PreviousInstance as BillItemTemp;
                    // A header is printed at the first row, and again whenever the previous row
                    // was a group or standard-package row or had another category. For example,
                    // rows in categories A, A, B print headers on the first and third rows only.
                    if (ltit == null || ltit.GroupUId > 0 || ltit.IsStandardPackage || ltit.CategoryUId != tit.CategoryUId)
                    {
                        // The subtotal sums every ordinary line whose category or barcode matches,
                        // so lines sharing a barcode count toward this header even if their
                        // category differs; a header line without a barcode matches by category only.
                        var amount = btemp.BillItems.Where(T => (T.CategoryUId == tit.CategoryUId || (!string.IsNullOrEmpty(tit.Barcode) && T.Barcode == tit.Barcode)) && (T.Package == null) && (T.StandardPackage == null)).Sum(T => T.Amount + T.AdditionPrice);

                        return string.Concat(">>", category.name, "(小计:", amount, ")");
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Resolves the timing-product definition for this row's product once per product and per
        /// build. Null results are stored too, so a product that is not timed is not looked up
        /// again.
        /// </summary>
        private V_TimingProduct CheckTimingProduct(TemplateBuildArgs args)
        {
            var tit = this;
            var v_timming = (V_TimingProduct)null;
            var dict = args.GetCacheValue<Dictionary<long, V_TimingProduct>>("TimingDict");
            if (dict == null)
            {
                dict = new Dictionary<long, V_TimingProduct>();
                args.SetCacheValue("TimingDict", dict);
            }
            if (!dict.TryGetValue(tit.ProductUId, out v_timming))
            {
                v_timming = ProductSettingManager.GetTimingProduct(tit.ProductUId, null);
                dict[tit.ProductUId] = v_timming;
            }
            return v_timming;
        }

        /// <summary>
        /// 格式化价格
        /// </summary>
        /// <returns></returns>
        [TemplateField("单价")]
        public string FormatPrice(TemplateBuildArgs args)
        {
            // Timed products have no fixed unit price, so the price is masked.
            if (CheckTimingProduct(args) != null)
            {
                return "--";
            }
            // "0.##" drops trailing zeros: 12.50 prints "12.5" and 12.00 prints "12".
            return Price.ToString("0.##");
        }

        /// <summary>
        /// 格式化折后价格
        /// </summary>
        /// <returns></returns>
        [TemplateField("折后价")]
        public string FormatPromotionPrice(TemplateBuildArgs args)
        {
            if (CheckTimingProduct(args) != null)
            {
                return "--";
            }
            return PromotionPrice.ToString("0.##");
        }

        /// <summary>
        /// 格式化价格
        /// </summary>
        /// <returns></returns>
        [TemplateField("数量", FormatterType = typeof(TrimZeroFormatter))]
        public string FormatQty(TemplateBuildArgs args)
        {
            var v_timming = CheckTimingProduct(args);
            if (v_timming != null)
            {
                // Qty must be a numeric string here, or Convert.ToDecimal throws FormatException.
                return v_timming.getTimeFormatedString(Convert.ToDecimal(this.Qty));
            }
            return Qty.ToString();
        }

        /// <summary>
        /// 格式化折扣
        /// </summary>
        /// <returns></returns>
        [TemplateField("折扣")]
        public string FormatPromotion()
        {
            var tit = this;
            if (tit.Price != 0)
            {
                // The discount is the promotion price as a percentage of the price. For example,
                // 16 / 20 × 100 = 80 prints as 80 followed by "%".
                var promotion = tit.PromotionPrice / tit.Price * 100;
                return AppConvert.ToString(promotion) + "%";
            }
            // A zero price would divide by zero, so a placeholder is printed instead.
            return "**";
        }

        /// <summary>
        /// 格式化小计
        /// </summary>
        /// <returns></returns>
        [TemplateField("小计", FormatterType = typeof(TrimZeroFormatter))]
        public string FormatAmount()
        {
            var tit = this;
            if (tit.StandardPackage == null && tit.GroupUId <= 0)
            {
                // Add-on charges are part of the subtotal. For example, Amount 18 and
                // AdditionPrice 2 print "20".
                return (tit.Amount + tit.AdditionPrice).ToString("0.##");
            }
            else
            {
                // Standard-package and group rows print no subtotal of their own.
                return "";
            }
        }

        /// <summary>
        /// 口味
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        [TemplateField("口味")]
        public string FormatTag(TemplateBuildArgs args)
        {
            var tag = this.Tag;
            // Only one trailing slash is removed: "a/b/" becomes "a/b".
            if (!string.IsNullOrEmpty(tag) && tag.EndsWith("/"))
            {
                tag = tag.Substring(0, tag.Length - 1);
            }
            return FormatProductTag(args, TagList, tag);
        }

        /// <summary>
        /// 分摊后的属性总价，当某类属性按价格类加费时，这里会计算所有此类属性总价
        /// </summary>
        public decimal AttributeAmount { get; set; }

        /// <summary>
        /// Original-price subtotal: unit price times quantity plus the shared attribute surcharge,
        /// left blank for package rows.
        /// </summary>
        [TemplateField("商品原价小计")]
        [TemplateField("原价小计")]
        public string FormatOriginalPriceAmount()
        {
            if (GroupUId > 0 || StandardPackage != null)
            {
                return "";
            }
            decimal qty = 0M;
            // A quantity that does not parse leaves qty at 0, so only AttributeAmount is printed.
            // For example, Price 10, Qty "2" and AttributeAmount 3 give 23.
            decimal.TryParse(this.Qty, out qty);
            return (this.Price * qty + AttributeAmount).ToString();
        }
    }
}
