/*
 * Exposes one online-order line as a source of template fields for printing its receipt. Each
 * TemplateField attribute binds a template field name to a property or formatting method. Each
 * value is read from the wrapped SocketOrderItem, with a fallback to the product repository for
 * the price. Package header lines are produced once per run of items from the same package, by
 * keeping "isg" and "packageUId" in the TemplateBuildArgs cache shared by all items of one build.
 * The filter class sends package items to the package list and, in package-only mode, keeps one
 * package model per PackageUid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PeltaLin.Infrastructure;
using PeltaLin.Domain.Services;
using PeltaLin.UIKit;
using PeltaLin.Domain;
using PeltaLin.Domain.Repositories;

namespace PosTouch.P
{
    /// <summary>
    /// 线上点单条目模板
    /// </summary>
    class WebOrderReceiveItemTemp : ProductItemTemp
    {
        /// <summary>
        /// The owning receipt template; its SocketOrderPackageItems are the fallback source for
        /// package details here and in the filter.
        /// </summary>
        private WebOrderReceiveTemp parent;
        private SocketOrderItem model;
        internal WebOrderReceiveItemTemp(WebOrderReceiveTemp parent, SocketOrderItem model)
        {
            this.parent = parent;
            this.model = model;
        }

        internal WebOrderReceiveTemp Parent
        {
            get { return parent; }
        }

        public SocketOrderItem Instance
        {
            get { return model; }
        }

        /// <summary>
        /// 商品ID
        /// </summary>
        internal override long ProductId
        {
            // Items without a ProductUid report 0 instead of null.
            get { return Instance.ProductUid.HasValue ? Instance.ProductUid.Value : 0; }
        }

        /// <summary>
        /// 是否为套餐
        /// </summary>
        internal override bool IsPackage
        {
            // Only a positive PackageUid counts as a package.
            get { return this.Instance.PackageUid > 0; }
        }

        internal override bool IsStandardPackage
        {
            get { return false; }
        }

        /// <summary>
        /// 商品名称
        /// </summary>
        [TemplateField("商品名称")]
        [TemplateField("品项")]
        [TemplateField("品名")]
        public string ProductName
        {
            get { return model.ProductName; }
        }

        /// <summary>
        /// 商品规格
        /// </summary>
        [TemplateField("规格")]
        public string Spec
        {
            // Null when the product object is not loaded on the order item; attribute6 is read as
            // stored.
            get { return model.Product == null ? null : model.Product.attribute6; }
        }

        /// <summary>
        /// 商品单位
        /// </summary>
        [TemplateField("单位")]
        public string Unit
        {
            get { return model.Product == null ? null : model.Product.baseUnitName; }
        }

        /// <summary>
        /// 商品备注
        /// </summary>
        [TemplateField("备注")]
        [TemplateField("单品备注")]
        public string Remark
        {
            // Text built by the model from its own comment data.
            get { return model.GetComment(); }
        }

        /// <summary>
        /// 商品条码
        /// </summary>
        [TemplateField("条码")]
        public string ProductBarcode
        {
            get { return model.ProductBarcode; }
        }

        /// <summary>
        /// 商品数量
        /// </summary>
        [TemplateField("数量")]
        public string ProductQuantity
        {
            get
            {
                return model.ProductQuantity.ToString();
            }
        }

        /// <summary>
        /// 商品单价
        /// </summary>
        [TemplateField("单价")]
        public string FormatProductPrice()
        {
            // Takes the first available price: the item's e-shop price, then the loaded product's
            // sellPrice, then a repository lookup, else "0". With format "0.##", 12.50 prints as
            // "12.5" and 12.00 as "12".
            if (model.ProductEShopSellPrice != null)
            {
                return model.ProductEShopSellPrice.Value.ToString("0.##");
            }
            else if (model.Product != null)
            {
                return model.Product.sellPrice.ToString("0.##");
            }
            else if (model.ProductUid != null)
            {
                if (model.ProductUid.Value > 0)
                {
                    // The repository is queried only when the item has no price of its own, no
                    // product loaded and a ProductUid above zero.
                    var product = ObjectsContainer.GetObject<IProductRepository>().GetProductByUId(model.ProductUid.Value);
                    if (product != null)
                    {
                        return product.sellPrice.ToString("0.##");
                    }
                }
            }

            return "0";
        }

        /// <summary>
        /// 商品折扣价
        /// </summary>
        [TemplateField("折后价", Format = "0.##")]
        public string PromotionPrice
        {
            // Null when no promotion price is set, so the field stays empty instead of showing 0.
            get { return model.ProductPrice == null ? null : model.ProductPrice.GetValueOrDefault().ToString("0.##"); }
        }

        /// <summary>
        /// 商品小价
        /// </summary>
        [TemplateField("小计")]
        public string ProductTotalAmount
        {
            get { return model.ProductTotalAmount.ToString(); }
        }

        /// <summary>
        /// 口袋信息
        /// </summary>
        /// <returns></returns>
        [TemplateField("口袋信息")]
        public string FormatPocketInfo(TemplateBuildArgs args)
        {
            return PackageModel.FormatPocketTitle(args, Instance.CartName);
        }

        /// <summary>
        /// 商品原价小节
        /// </summary>
        [TemplateField("原价小计", Format = "0.##")]
        [TemplateField("商品原价小计", Format = "0.##")]
        public decimal FormatOriginalTotalAmount()
        {
            decimal result = 0;

            // A null quantity counts as 0, so the whole subtotal is 0.
            decimal quantity = (decimal)(model.ProductQuantity.HasValue ? model.ProductQuantity.Value : 0);

            if (quantity > 0)
            {
                // Uses the same fallback chain as the unit-price field, parsed back from its
                // formatted text.
                result += Convert.ToDecimal(FormatProductPrice()) * quantity;
                if (model.OrderItemAttributes != null && model.OrderItemAttributes.Any())
                {
                    foreach (var item in model.OrderItemAttributes)
                    {
                        // Each attribute adds value × its own quantity (1 when null) × the item
                        // quantity, unless fixedPrice is 1, in which case it is added once. Price
                        // 10, quantity 2, one attribute worth 3: 10·2 + 3·1·2 = 26, or 23 with
                        // fixedPrice 1.
                        result += item.GetAttributeValueForWebOrder() * (item.quantity == null ? 1 : item.quantity.Value) * ((item.fixedPrice == null ? 0 : item.fixedPrice.Value) == 1 ? 1 : quantity);
                    }
                }

            }

            return result;
        }

        /// <summary>
        /// 套餐信息
        /// </summary>
        [TemplateField("套餐信息")]
        public string FormatPackageInfo(TemplateBuildArgs args, TemplateFieldArgs fieldArgs)
        {


            // These cache values carry state from one item to the next in a single build. Items A
            // and B in package 5 followed by C with no package: A writes the header and sets isg =
            // true, packageUId = 5; B matches and gets null; C resets both values.
            bool isg = args.GetCacheValue<bool>("isg", false);
            long packageUId = args.GetCacheValue<long>("packageUId", 0);


            string result = null;
            var item = Instance;
            if (item.PackageUid != 0)
            {
                // A header is written only when no package run is open or the item belongs to a
                // different package than the open one.
                if (!isg || packageUId != item.PackageUid)
                {
                    //套餐主菜
                    if (GlobalProperty.CURRENTCOMBOGROPRODUCT.ContainsKey(item.PackageComboGroupUid))
                    {
                        args.SetCacheValue("packageUId", item.PackageUid);
                        var package = GlobalProperty.CURRENTCOMBOGROPRODUCT[item.PackageComboGroupUid];
                        result = "* " + package.name;
                        // The hidePrice field argument leaves out the package price.
                        if (!fieldArgs.HasValue("hidePrice"))
                        {
                            result += "(套餐价：" + (package.sellPrice.ToString("N2") ?? "未设置") + ")";
                        }
                        // Appends the package count from the item itself.
                        result += " ×" + item.PackageCount;
                        args.SetCacheValue("isg", true);
                    }
                    else if (parent.SocketOrderPackageItems != null && parent.SocketOrderPackageItems.Any(T => T.PackageComboGroupUid == item.PackageComboGroupUid))
                    {
                        // Used when the global combo-group table has no entry; the header comes
                        // from the parent's package row, and a null quantity is shown as 1.
                        var package = parent.SocketOrderPackageItems.FirstOrDefault(T => T.PackageComboGroupUid == item.PackageComboGroupUid);
                        if (package != null)
                        {
                            args.SetCacheValue("packageUId", item.PackageUid);
                            result = "* " + package.ProductName;
                            if (!fieldArgs.HasValue("hidePrice"))
                            {
                                result += "(套餐价：" + package.ProductPrice + ")";
                            }
                            result += " ×" + (package.ProductQuantity == null ? 1 : package.ProductQuantity.Value).ToString("0.##");
                            args.SetCacheValue("isg", true);
                        }
                    }
                }
            }
            else
            {
                // A non-package item ends the open package run, so the next package item writes
                // its header again.
                if (item.PackageUid == 0 && isg)
                {
                    args.SetCacheValue("packageUId", 0);
                    args.SetCacheValue("isg", false);
                }
            }

            // The result is null for items after the first in a run, and is combined with
            // DisplayIndex by the index calculator.
            return WebOrderReceiveIndexCalculator.FormatPackageTitle(DisplayIndex, result);
        }

        /// <summary>
        /// 修改信息
        /// </summary>
        [TemplateField("口味")]
        public string FormatTag(TemplateBuildArgs args)
        {
            // Passes attribute-derived comment text and the attribute list to the shared tag
            // formatter in the base template.
            string comment = model.ConvertProductAttributeTOComment();
            List<string> productAttributes = model.GetProductAttributeList();
            return FormatProductTag(args, productAttributes, comment);
        }

        /// <summary>
        /// 显示序号
        /// </summary>
        public int? DisplayIndex { get; set; }

        /// <summary>
        /// Read by FormatIndex to decide how the item's index is shown.
        /// </summary>
        public bool IsGroupedPackageItem { get; set; }

        /// <summary>
        /// 商品序号文本
        /// </summary>
        [TemplateField("下单序号")]
        public object FormatIndex()
        {
            // Combines the grouped-package flag with Index through the shared index calculator.
            return WebOrderReceiveIndexCalculator.FormatItemIndex(IsGroupedPackageItem, Index);
        }

        /// <summary>
        /// 商品序号
        /// </summary>
        public int? Index { get; set; }
    }

    /// <summary>
    /// 线上点单条目内容筛选器
    /// </summary>
    class WebOrderReceiveItemElementFilter : PackageElementFilter
    {
        /// <summary>
        /// Pocket information is enabled for online-order items.
        /// </summary>
        protected override bool AllowPocketInfo
        {
            get { return true; }
        }

        protected override IEnumerable<ElementBase> OnFilterElements(TemplateBuildArgs args, ItemListElement parent, ref object instance, ref string groupName)
        {
            // The cast throws InvalidCastException if the instance is not this item template type.
            var item = (WebOrderReceiveItemTemp)instance;
            if (item.Instance.PackageUid > 0)
            {
                // In package-only mode the first item of each PackageUid becomes a package model,
                // and later items of the same package are removed by setting instance to null.
                if (IsOnlyPackageInfo)
                {
                    // The dictionary lives in the build-args cache, so duplicates are detected
                    // across all items of one build.
                    var dict = args.GetCreateCacheValue<Dictionary<long, object>>("PackageIds");
                    if (dict.ContainsKey(item.Instance.PackageUid))
                    {
                        instance = null;
                    }
                    else
                    {
                        // Records the package count under its PackageUid, then builds the model
                        // from this item and the parent's package rows.
                        dict[item.Instance.PackageUid] = item.Instance.PackageCount;
                        instance = new SocketOrderPackageModel(item.Instance, item.Parent.SocketOrderPackageItems);
                    }

                }
                // Every package item is routed to the package element list under PackageName,
                // whether or not it was replaced.
                groupName = PackageName;
                return PackageList;
            }
            // Items without a package use the default element list.
            return DefaultList;
        }
    }
}
