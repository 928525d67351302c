/*
 * Builds the product-detail block of a printed receipt, and tags web-order items with pocket
 * information. SetProductContent takes the per-item row template out of the receipt template and
 * may sort the items by category. It then reorders them so the members of one package sit
 * together. For each item it appends a copy of the row and fills its placeholders, adding package
 * headers, separators and category subtotals along the way. It also adds each item's member-price
 * subtotal to the shared TotalCustomerPrice field and appends refundContent at the end.
 * SetPocketInfo is independent: when webOrderNo is set, it gives items that share a CartId a
 * common Pocket.
 */
using Newtonsoft.Json.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using PosTouch.DAL;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace PosTouch.P
{
    partial class TicketTemp : BaseTemp
    {
        #region 当前小票销售记录
        /// <summary>
        /// Returns the item section text, and packagedItems receives the items in the order they
        /// were printed. Every placeholder is replaced on the whole accumulated productContent, not
        /// only on the row just appended. So every token of a row must be consumed in the same
        /// iteration; a token left in an earlier row would be filled with a later item's value.
        /// Returns an empty string when productItems is null or the template gives no row text, and
        /// packagedItems is then empty.
        /// </summary>
        private string SetProductContent(ref string context, List<TicketItemTemp> productItems, Dictionary<string, string> kf, out bool isExistItem, out List<TicketItemTemp> packagedItems)
        {
            string productContent = "";
            isExistItem = true;
            bool isSetAmountFormat = true;
            // Used only to read km707ZeroPrintValue, which controls the unit-price column of
            // barcode-weighed items.
            var userConfigRepository = PeltaLin.Infrastructure.ObjectsContainer.GetObject<IUserConfigRepository>(false);
            packagedItems = new List<TicketItemTemp>();
            if (productItems != null)
            {
                //summary for "#{商品名称}\r\n#{规格}..."
                string ticketitem = getValue(context);
                if (!string.IsNullOrEmpty(ticketitem))
                {
                    // raw ends up holding the per-item row template. Nothing else writes it after
                    // checkIsUseExpanstion fills it, so every item starts from the same unfilled
                    // text.
                    StringBuilder raw = new StringBuilder();
                    // length is the column width given to getAutoNewLine when the product name is
                    // wrapped. It starts at TicketPrintSize and is adjusted below by the
                    // name-column text and the serial-number column.
                    int length = TicketPrintSize;
                    string pNameExpansion = "";
                    string pName = "";
                    //商品名 数值修改
                    string value = "#{";
                    string e = ticketitem.Replace(" ", "");
                    if (e.Contains("[%#{商品名称}"))
                    {
                        value = "[%";
                    }
                    else if (e.Contains("[[#{商品名称}"))
                    {
                        value = "[[";
                    }
                    // usablePName is what caughtMiddle yields for the product-name token and the
                    // chosen marker. A non-empty result without a line break is taken as the name
                    // column, and its StringHelper.GetStrLen width plus 10 becomes length.
                    string usablePName = caughtMiddle(ticketitem, "#{商品名称}", value);
                    //Judge whether contain format symbol
                    if (!string.IsNullOrEmpty(usablePName))
                    {
                        if (usablePName.IndexOf("\n") == -1)
                        {
                            length = StringHelper.GetStrLen(usablePName) + 10;
                            // The token followed by all but the last character of usablePName is
                            // collapsed back to the bare token. That template text therefore only
                            // sets the width and is not printed in every row.
                            ticketitem = ticketitem.Replace("#{商品名称}" + usablePName.Remove(usablePName.Length - 1), "#{商品名称}");
                        }
                    }
                    else
                        length -= 20;

                    checkIsUseExpanstion(raw, ticketitem);
                    // Categories resolved from barcodes are cached here, so the subtotal step can
                    // take them from the cache instead of looking them up again.
                    Dictionary<long, Category> categoryDic = new Dictionary<long, Category>();
                    //品类开启判断是否需要排序销售品项
                    bool isCategory = context.IndexOf("#{品类}") > 0 || context.IndexOf("#{categoryamount}") > 0;
                    // Sorting happens only when the template has a category placeholder. The
                    // subtotal step prints a heading whenever the category changes, so ungrouped
                    // items of one category must be adjacent.
                    if (isCategory && productItems.Count > 0)
                    {
                        // Only the first item is checked. If it has no category but has a barcode,
                        // every item's CategoryUId is overwritten with the category found for its
                        // barcode.
                        TicketItemTemp first = productItems[0];
                        //品类统计这里 需要判断条码称重的是否需要赋值品类UId
                        if (first.CategoryUId == 0 && !string.IsNullOrEmpty(first.Barcode))
                        {
                            Category cteg = null;
                            foreach (TicketItemTemp item in productItems)
                            {
                                cteg = CategoryManager.GetCategoryByBarcode(item.Barcode);
                                item.CategoryUId = cteg.uid;
                                if (!categoryDic.ContainsKey(cteg.uid))
                                {
                                    categoryDic.Add(cteg.uid, cteg);
                                }
                            }
                        }
                        //套餐或商品组合的商品不排序 
                        List<TicketItemTemp> orderedProductItems = productItems.Where(T => T.GroupUId != 0).ToList();
                        // Items with a GroupUId keep their original order and come first. The rest
                        // follow, sorted by CategoryUId; OrderBy is stable, so items of equal
                        // category keep their relative order. Example: [A(cat 5), B(group 7),
                        // C(cat 2)] becomes [B, C, A].
                        orderedProductItems.AddRange(productItems.Where(T => T.GroupUId == 0).OrderBy(T => T.CategoryUId).ToList());
                        productItems = orderedProductItems;
                    }

                    // hasPackage and packageKey track the package whose header was printed last.
                    // categoryUId tracks the category whose heading was printed last.
                    bool hasPackage = false;
                    string packageKey = string.Empty;
                    long categoryUId = 0L;
                    List<string> usedPackageUids = new List<string>();

                    // Moves all members of a package to the position of that package's first
                    // member and leaves other items in place. Example: A(no package), B(package
                    // P), C(no package), D(package P) gives A, B, D, C. usedPackageUids makes
                    // later members of P skip, so no item is added twice.
                    foreach (TicketItemTemp ticketItem in productItems)
                    {
                        if (string.IsNullOrEmpty(ticketItem.PackageUid))
                        {
                            packagedItems.Add(ticketItem);
                        }
                        else
                        {
                            if (!usedPackageUids.Contains(ticketItem.PackageUid))
                            {
                                usedPackageUids.Add(ticketItem.PackageUid);
                                foreach (TicketItemTemp packageItem in productItems)
                                {
                                    if (packageItem.PackageUid == ticketItem.PackageUid)
                                    {
                                        packagedItems.Add(packageItem);
                                    }
                                }
                            }
                        }
                    }

                    int num = 1;
                    //序号
                    if (raw.ToString().Contains("#{序号}"))
                    {
                        // The serial number is padded to four columns further down, so the name
                        // column gives up 4.
                        length -= 4;
                    }

                    foreach (TicketItemTemp item in packagedItems)
                    {
                        //套餐小票处理
                        if (!string.IsNullOrEmpty(item.PackageUid) && !(hasPackage && packageKey == item.PackageUid))
                        {
                            // The header comes from the combo-group product cached under the
                            // item's GroupUId, or failing that from a socket-order package item
                            // whose PackageComboGroupUid matches. When neither matches, no header
                            // is printed and hasPackage keeps its value.
                            if (GlobalProperty.CURRENTCOMBOGROPRODUCT.ContainsKey(item.GroupUId))
                            {
                                // A dashed separator closes the previous package before the next
                                // package's header starts.
                                if (hasPackage && packageKey != item.PackageUid)
                                    productContent += "- - - - - - - - - - - - - - - -\n";
                                packageKey = item.PackageUid;
                                Product package = GlobalProperty.CURRENTCOMBOGROPRODUCT[item.GroupUId];
                                // The item's own package price takes precedence over the catalogue
                                // sell price. In the restaurant reception version the package's
                                // attribute total is added, so SellPrice 30 with attributes 5
                                // prints 套餐价：35. Package quantity defaults to 1 and prints with up
                                // to two decimals.
                                decimal packageprice = item.Package?.SellPrice ?? package.sellPrice;
                                if (item.Package != null && item.Package.TicketItemPackageExtend != null &&
                                    PosClientContext.IndustryVersion == IndustryVersion.RestaurantReception)
                                {
                                    packageprice += item.Package.TicketItemPackageExtend.ProductAttributesTotalAmount;
                                }
                                productContent = productContent + "* " + package.name + "(套餐价：" + packageprice + ") ×" + (item.Package?.Qty ?? decimal.One).ToString("0.##") + "\n";
                                hasPackage = true;
                            }
                            else if (SocketOrderPackageItems != null && SocketOrderPackageItems.Any(T => T.PackageComboGroupUid == item.GroupUId))
                            {
                                SocketOrderItem socketItem = SocketOrderPackageItems.FirstOrDefault(T => T.PackageComboGroupUid == item.GroupUId);
                                if (socketItem != null)
                                {
                                    if (hasPackage && packageKey != item.PackageUid)
                                        productContent += "- - - - - - - - - - - - - - - -\n";
                                    packageKey = item.PackageUid;
                                    // A missing socket-order quantity prints as 1.
                                    productContent = productContent + "* " + socketItem.ProductName + "(套餐价：" + socketItem.ProductPrice + ") ×" + (socketItem.ProductQuantity ?? (double)1).ToString("0.##") + "\n";
                                    hasPackage = true;
                                }
                            }
                        }
                        else if (hasPackage && item.GroupUId <= 0)
                        {
                            packageKey = string.Empty;
                            hasPackage = false;
                            productContent += "- - - - - - - - - - - - - - - -\n";
                        }
                        pName = item.ProductName;
                        if (isSetAmountFormat)
                        {
                            // pName becomes getAutoNewLine's result for the current width. Its out
                            // value fills the #{pNameExpansion} token of the row.
                            pName = getAutoNewLine(pName, length, out pNameExpansion);
                            if (value == "[%")
                            {
                                // The wrapped text gets the same marker pair as the name token, so
                                // it prints in the same format as the name.
                                pNameExpansion = string.Format("[%{0}%]", pNameExpansion);
                            }
                            else if (value == "[[")
                            {
                                pNameExpansion = string.Format("[[{0}]]", pNameExpansion);
                            }
                        }
                        //修改数据替换一行
                        productContent += raw.ToString().Replace("#{商品名称}", formatValue(kf, "商品名称", pName)).Replace("#{pNameExpansion}", formatValue(kf, "商品名称", pNameExpansion));
                        // A serial token followed by a newline loses the newline, which puts the
                        // number on the line that follows it. The number is left-aligned in four
                        // characters, so 3 becomes "3   ".
                        productContent = productContent.Replace("#{序号}\n", (num).ToString().PadRight(4));

                        productContent = productContent.Replace("#{序号}", num.ToString().PadRight(4));
                        num++;

                        // Package members (positive GroupUId) never show a category heading or
                        // count. Those tokens are removed together with their line breaks.
                        if (item.GroupUId > 0)
                        {
                            productContent = productContent.Replace("#{品类}\n", "");
                            productContent = productContent.Replace("#{品类}", "");
                            productContent = productContent.Replace("#{品类数量}\n", "");
                            productContent = productContent.Replace("#{品类数量}", "");
                            productContent = productContent.Replace("#{categoryamount}\n", "");
                            productContent = productContent.Replace("#{categoryamount}", "");
                            productContent = productContent.Replace("#{categorynumber}\n", "");
                            productContent = productContent.Replace("#{categorynumber}", "");
                        }
                        else if (isCategory)
                        {
                            // The heading is written only on the first item of each category.
                            // Later items of that category, and items with no category, fall into
                            // the else branch and have the tokens removed.
                            if (item.CategoryUId > 0 && categoryUId != item.CategoryUId)
                            {
                                categoryUId = item.CategoryUId;
                                // Categories found through barcodes come from the cache; others
                                // are looked up by uid.
                                Category cteg = categoryDic.ContainsKey(categoryUId) ? categoryDic[categoryUId] : CategoryManager.GetCategoryByUId(categoryUId);
                                if (cteg != null)
                                {
                                    // Package and standard-package members are left out of the
                                    // sums. Example: two items in the category with amounts 12 and
                                    // 8 and quantities 1 and 2 give 小计:20 and 数量:3.
                                    IEnumerable<TicketItemTemp> categoryTicketItems = productItems.Where(T => T.CategoryUId == categoryUId && T.Package == null && T.StandardPackage == null);
                                    //非套餐和标准套餐子品项才计算
                                    decimal categoryTicketItemsAmount = categoryTicketItems.Sum(T => Convert.ToDecimal(T.GetAmount()));
                                    decimal categoryTicketItemsQty = categoryTicketItems.Sum(T => Convert.ToDecimal(T.Qty));
                                    productContent = productContent.Replace("#{品类}", ">>" + cteg.name + "  小计:" + categoryTicketItemsAmount);
                                    productContent = productContent.Replace("#{品类数量}", "  数量:" + categoryTicketItemsQty);

                                    productContent = productContent.Replace("#{categoryamount}", ">>" + cteg.name + "  Amt:" + categoryTicketItemsAmount);
                                    productContent = productContent.Replace("#{categorynumber}", "  Qty:" + categoryTicketItemsQty ?? "");
                                }
                            }
                            else
                            {
                                productContent = productContent.Replace("#{品类}\n", "");
                                productContent = productContent.Replace("#{品类}", "");
                                productContent = productContent.Replace("#{品类数量}\n", "");
                                productContent = productContent.Replace("#{品类数量}", "");
                                productContent = productContent.Replace("#{categoryamount}\n", "");
                                productContent = productContent.Replace("#{categoryamount}", "");
                                productContent = productContent.Replace("#{categorynumber}\n", "");
                                productContent = productContent.Replace("#{categorynumber}", "");
                            }
                        }
                        else
                        {
                            // Without category subtotals only the count tokens are cleared here;
                            // #{品类} and #{categoryamount} are left as they are in this branch.
                            productContent = productContent.Replace("#{品类数量}\n", "");
                            productContent = productContent.Replace("#{品类数量}", "");
                            productContent = productContent.Replace("#{categorynumber}\n", "");
                            productContent = productContent.Replace("#{categorynumber}", "");
                        }
                        //备注
                        if (string.IsNullOrEmpty(item.Remark))
                        {
                            // An empty field is removed with its line break so it leaves no blank
                            // line. The \r\n form is tried first, then \n, then the bare token;
                            // the other optional fields below follow the same pattern.
                            productContent = productContent.Replace("#{备注}\r\n", "");
                            productContent = productContent.Replace("#{备注}\n", "");
                            productContent = productContent.Replace("#{备注}", "");
                        }
                        else
                        {
                            productContent = productContent.Replace("#{备注}", formatValue(kf, "备注", item.Remark));
                        }

                        //商品称重码
                        if (item.IsBarcodeWeightProduct && item.TagWeighLogSns?.Any() == true)
                        {
                            // Weigh-log serials are joined with commas into one field.
                            productContent = productContent.Replace("#{称重码}", formatValue(kf, "称重码", string.Join(",", item.TagWeighLogSns.ToArray())));
                        }
                        else
                        {
                            productContent = productContent.Replace("#{称重码}\r\n", "");
                            productContent = productContent.Replace("#{称重码}\n", "");
                            productContent = productContent.Replace("#{称重码}", "");
                        }
                        //商品批次
                        if (item.BatchCosts?.Any() == true)
                        {
                            // Each batch prints as batchNo*cost, with cost cast to int, so batch
                            // B1 with cost 3.7 prints B1*3. Several batches are joined with
                            // commas.
                            productContent = productContent.Replace("#{批次号}", formatValue(kf, "批次号", string.Join(",", item.BatchCosts.Select(o => o.batchNo + "*" + (int)o.cost).ToArray())));
                        }
                        else
                        {
                            productContent = productContent.Replace("#{批次号}\n", "");
                            productContent = productContent.Replace("#{批次号}", "");
                        }
                        if (item.productionDate == null)
                        {
                            productContent = productContent.Replace("#{生产日期}\n", "");
                            productContent = productContent.Replace("#{生产日期}", "");
                        }
                        else
                        {
                            // Production date prints as yyyy-MM-dd; shelf life prints via its own
                            // ToString.
                            productContent = productContent.Replace("#{生产日期}", item.productionDate?.ToString("yyyy-MM-dd") ?? "");
                        }
                        if (item.shelfLife == null)
                        {
                            productContent = productContent.Replace("#{保质期}\n", "");
                            productContent = productContent.Replace("#{保质期}", "");
                        }
                        else
                        {
                            productContent = productContent.Replace("#{保质期}", item.shelfLife.ToString() ?? "");
                        }

                        //品项规格
                        if (string.IsNullOrEmpty(item.Specs))
                        {
                            productContent = productContent.Replace("#{规格}\n", "");
                            productContent = productContent.Replace("#{规格}", "");

                            productContent = productContent.Replace("#{商品规格}\n", "");
                            productContent = productContent.Replace("#{商品规格}", "");
                        }
                        else
                        {
                            productContent = productContent.Replace("#{规格}", formatValue(kf, "规格", item.Specs));

                            productContent = productContent.Replace("#{商品规格}", formatValue(kf, "商品规格", item.Specs));
                        }
                        //口味原价
                        if (string.IsNullOrEmpty(item.ProductAttributeOriginalPrices))
                        {
                            productContent = productContent.Replace("#{口味原价}\n", "");
                            productContent = productContent.Replace("#{口味原价}", "");
                        }
                        else
                        {
                            productContent = productContent.Replace("#{口味原价}", formatValue(kf, "口味原价", item.ProductAttributeOriginalPrices));
                        }
                        //单品备注
                        if (string.IsNullOrEmpty(item.ItemRemark))
                        {
                            productContent = productContent.Replace("#{单品备注}\n", "");
                            productContent = productContent.Replace("#{单品备注}", "");
                        }
                        else
                        {
                            productContent = productContent.Replace("#{单品备注}", formatValue(kf, "单品备注", item.ItemRemark));
                        }

                        //服饰颜色尺码替换
                        if (item.AttributeXs != null)
                        {
                            // AttributeXs key 1 supplies the colour and key 2 the size. A missing
                            // key leaves null, which concatenates and prints as empty text.
                            // #{颜色尺码} gets both values joined with no separator.
                            string color = "", size = "";
                            item.AttributeXs.TryGetValue(1, out color);
                            item.AttributeXs.TryGetValue(2, out size);
                            string ss = color + size;
                            productContent = productContent.Replace("#{颜色尺码}", formatValue(kf, "颜色尺码", ss));
                            productContent = productContent.Replace("#{颜色}", formatValue(kf, "颜色", color));
                            productContent = productContent.Replace("#{尺码}", formatValue(kf, "尺码", size));
                        }
                        else
                        {
                            productContent = productContent.Replace("#{颜色尺码}\n", "");
                            productContent = productContent.Replace("#{颜色尺码}", "");
                            productContent = productContent.Replace("#{颜色}\n", "");
                            productContent = productContent.Replace("#{颜色}", "");
                            productContent = productContent.Replace("#{尺码}\n", "");
                            productContent = productContent.Replace("#{尺码}", "");
                        }
                        //商品序列号
                        if (!string.IsNullOrEmpty(item.productSn))
                        {
                            productContent = productContent.Replace("#{商品序列号}", item.productSn ?? "");
                        }
                        // These removals clear the token when productSn is empty; when it is set,
                        // the token has already been replaced above.
                        productContent = productContent.Replace("#{商品序列号}\n", "");
                        productContent = productContent.Replace("#{商品序列号}\r\n", "");
                        productContent = productContent.Replace("#{商品序列号}", "");
                        //导购员

                        productContent = getAutoFilling(productContent, kf, "#{导购员}", item.Guider ?? "无", 6);
                        productContent = getAutoFilling(productContent, kf, "#{导购员姓名}", item.Guider ?? "无", 6);

                        productContent = productContent.Replace("#{导购员编号}\n", "");
                        productContent = productContent.Replace("#{导购员编号}", "");
                        //商品条码
                        productContent = productContent.Replace("#{条码}", formatValue(kf, "条码", item.Barcode));
                        //商品品牌
                        if (productContent.Contains("#{品牌}"))
                        {
                            // The brand is looked up only while the token is still present, so
                            // templates without it need no lookup for each item.
                            string brandName = ProductCommonAttributeService.GetBrandByProductUId(item.ProductUId);
                            if (string.IsNullOrEmpty(brandName))
                            {
                                productContent = productContent.Replace("#{品牌}\n", "");
                                productContent = productContent.Replace("#{品牌}", "");
                            }
                            else
                            {
                                productContent = productContent.Replace("#{品牌}", formatValue(kf, "品牌", brandName));
                            }
                        }
                        //计时收费
                        V_TimingProduct timingProduct = ProductSettingManager.GetTimingProduct(item.ProductUId, null);
                        // Timing products print their quantity as formatted time and show -- in
                        // the tax columns. Other products print the numeric quantity with up to
                        // three decimals, or nothing when Quantity is null.
                        if (timingProduct == null)
                        {
                            // Package members show unit price and discounted price. They leave the
                            // wholesale, tax and member-price columns empty and add nothing to
                            // TotalCustomerPrice.
                            if (item.GroupUId > 0)
                            {
                                // For barcode-weighed items the unit price is blank when
                                // km707ZeroPrintValue equals "1". Otherwise the price prints with
                                // up to two decimals.
                                productContent = getAutoFilling(productContent, kf, "#{单价}", item.IsBarcodeWeightProduct && userConfigRepository.EqualsValue(UserConfigKeys.km707ZeroPrintValue, "1") ? "" : item.Price.ToString("0.##"), 4);
                                productContent = getAutoFilling(productContent, kf, "#{折后价}", AppConvert.ToDecimal(item.FormatPromotionPrice()).ToString(), 4);
                                productContent = getAutoFilling(productContent, kf, "#{批发模式下商品原价}", "", 4);
                                productContent = getAutoFilling(productContent, kf, "#{税后单价}", "", 4);
                                productContent = getAutoFilling(productContent, kf, "#{税费}", "", 4);
                                productContent = getAutoFilling(productContent, kf, "#{会员价}", "", 4);
                                productContent = getAutoFilling(productContent, kf, "#{会员价小计}", "", 4);
                                productContent = getAutoFilling(productContent, kf, "#{含税单价}", "", 4);
                                productContent = getAutoFilling(productContent, kf, "#{不含税单价}", "", 4);
                                productContent = getAutoFilling(productContent, kf, "#{商品税费}", "", 4);
                            }
                            else
                            {
                                productContent = getAutoFilling(productContent, kf, "#{单价}", item.IsBarcodeWeightProduct && userConfigRepository.EqualsValue(UserConfigKeys.km707ZeroPrintValue, "1") ? "" : item.Price.ToString("0.##"), 4);
                                productContent = getAutoFilling(productContent, kf, "#{折后价}", AppConvert.ToDecimal(item.FormatPromotionPrice()).ToString(), 4);
                                productContent = getAutoFilling(productContent, kf, "#{批发模式下商品原价}", (item.OriginalPriceInWholeSale ?? decimal.Zero).ToString(), 4);
                                productContent = getAutoFilling(productContent, kf, "#{税后单价}", (item.SellPriceWithoutTax ?? decimal.Zero).ToString("f2"), 4);
                                productContent = getAutoFilling(productContent, kf, "#{税费}", (item.TaxFee ?? decimal.Zero).ToString("f2"), 4);
                                productContent = getAutoFilling(productContent, kf, "#{含税单价}", (item.TotalOriginalPriceWithTax ?? decimal.Zero).ToString("f2"), 4);
                                productContent = getAutoFilling(productContent, kf, "#{不含税单价}", (item.TotalOriginalPriceWithoutTax ?? decimal.Zero).ToString("f2"), 4);
                                productContent = getAutoFilling(productContent, kf, "#{商品税费}", (item.TotalTaxPrice ?? decimal.Zero).ToString("f2"), 4);
                                // TotalCustomerPrice accumulates over items and is not reset in
                                // this method. The member price is used only when it is positive
                                // and a customer with UId above 0 is set; otherwise the regular
                                // price is used. Example: CustomerPrice 9, Price 10, Qty 2 adds 18
                                // with a customer and 20 without.
                                if (item.CustomerPrice > decimal.Zero)
                                {
                                    productContent = getAutoFilling(productContent, kf, "#{会员价}", item.CustomerPrice.ToString(), 4);
                                    if (Customer != null && Customer.UId > 0)
                                    {
                                        productContent = getAutoFilling(productContent, kf, "#{会员价小计}", AppConvert.ToString(item.CustomerPrice * Convert.ToDecimal(item.Qty)), 4);
                                        this.TotalCustomerPrice += item.CustomerPrice * Convert.ToDecimal(item.Qty);
                                    }
                                    else
                                    {
                                        productContent = getAutoFilling(productContent, kf, "#{会员价小计}", AppConvert.ToString(item.Price * Convert.ToDecimal(item.Qty)), 4);
                                        this.TotalCustomerPrice += item.Price * Convert.ToDecimal(item.Qty);
                                    }
                                }
                                else
                                {
                                    productContent = getAutoFilling(productContent, kf, "#{会员价}", "", 4);
                                    productContent = getAutoFilling(productContent, kf, "#{会员价小计}", AppConvert.ToString(item.Price * Convert.ToDecimal(item.Qty)), 4);
                                    this.TotalCustomerPrice += item.Price * Convert.ToDecimal(item.Qty);
                                }
                            }
                            productContent = getAutoFilling(productContent, kf, "#{数量}", item.Quantity?.ToString("0.###") ?? "", 4);
                        }
                        else
                        {
                            productContent = getAutoFilling(productContent, kf, "#{单价}", item.Price.ToString("0.##"), 4);
                            productContent = getAutoFilling(productContent, kf, "#{折后价}", AppConvert.ToDecimal(item.FormatPromotionPrice()).ToString(), 4);
                            productContent = getAutoFilling(productContent, kf, "#{税后单价}", "--", 4);
                            productContent = getAutoFilling(productContent, kf, "#{税费}", "--", 4);
                            productContent = getAutoFilling(productContent, kf, "#{含税单价}", "--", 4);
                            productContent = getAutoFilling(productContent, kf, "#{不含税单价}", "--", 4);
                            productContent = getAutoFilling(productContent, kf, "#{商品税费}", "--", 4);
                            if (item.CustomerPrice > decimal.Zero)
                            {
                                productContent = getAutoFilling(productContent, kf, "#{会员价}", item.CustomerPrice.ToString(), 4);
                                if (Customer != null && Customer.UId > 0)
                                {
                                    productContent = getAutoFilling(productContent, kf, "#{会员价小计}", AppConvert.ToString(item.CustomerPrice * Convert.ToDecimal(item.Qty)), 4);
                                    this.TotalCustomerPrice += item.CustomerPrice * Convert.ToDecimal(item.Qty);
                                }
                                else
                                {
                                    productContent = getAutoFilling(productContent, kf, "#{会员价小计}", AppConvert.ToString(item.Price * Convert.ToDecimal(item.Qty)), 4);
                                    this.TotalCustomerPrice += item.Price * Convert.ToDecimal(item.Qty);
                                }
                            }
                            else
                            {
                                productContent = getAutoFilling(productContent, kf, "#{会员价}", "", 4);
                                productContent = getAutoFilling(productContent, kf, "#{会员价小计}", AppConvert.ToString(item.Price * Convert.ToDecimal(item.Qty)), 4);
                                this.TotalCustomerPrice += item.Price * Convert.ToDecimal(item.Qty);
                            }
                            // The quantity of a timing product goes through its time formatter
                            // instead of a number format.
                            productContent = getAutoFilling(productContent, kf, "#{数量}", timingProduct.getTimeFormatedString(Convert.ToDecimal(item.Qty)), 4);
                        }

                        //商品折扣
                        productContent = getAutoFilling(productContent, kf, "#{折扣}", item.Price == decimal.Zero ? "**" : AppConvert.ToString((item.FormatPromotionPrice() / item.Price) * 100) + "%", 4);
                        productContent = getAutoFilling(productContent, kf, "#{蒲公英单品折扣}", item.Price == decimal.Zero ? "**" : AppConvert.ToString(item.NonCouponDiscountMoney), 4);

                        //商品单位
                        productContent = productContent.Replace("#{单位}", item.UnitName);
                        //商品小计
                        productContent = getAutoFilling(productContent, kf, "#{小计}", item.GetAmount(), 4);
                        //商品原价小计
                        productContent = getAutoFilling(productContent, kf, "#{商品原价小计}", item.GroupUId > 0 || item.StandardPackage != null ? "" : item.OriginalPriceAmount, 4);

                        //特价相关
                        if (productContent.Contains("#{特价}"))
                        {
                            // The special-price tokens are filled only when present. The unit uses
                            // width 4 and the subtotal width 8.
                            productContent = getAutoFilling(productContent, kf, "#{特价}", AppConvert.ToDecimal(item.FormatDiscountPrice).ToString(), 4);
                        }
                        if (productContent.Contains("#{特价小计}"))
                        {
                            productContent = getAutoFilling(productContent, kf, "#{特价小计}", item.FormatDiscountPriceTotal, 8);
                        }

                        //货号
                        if (item.AttributeXs != null && item.AttributeXs.ContainsKey(4))
                        {
                            // AttributeXs key 4 supplies the article number; without it the token
                            // and its line break are removed.
                            productContent = productContent.Replace("#{货号}", item.AttributeXs[4]);
                        }
                        else
                        {
                            productContent = productContent.Replace("#{货号}\r\n", "");
                            productContent = productContent.Replace("#{货号}\n", "");
                            productContent = productContent.Replace("#{货号}", "");
                        }

                        //特定行业版本需要显示去包装重量
                        if (PosClientContext.IndustryVersion == IndustryVersion.KimMyungPin || PosClientContext.IndustryVersion == IndustryVersion.RestaurantReception || SecondIndustryVersion.KoreanCustomer == PosClientContext.SecondIndustryVersion)
                        {
                            // Some industry versions append an indented line with the unpacked
                            // weight for items that have packing data, after the item's filled
                            // row. KimMyungPin omits the label text.
                            if (item.ProductPacking?.Count > 0)
                            {
                                string cn = "去包装重量:";
                                if (PosClientContext.IndustryVersion == IndustryVersion.KimMyungPin)
                                {
                                    cn = string.Empty;
                                }
                                productContent = productContent + "    " + cn + item.FormatUnPackingQuantity() + Environment.NewLine;
                            }
                        }
                    }
                    // Refund details go after all sale rows under their own heading line.
                    if (!string.IsNullOrEmpty(refundContent))
                    {
                        productContent += "* 退单商品明细\n" + refundContent;
                    }
                    isExistItem = true;
                }
            }
            return productContent;
        }

        //设置口袋
        private void SetPocketInfo(List<TicketItemTemp> ticketItems)
        {
            // Pockets apply only to web orders, and only when some item carries a CartId.
            if (string.IsNullOrEmpty(webOrderNo))
            {
                return;
            }
            if (ticketItems == null || ticketItems.Count == 0 || !ticketItems.Any(T => !string.IsNullOrEmpty(T.CartId)))
            {
                return;
            }
            // Items are grouped by CartId, and groups with an empty or null key get no Pocket.
            // Each item in a group receives its own Pocket instance named from the key, so CartId
            // 2 gives 2号口袋.
            var infos = ticketItems.GroupBy(T => T.CartId);
            foreach (var info in infos)
            {
                if (string.IsNullOrEmpty(info.Key))
                {
                    continue;
                }
                foreach (TicketItemTemp ticketItem in info)
                {
                    ticketItem.PocketDetail = new Pocket()
                    {
                        CartId = info.Key,
                        PocketName = string.Format("{0}号口袋", info.Key)
                    };
                }
            }
        }
    }
}
#endregion
