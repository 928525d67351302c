/*
 * Wraps one kitchen-ticket item and, when it belongs to one, the package item it sits in, so a
 * print template can ask for each printable field by the names in its TemplateField attributes and
 * get back formatted text. In Chinese-food and health-hotpot modes, quantity, subtotal and
 * original-price fields print only the change between HistoryQuantity and Quantity.
 * PosClientContext picks which rules apply. Methods that take TemplateBuildArgs read options on
 * the current template element, compare with the previous row, or keep state across rows in the
 * args cache. Translated fields first fill the args localization cache from the whole current
 * collection, then look up ids.
 */
using PeltaLin;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using PosTouch.P;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PosTouch._Common.Printer.PrintDataReader.KitchenTicket
{

    public class KictchenTicketPrintItemModelProxy
    {
        /// <summary>
        /// Item of the package this row belongs to, or null for a standalone item; Package,
        /// FormatPocketInfo and FormatPackageInfo all allow for null.
        /// </summary>
        private KictchenTicketPrintItemModel packageModel;
        private KictchenTicketPrintItemModel model;

        public KictchenTicketPrintItemModelProxy(KictchenTicketPrintItemModel packageModel, KictchenTicketPrintItemModel model)
        {
            this.packageModel = packageModel;
            this.model = model;
        }

        public KictchenTicketPrintItemModel PackageModel { get { return packageModel; } }

        public KictchenTicketPrintItemModel Model { get { return model; } }

        [TemplateField("备注")]
        public string Remark
        {
            get { return model.PureRemark; }
        }

        [TemplateField("条码")]
        public string Barcode
        {
            get { return model.Product.barcode; }
        }

        [TemplateField("小计")]
        public string FormatSubtotal
        {
            get
            {
                // When an amended item has fewer units than before, only the removed part is
                // priced: HistoryQuantity 5, Quantity 3, Price 12 gives (5 - 3) * 12 = 24, printed
                // "24"; every other case prints the stored Subtotal with the "0.##" pattern.
                if ((PosClientContext.IsChineseFood
                    || PosClientContext.IndustryVersion == IndustryVersion.HealthHotpot)
                    && model.HistoryQuantity.HasValue
                    && model.HistoryQuantity > model.Quantity
                    && model.HistoryQuantity.HasValue)
                {
                    return ((model.HistoryQuantity.Value - model.Quantity) * model.Price).ToString("0.##");
                }

                return model.Subtotal.ToString("0.##");
            }
        }

        [TemplateField("原价小计")]
        [TemplateField("商品原价小计")]
        public string FormatTotalOriginalMoney
        {
            get
            {
                if (PosClientContext.IsChineseFood || PosClientContext.IndustryVersion == IndustryVersion.HealthHotpot)
                {
                    // The original total is prorated over the removed units: TotalOriginalMoney
                    // 30, HistoryQuantity 3, Quantity 1 gives 30 / 3 * 2 = 20; the check on
                    // HistoryQuantity above zero keeps the division away from zero.
                    if (model.HistoryQuantity.HasValue && model.HistoryQuantity > model.Quantity)
                    {
                        if (model.HistoryQuantity.Value > 0.00M)
                        {
                            var calculateCounts = model.HistoryQuantity.Value - model.Quantity;
                            if (calculateCounts > 0.00M)
                            {
                                return (model.TotalOriginalMoney / model.HistoryQuantity.Value * calculateCounts).ToString("0.##");
                            }
                        }
                    }
                }
                return model.TotalOriginalMoney.ToString("0.##");
            }
        }

        [TemplateField("口味")]
        public string FormatAttributes(TemplateBuildArgs args)
        {
            var fieldElm = args.CurrentElement as FieldElement;
            string tagVal = null;
            List<string> modelList;
            // A ShowPrice argument on the field picks the priced attribute text, built by GetTag
            // when AttributesHasPrice is empty. Otherwise the plain text with trailing slashes
            // trimmed is used; either way ProductItemTemp.FormatProductTag does the final layout.
            if (fieldElm != null && fieldElm.AttributeList != null && fieldElm.AttributeList.FieldArgs != null && fieldElm.AttributeList.FieldArgs.HasValue("ShowPrice"))
            {
                tagVal = !string.IsNullOrEmpty(model.AttributesHasPrice) ? model.AttributesHasPrice : GetTag();
                modelList = model.AttributeHasPriceList;
            }
            else
            {
                tagVal = (!string.IsNullOrEmpty(model.Attributes) ? model.Attributes.TrimEnd('/') : model.Attributes);
                modelList = model.AttributeList;
            }
            return ProductItemTemp.FormatProductTag(args, modelList, tagVal);
        }

        /// <summary>
        /// 获取产品标签
        /// </summary>
        /// <returns></returns>
        private String GetTag()
        {
            // Attributes with a quantity above this value get an "x" and the quantity appended, so
            // a quantity of 1 prints the name alone.
            var productAttributeQty = 1;

            var att = "";
            var productAttributes = this.model.ProductAttributes;
            if (productAttributes != null)
            {
                string attprice = string.Empty;
                foreach (var productAttribute in productAttributes)
                {
                    decimal discountPrice;
                    // An empty or "0" value is treated as free and only the name is printed; e.g.
                    // name A with value "0" and quantity 2 gives "Ax2/".
                    if (string.IsNullOrEmpty(productAttribute.attributeValue) || productAttribute.attributeValue == "0")
                    {
                        att = att + productAttribute.attributeName
                            + ((productAttribute.quantity > productAttributeQty) ? "x" + productAttribute.quantity : "") + "/";
                    }
                    else
                    {
                        // A set discountPrice wins over the parsed attributeValue; both are
                        // formatted with the localized currency pattern.
                        if (productAttribute.discountPrice == null && decimal.TryParse(productAttribute.attributeValue, out discountPrice))
                        {
                            attprice = discountPrice.ToString(("¥0.##").Localize());
                        }
                        else if (productAttribute.discountPrice != null)
                        {
                            attprice = ((decimal)productAttribute.discountPrice).ToString(("¥0.##").Localize());
                        }
                        att = att + productAttribute.attributeName + attprice
                            + ((productAttribute.quantity > productAttributeQty) ? "x" + productAttribute.quantity : "") + "/";
                    }
                }
            }
            // Every entry ends in "/", so the last one is cut off to leave "A/Bx2" instead of
            // "A/Bx2/".
            if (!string.IsNullOrEmpty(att) && att.EndsWith("/"))
            {
                att = att.Substring(0, att.Length - 1);
            }
            return att;
        }
        [TemplateField("套餐名称")]
        public string Package
        {
            get { return packageModel?.Package; }
        }

        [TemplateField("品类")]
        public string FormatCategoryName(TemplateBuildArgs args)
        {
            // A category header is printed only when this row starts a new category: rows with
            // CategoryId 3, 3, 5 print headers on the first and third rows, and CategoryId 0 or
            // less never prints one.
            if (model.CategoryId > 0)
            {
                var previousModel = args.PreviousInstance as KictchenTicketPrintItemModelProxy;
                if (previousModel == null || previousModel.model.CategoryId != model.CategoryId)
                {
                    return ">>" + model.CategoryName;
                }
            }
            return null;
        }

        [TemplateField("口袋信息")]
        /// <summary>
        /// 口袋信息
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public string FormatPocketInfo(TemplateBuildArgs args)
        {
            // The cart name comes from the item first, then from its package item.
            return PosTouch.P.PackageModel.FormatPocketTitle(args, model.CartName ?? packageModel?.CartName);
        }

        [TemplateField("套餐信息")]
        public string FormatPackageInfo(TemplateBuildArgs args)
        {
            if (packageModel != null)
            {
                // The "PackageModel" cache entry holds the package printed last, so the package
                // line appears only on the first of a run of rows that share the same package
                // item. Any standalone row clears it, and a later row of that package prints the
                // line again.
                if (args.GetCacheValue("PackageModel") != packageModel)
                {
                    args.SetCacheValue("PackageModel", packageModel);
                    if (!string.IsNullOrEmpty(packageModel.Package))
                    {
                        return " * " + packageModel.Package;
                    }
                }
            }
            else
            {
                args.SetCacheValue("PackageModel", null);
            }
            return null;
        }

        [TemplateField("数量")]
        //菜品改单计算数量
        public string FormatQuantity()
        {
            var quantity = "";
            // PrintType 2 prints OnePrintQuantity and skips every history-based rule below.
            if (model.PrintType == 2)
            {
                quantity = model.OnePrintQuantity.ToString();
            }
            else
            {
                if (PosClientContext.IsChineseFood || PosClientContext.IndustryVersion == IndustryVersion.HealthHotpot)
                {
                    // An amended package detail whose quantity did not change prints the package
                    // detail's Qty, which may be null and so leave the text null.
                    if (model.PackageDetail != null && model.PrintFlag == (int)KitchenFlag.Amend && model.HistoryQuantity == model.Quantity)
                    {
                        quantity = model.PackageDetail.Qty?.ToString();
                    }
                    else if (model.HistoryQuantity != null && model.HistoryQuantity > model.Quantity)
                    {
                        var calculateQuantity = model.HistoryQuantity.Value - model.Quantity;
                        quantity = calculateQuantity.ToString();
                    }
                    else if (model.HistoryQuantity != null && model.HistoryQuantity < model.Quantity)
                    {
                        var calculateQuantity = model.Quantity - model.HistoryQuantity.Value;
                        quantity = calculateQuantity.ToString();
                    }
                    else
                    {
                        quantity = model.Quantity.ToString();
                    }
                }
                else
                {
                    if (model.HistoryQuantity != null)
                    {
                        // The unit name defaults to the same word FormatUnitName uses when the
                        // product has no base unit.
                        var unitName = string.IsNullOrEmpty(model.Product.baseUnitName) ? "份" : model.Product.baseUnitName;

                        // In other industries, a quantity of zero prints the old quantity. Equal
                        // quantities print both values with the unit, the new one in brackets.
                        if (model.Quantity == 0.00M)
                        {
                            quantity = string.Format("{0}", model.HistoryQuantity);
                        }
                        else if (model.HistoryQuantity > model.Quantity)
                        {
                            var calculateQuantity = model.HistoryQuantity.Value - model.Quantity;
                            quantity = calculateQuantity.ToString();
                        }
                        else if (model.HistoryQuantity < model.Quantity)
                        {
                            var calculateQuantity = model.Quantity - model.HistoryQuantity.Value;
                            quantity = calculateQuantity.ToString();
                        }
                        else
                        {
                            quantity = string.Format("{0}{2}【改{1}{2}】", model.HistoryQuantity, model.Quantity, unitName);
                        }
                    }
                    else
                    {
                        // Items with no history print their plain quantity through
                        // AppConvert.TrimZero.
                        quantity = AppConvert.TrimZero(model.Quantity);
                    }
                }
            }

            //数量输出增加辅助出品单位
            if (model.AuxiliaryUnitQuantity != null)
                quantity = quantity + string.Format("({0}{1})", model.AuxiliaryUnitQuantity.auxiliaryQuantity, model.AuxiliaryUnitQuantity.auxiliaryProductUnit);

            // For these three industries TrimZero runs on the whole string, with any auxiliary
            // unit text already appended.
            switch (PosClientContext.IndustryVersion)
            {
                case IndustryVersion.Rapids:
                case IndustryVersion.QuickLunch:
                case IndustryVersion.HealthHotpot:
                    quantity = AppConvert.TrimZero(quantity);
                    break;
            }

            return quantity;
        }

        [TemplateField("单位")]
        public string FormatUnitName()
        {
            var item = model;
            // Product is read without a null check here, unlike FormatSellPrice and
            // FormatProductSpecs.
            if (!string.IsNullOrEmpty(item.Product.baseUnitName))
            {
                return item.Product.baseUnitName;
            }
            return "份";
        }

        [TemplateField("单价")]
        public string FormatSellPrice()
        {
            string retValue;
            var item = model;
            // A product with a positive uId prints its catalog sell price; otherwise the item's
            // own Price is printed.
            if (item.Product != null && item.Product.uId > 0)
                retValue = AppConvert.ToString(item.Product.sellPrice);
            else
                retValue = AppConvert.ToString(item.Price);
            return retValue;
        }

        [TemplateField("折扣价")]
        [TemplateField("折后价")]
        public string FormatPrice()
        {
            return AppConvert.TrimZero(model.Price);
        }

        /// <summary>
        /// Builds the display name shared by FormatProductName. Prefixes are added from the inside
        /// out, so the print-flag text ends up first, then the return marker, then the takeaway
        /// marker, then the name.
        /// </summary>
        public string GetProductName()
        {
            var productName = string.Empty;
            var item = model;

            // Without a product name the item's ProductName is used, with any HotpotType put in
            // front as "type-name"; the takeaway prefix is only added when a product name exists.
            if (string.IsNullOrEmpty(item.Product?.name))
            {
                productName = string.IsNullOrEmpty(item.HotpotType) ? item.ProductName : string.Format("{0}-{1}", item.HotpotType, item.ProductName);
            }
            else
            {
                var productNameTmp = string.IsNullOrEmpty(item.HotpotType) ? item.Product.name : string.Format("{0}-{1}", item.HotpotType, item.Product.name);
                // attribute6, the same value FormatProductSpecs prints, is appended after a dash
                // when present.
                if (!string.IsNullOrEmpty(item.Product.attribute6))
                {
                    productName = productNameTmp + "-" + item.Product.attribute6;
                }
                else
                {
                    productName = productNameTmp;
                }

                if (item.TakeAwayNum > 0)
                {
                    productName = "（打包）" + productName;
                }
            }

            // The return marker is added only in Chinese-food and health-hotpot modes, when
            // IsReturnProductName says so.
            if (PosClientContext.IsChineseFood || PosClientContext.IndustryVersion == IndustryVersion.HealthHotpot)
            {
                if (item.IsReturnProductName())
                {
                    productName = "【退】" + productName;
                }
            }
            if (PosClientContext.IndustryVersion == IndustryVersion.Rapids
                || PosClientContext.IsChineseFood
                || PosClientContext.IndustryVersion == IndustryVersion.HealthHotpot)
            {
                // Only these four print flags put their enum description in front of the name, and
                // only in the three industries listed above.
                if ((item.PrintFlag == (int)KitchenFlag.Additional || item.PrintFlag == (int)KitchenFlag.Amend || item.PrintFlag == (int)KitchenFlag.Return
                    || item.PrintFlag == (int)KitchenFlag.Replace))
                {
                    productName = ((KitchenFlag)item.PrintFlag).GetDescription() + productName;
                }
            }

            return productName;
        }

        [TemplateField("商品名称")]
        [TemplateField("品项")]
        [TemplateField("品名")]
        public string FormatProductName(TemplateBuildArgs args)
        {
            var giftTag = string.Empty;
            var field = args.CurrentElement as FieldElement;
            // The gift marker needs both a ShowGiftTag argument on the field and a discount of
            // type ITEM_MANUAL_GIFT; a null DiscountDetails counts as no gift.
            if (field != null && field.HasArgsValue("ShowGiftTag"))
            {
                if (model.DiscountDetails?.Any(o => o.discountType == "ITEM_MANUAL_GIFT") ?? false)
                    giftTag = "【赠】";
            }

            var productName = GetProductName();

            return giftTag + productName;
        }

        [TemplateField("规格")]
        [TemplateField("商品规格")]
        public string FormatProductSpecs()
        {
            var specs = string.Empty;
            if (model.Product != null)
            {
                specs = model.Product.attribute6;
            }
            return specs;
        }

        [TemplateField("顺序号")]
        [TemplateField("下单序号")]
        public string FormatIndex()
        {
            var index = string.Empty;
            // An Index of zero or less prints empty text.
            if (model.Index > 0)
            {
                index = model.Index.ToString();
            }

            return index;
        }

        [TemplateField("制作暗码")]
        public string FormatChiper(TemplateBuildArgs args)
        {
            // Several ciphers are joined with a full-width comma, and no match prints empty text.
            var ciphers = GetCiphers(model);
            return string.Join("，", ciphers);
        }

        /// <summary>
        /// Looks up ciphers for the product uId (0 when there is no product) and its attribute
        /// uids. Non-empty ciphers of type ProductItemAndAttrubute are used when any exist.
        /// Otherwise, if any ProductItem cipher exists, every non-empty cipher of any other type is
        /// added. Failing both, the list is empty.
        /// </summary>
        private List<string> GetCiphers(KictchenTicketPrintItemModel item)
        {
            List<string> ciphers = new List<string>();
            // The repository comes from ObjectsContainer on each call instead of being held in a
            // field.
            var repo = ObjectsContainer.GetObject<IProductAttributeRepository>();
            var ciphersData = repo.GetProductProduceCipher(item.Product?.uId ?? 0, item.ProductAttributes?.Select(o => o.uid));
            if (ciphersData != null && ciphersData.Any())
            {
                var ciphersData2 = ciphersData.Where(o => o.Type == (int)PeltaLin.Domain.Objects.ProductProduceCipherType.ProductItemAndAttrubute
                && !string.IsNullOrEmpty(o.Cipher));
                if (ciphersData2 != null && ciphersData2.Any())
                {
                    ciphers.AddRange(ciphersData2.Select(o => o.Cipher));
                }
                else
                {
                    var ciphersData3 = ciphersData.Where(o => o.Type == (int)PeltaLin.Domain.Objects.ProductProduceCipherType.ProductItem
                    && !string.IsNullOrEmpty(o.Cipher));
                    if (ciphersData3 != null && ciphersData3.Any())
                    {
                        ciphers.AddRange(ciphersData.Where(o => o.Type != (int)PeltaLin.Domain.Objects.ProductProduceCipherType.ProductItemAndAttrubute
                        && !string.IsNullOrEmpty(o.Cipher)).Select(o => o.Cipher));
                    }
                }
            }

            return ciphers;
        }

        private void CheckUserLocalizationCache(TemplateBuildArgs args, UserLocalizationType userLocalizationType)
        {
            // The ids come from every row of the collection being printed, not only this row. A
            // collection of another type, or an empty one, does nothing.
            var colleciton = args.CurrentCollection as IEnumerable<KictchenTicketPrintItemModelProxy>;
            if (colleciton == null || colleciton.Count() == 0) return;

            //商品列表
            if (userLocalizationType == UserLocalizationType.ProductName
                || userLocalizationType == UserLocalizationType.ProductSpecification)
            {
                //构造列表
                args.CheckUserLocalizationCache(colleciton.Select(T => T.model?.Product?.uId ?? 0));
            }
            //商品口味
            else if (userLocalizationType == UserLocalizationType.ProductAttribute)
            {
                var localizationIdList = new List<long>();
                //构造列表
                foreach (var item in colleciton)
                {
                    if (item.model == null || item.model.ProductAttributes == null || item.model.ProductAttributes.Count() == 0) continue;

                    foreach (var attr in item.model.ProductAttributes)
                    {
                        if (!localizationIdList.Contains(attr.uid))
                        {
                            localizationIdList.Add(attr.uid);
                        }
                    }
                }

                if (localizationIdList.Count > 0)
                {
                    args.CheckUserLocalizationCache(localizationIdList);
                }
            }
        }

        [TemplateField("商品名称-TR")]
        [TemplateField("品名-TR")]
        [TemplateField("品项-TR")]
        [TemplateField("品名-TR")]
        public string FormatProductNameForUserLocalization(TemplateBuildArgs args)
        {
            // A missing product returns empty text before the localization cache is touched.
            if (model.Product == null) return string.Empty;

            CheckUserLocalizationCache(args, UserLocalizationType.ProductName);
            return args.GetUserLocalization(model.Product.uId, UserLocalizationType.ProductName);
        }

        [TemplateField("规格-TR")]
        [TemplateField("商品规格-TR")]
        public string FormatProductSpecForUserLocalization(TemplateBuildArgs args)
        {
            if (model.Product == null) return string.Empty;

            CheckUserLocalizationCache(args, UserLocalizationType.ProductSpecification);
            return args.GetUserLocalization(model.Product.uId, UserLocalizationType.ProductSpecification);
        }

        [TemplateField("口味-TR")]
        public string FormatTagForUserLocalization(TemplateBuildArgs args)
        {
            // Each attribute is translated on its own and the results are joined with "/", the
            // same separator the untranslated attribute text uses.
            if (model.ProductAttributes == null || model.ProductAttributes.Count() == 0) return string.Empty;

            CheckUserLocalizationCache(args, UserLocalizationType.ProductAttribute);

            return string.Join("/", model.ProductAttributes.Select(T => args.GetUserLocalization(T.uid, UserLocalizationType.ProductAttribute)));
        }
    }
}
