/*
 * Exposes one order line, together with the ship record that holds it, as named fields for a print
 * template. Properties and methods marked with template field attributes read the wrapped order
 * line. Several of them take the template build arguments and keep counters or flags in its cache,
 * so their output depends on the rows printed earlier in the same build. Prices fall back from the
 * line itself to the loaded product and then to the product repository.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using System;
using System.Linq;
using System.Text;

namespace PosTouch.P
{
    internal class ShipItemTemp : PosTouch.P.ProductItemTemp
    {
        /// <summary>
        /// The ship record that owns this line; FormatPackageInfo and FormatCategoryName read its
        /// package items and its store-grouping flag.
        /// </summary>
        ShipTemp parent;
        SocketOrderItem instance;
        public ShipItemTemp(ShipTemp parent, SocketOrderItem instance)
        {
            this.parent = parent;
            this.instance = instance;
        }

        public ShipTemp Parent
        {
            get { return parent; }
        }

        public SocketOrderItem Instance
        {
            get { return instance; }
        }
        internal override long ProductId
        {
            get
            {
                // A missing product uid is reported as 0 rather than read from an empty nullable.
                if (instance.ProductUid.HasValue == false)
                    return 0;
                return instance.ProductUid.Value;
            }
        }
        internal override bool IsPackage
        {
            // Any positive package uid marks the line as part of a package; 0 or a negative value
            // means a plain product.
            get { return instance.PackageUid > 0; }
        }

        internal override bool IsStandardPackage
        {
            get
            {
                // Ship lines are never treated as standard packages.
                return false;
            }
        }

        #region 店内门店单Template

        /// <summary>
        /// 商品条码
        /// </summary>
        [TemplateField("条码")]
        public string ProductBarcode
        {
            get { return instance.ProductBarcode; }
        }

        /// <summary>
        /// 单位
        /// </summary>
        [TemplateField("单位")]
        public string Unit
        {
            // Null when the line has no loaded product.
            get { return instance.Product?.baseUnitName; }
        }

        /// <summary>
        /// 商品单位数量，商品原始数量
        /// </summary>
        [TemplateField("数量")]
        public double? ProductQuantity
        {
            get
            {
                return instance.ProductQuantity;
            }
        }

        /// <summary>
        /// 商品序号
        /// </summary>
        [TemplateField("序号")]
        public string FormatNo(TemplateBuildArgs args)
        {
            // Only non-package lines are numbered. The running number lives in the build cache
            // under ProductNo, starting from 0, so three plain lines print 1, 2, 3 even with
            // package lines between them. Package lines print nothing and take no number.
            if (this.instance.PackageUid == 0)
            {

                int count = args.GetCacheValue<int>("ProductNo", 0);
                count++;
                args.SetCacheValue("ProductNo", count);
                return count.ToString();
            }
            else
            {
                return String.Empty;
            }
        }

        /// <summary>
        /// 格式化商品售价
        /// </summary>
        /// <returns>商品单价（如单价为空，则返回零）</returns>
        [TemplateField("单价", Format = "0.##")]
        public decimal FormatProductPrice()
        {
            // Price fallback order is the line's e-shop sell price, then the loaded product's sell
            // price, then a repository lookup by a positive product uid; with none of these the
            // price is 0.
            if (instance.ProductEShopSellPrice.HasValue)
                return instance.ProductEShopSellPrice.Value;
            if (instance.Product != null)
                return instance.Product.sellPrice;
            if (instance.ProductUid.HasValue)
            {
                if (instance.ProductUid.Value > 0)
                {
                    // This lookup runs on every call that reaches it, including each call made
                    // from FormatOriginalTotalAmount.
                    var product = ObjectsContainer.GetObject<IProductRepository>().GetProductByUId(instance.ProductUid.Value);
                    if (product != null)
                        return product.sellPrice;
                }
            }
            return 0m;
        }

        [TemplateField("折后价")]
        public string PromotionPrice
        {
            get
            {
                if (instance.ProductPrice.HasValue)
                {
                    // The 0.## format keeps at most two decimals and drops trailing zeros, so
                    // 12.50 prints 12.5 and 3.00 prints 3; with no value the field is null.
                    return instance.ProductPrice.Value.ToString("0.##");
                }
                return null;
            }
        }

        /// <summary>
        /// 商品金额，小计金额（如为空则返回空）
        /// </summary>
        [TemplateField("小计")]
        public string ProductTotalAmount
        {
            get
            {
                if (instance.ProductTotalAmount.HasValue)
                {
                    return instance.ProductTotalAmount.Value.ToString("0.##");
                }
                return null;
            }
        }

        /// <summary>
        /// 计算原价小计（若数量为空，或为小于0的数量，所有商品都不计；金额，都是按售价计）
        /// </summary>
        [TemplateField("原价小计", Format = "0.##")]
        [TemplateField("商品原价小计", Format = "0.##")]
        public decimal FormatOriginalTotalAmount()
        {
            // Example: price 10, quantity 2 and one attribute of value 3 with no quantity and
            // fixedPrice other than 1 give 10*2 + 3*1*2 = 26. With fixedPrice 1 the attribute adds
            // 3 once, giving 23. A null or non-positive quantity yields 0, attributes included.
            decimal amount = 0;
            if (ProductQuantity.HasValue)
            {
                if (ProductQuantity.Value > 0)
                {
                    amount += FormatProductPrice() * (decimal)ProductQuantity.Value;
                    if (instance.OrderItemAttributes != null && instance.OrderItemAttributes.Any())
                    {
                        foreach (ProductAttribute attr in instance.OrderItemAttributes)
                        {
                            // A null attribute quantity counts as 1; fixedPrice 1 charges the
                            // attribute once per line instead of once per unit.
                            amount += attr.GetAttributeValueForWebOrder() * (attr.quantity ?? 1) * (decimal)(attr.fixedPrice == 1 ? 1 : ProductQuantity.Value);
                        }
                    }
                }
            }
            return amount;
        }
        /// <summary>
        /// 商品名字
        /// </summary>
        [TemplateField("品项")]
        [TemplateField("品名")]
        [TemplateField("商品名称")]
        [TemplateField("品名")]
        public string FormatProductName()
        {
            string name = instance.ProductName;
            // In the retail industry version, a present barcode is appended to the name in
            // parentheses.
            if (PosClientContext.IndustryVersion == IndustryVersion.Retail && !string.IsNullOrEmpty(instance.ProductBarcode))
                name = string.Format("{0}({1})", name, instance.ProductBarcode);
            if (PosClientContext.IndustryVersion == IndustryVersion.Retail && !string.IsNullOrEmpty(instance.ProductBarcode))
                name = string.Format("{0}({1})", name, instance.ProductBarcode);
            return name;
        }

        /// <summary>
        /// 格式化商品备注
        /// </summary>
        /// <returns>商品的备注信息（如备注为空，会打印空）</returns>
        [TemplateField("备注")]
        public string FormatRemark()
        {
            // The text comes straight from the order line's own comment helper.
            return instance.GetComment();
        }

        /// <summary>
        /// 格式化商品规格
        /// </summary>
        /// <returns>商品规格（如商品没有规格，会打印空）</returns>
        [TemplateField("规格")]
        [TemplateField("商品规格")]
        public string FormatAttributes()
        {
            return instance.Product?.attribute6;
        }

        /// <summary>
        /// 格式化商品货号
        /// </summary>
        /// <returns>商品货号（如没有货号，会打印空</returns>
        [TemplateField("货号")]
        public string FormatProductNumber()
        {
            return instance.Product?.attribute4;
        }
        /// <summary>
        /// 格式化颜色尺码
        /// </summary>
        /// <returns> 格式「颜色/尺码」（如颜色，尺码为空，则会打印/）</returns>
        [TemplateField("颜色尺码")]
        public string FormatColorSize()
        {
            // The separator is always written, so a colour of Red with no size gives Red/.
            return FormatColor() + "/" + FormatSize();
        }

        /// <summary>
        /// 颜色
        /// </summary>
        [TemplateField("颜色")]
        public string FormatColor()
        {
            var product = instance.Product;
            // An attribute1 value of exactly y or n is treated like an empty colour.
            if (product != null && !string.IsNullOrEmpty(product.attribute1) && product.attribute1 != "y" && product.attribute1 != "n")
                return product.attribute1;
            return string.Empty;
        }
        /// <summary>
        /// 尺码
        /// </summary>
        [TemplateField("尺码")]
        public string FormatSize()
        {
            var product = instance.Product;
            // As with colour, a value of exactly y or n counts as no size.
            if (product != null && !string.IsNullOrEmpty(product.attribute2) && product.attribute2 != "y" && product.attribute2 != "n")
                return product.attribute2;
            return string.Empty;
        }
        /// <summary>
        /// 格式化口袋信息
        /// </summary>
        /// <param name="args"></param>
        /// <returns>口袋信息</returns>
        [TemplateField("口袋信息")]
        public string FormatPocketInfo(TemplateBuildArgs args)
        {
            // The pocket title comes from the shared PackageModel helper, keyed by this line's
            // cart name.
            return PackageModel.FormatPocketTitle(args, instance.CartName);
        }


        /// <summary>
        /// 格式化套购信息
        /// </summary>
        /// <param name="args"></param>
        /// <returns>套购信息,套餐商品返回(* 商品名称(套餐价：。。。)  ×数量)</returns>
        [TemplateField("套餐信息")]
        public string FormatPackageInfo(TemplateBuildArgs args, TemplateFieldArgs fieldArgs)
        {
            // The two cache entries isg and packageUId make the package header print once per run
            // of lines from the same package. For lines with package uid 5, 5, 0, the first prints
            // the header and sets isg true and packageUId 5. The second returns null, and the
            // plain line resets both entries and returns null.
            bool isG = args.GetCacheValue<bool>("isg", false);
            long packageUId = args.GetCacheValue<long>("packageUId", 0);
            if (instance.PackageUid != 0)
            {
                if (!isG || packageUId != instance.PackageUid)
                {
                    StringBuilder sb;
                    // The combo is looked up first in the global combo-group map, then among the
                    // parent's package items by the same combo group uid. If neither matches,
                    // nothing prints and the cache stays unchanged, so the next line of the
                    // package tries again.
                    if (GlobalProperty.CURRENTCOMBOGROPRODUCT.ContainsKey(instance.PackageComboGroupUid))
                    {
                        sb = new StringBuilder();
                        args.SetCacheValue("packageUId", instance.PackageUid);
                        Product combo = GlobalProperty.CURRENTCOMBOGROPRODUCT[instance.PackageComboGroupUid];
                        sb.Append("* " + combo.name);
                        // The hidePrice field argument removes only the price part; name and count
                        // still print.
                        if (!fieldArgs.HasValue("hidePrice"))
                            sb.Append("(套餐价：" + (combo.sellPrice.ToString("N2") ?? "未设置") + ")");
                        sb.Append(" ×" + instance.PackageCount);
                        args.SetCacheValue("isg", true);
                        return sb.ToString();
                    }
                    else if (parent.SocketOrderPackageItems != null && parent.SocketOrderPackageItems.Any(T => T.PackageComboGroupUid == instance.PackageComboGroupUid))
                    {
                        SocketOrderItem combo = parent.SocketOrderPackageItems.FirstOrDefault(T => T.PackageComboGroupUid == instance.PackageComboGroupUid);
                        if (combo != null)
                        {
                            sb = new StringBuilder();
                            args.SetCacheValue("packageUId", instance.PackageUid);
                            sb.Append("* " + combo.ProductName);
                            if (!fieldArgs.HasValue("hidePrice"))
                                sb.Append("(套餐价：" + combo.ProductPrice + ")");
                            // A missing combo quantity prints as 1.
                            sb.Append(" ×" + (combo.ProductQuantity ?? 1).ToString("0.##"));
                            args.SetCacheValue("isg", true);
                            return sb.ToString();
                        }

                    }
                }
            }
            else if ((instance.PackageUid == 0) && isG)
            {
                args.SetCacheValue("packageUId", 0L);
                args.SetCacheValue("isg", false);
            }
            return null;
        }

        /// <summary>
        /// 门店名（按门店分组打印时，仅在门店变化时返回）
        /// </summary>
        [TemplateField("品类")]
        public string FormatCategoryName(TemplateBuildArgs args)
        {
            // A store name is returned only when the parent ship enables store-grouped printing
            // and this line has a non-blank store.
            if (!Parent.IsUseBelongStoreGroupPrint || string.IsNullOrWhiteSpace(instance.BelongStoreName))
                return null;
            var previousItem = args.PreviousInstance as ShipItemTemp;
            var curStore = instance.BelongStoreName.Trim();
            // The name prints when there is no previous row, the previous row is not a ship line,
            // or its trimmed store differs ordinally. Consecutive lines of one store therefore
            // show it only on the first, and a change in letter case counts as a new store.
            if (previousItem == null || previousItem.Instance == null || string.IsNullOrWhiteSpace(previousItem.Instance.BelongStoreName)
                || !string.Equals(previousItem.Instance.BelongStoreName.Trim(), curStore, StringComparison.Ordinal))
            {
                return curStore;
            }
            return null;
        }

        #endregion

        /// <summary>
        /// 获取商品口味信息（单个商品多个口味时将逐行打印）
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        [TemplateField("口味")]
        public string FormatTag(TemplateBuildArgs args)
        {
            // Both the attribute list and its comment form are handed to the inherited
            // FormatProductTag helper.
            var comment = instance.ConvertProductAttributeTOComment();
            var attributeList = instance.GetProductAttributeList();
            return FormatProductTag(args, attributeList, comment);
        }

        /// <summary>
        /// 库位
        /// </summary>
        [TemplateField("库位")]
        public string StockPosition
        {
            get
            {
                var productRepository = ObjectsContainer.GetObject<IProductRepository>();
                // A line without a product uid is looked up with uid 0; a missing attribute record
                // or a null position yields an empty string.
                var productAttri = productRepository.GetProductCommonAttributeByProductUId(instance.ProductUid.HasValue ? instance.ProductUid.Value : 0);
                return productAttri?.StockPosition ?? "";
            }
        }

        /// <summary>
        /// 下单序号
        /// </summary>
        [TemplateField("下单序号")]
        public int? Index { get; set; }
    }
}
