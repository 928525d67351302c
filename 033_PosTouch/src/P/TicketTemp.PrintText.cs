/*
 * Turns an order's coupons, items, refunds and ticket templates into the text and template lists
 * used for receipt printing. The coupon list starts from grouped cash-coupon payments for the
 * PizzaHotPot industry version. Coupon discount details are then added under any names not yet
 * listed. GetCurrentContext fills the user's ticket template through getContent, or builds a fixed
 * default receipt whose item block comes from getProductsInfo when no template is set.
 * GetDriveContext uses the TicketDriveContent setting before the user template. AddContent and
 * AddRefundContent record printed lines and refund rows, getValue and getPrepaidCardCostValue cut
 * marked sections out of template text, and ClearTemplate drops the item lists when this instance
 * is the current tTemplate.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.HostExtension.Objects;
using static PeltaLin.Domain.Objects.Ticket;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin_Domain_Objects_PendingOrder = PeltaLin.Domain.Objects.PendingOrder;
using PendingOrderRefundItem = PeltaLin.Domain.Objects.PendingOrderRefundItem;

namespace PosTouch.P
{
    partial class TicketTemp : BaseTemp
    {
        /// <summary>
        /// 优惠券使用明细
        /// </summary>
        [TemplateList("优惠券使用明细")]
        public List<PromotionCouponTemp> FormatMeiTuanOrderDiscountInfo()
        {
            // Starts as an empty list, so each early exit returns a list rather than null.
            List<PromotionCouponTemp> promotionCoupons = new List<PromotionCouponTemp>();
            //附加代金券
            if (PosClientContext.IndustryVersion == IndustryVersion.PizzaHotPot
                && (CashCouponPaySummary?.cashCouponPayItems?.Any() ?? false))
            {
                // Grouped cash coupons come first, and coupon discount details are added after
                // them only under names that are not already present.
                promotionCoupons = FormatCashCouponPaySummary(CashCouponPaySummary.cashCouponPayItems);
                AppendDiscountDetailCoupons(promotionCoupons);
                return promotionCoupons;
            }
            //如果DiscountDetails为空则直接返回
            if (DiscountDetails == null ||  !DiscountDetails.Any())
            {
                return promotionCoupons;
            }
            AppendDiscountDetailCoupons(promotionCoupons);
            return promotionCoupons;
        }
        /// <summary>
        /// Builds one coupon row per coupon name from the cash-coupon payments; a null sequence
        /// gives an empty list.
        /// </summary>
        private List<PromotionCouponTemp> FormatCashCouponPaySummary(IEnumerable<PeltaLin.Domain.Objects.TicketAddRequestModel.TicketCashCouponPayItem> cashCouponPayItems)
        {
            var details = new List<PromotionCouponTemp>();
            if (cashCouponPayItems == null)
            {
                return details;
            }

            // Null entries and entries with a zero used amount are dropped. Grouping uses the
            // coupon name, or the code when the name is null or empty, so nameless coupons that
            // share a code merge into one row.
            var groups = cashCouponPayItems
                .Where(T => T != null && T.cashCouponUseAmount != decimal.Zero)
                .GroupBy(T => string.IsNullOrEmpty(T.cashCouponName) ? T.cashCouponCode : T.cashCouponName);

            foreach (var group in groups)
            {
                // The key is empty only when both name and code are empty, and such coupons are
                // left off the ticket.
                if (string.IsNullOrEmpty(group.Key))
                {
                    continue;
                }

                // Example: two payments named A that use 10 and 5 give one row with Quantity 2 and
                // Amount 15.
                details.Add(new PromotionCouponTemp
                {
                    Name = group.Key,
                    Quantity = group.Count(),
                    Amount = group.Sum(T => T.cashCouponUseAmount)
                });
            }

            return details;
        }


        /// <summary>
        /// Adds the coupon entries of DiscountDetails to result, skipping any name that is already
        /// listed; nothing is added when there are no details.
        /// </summary>
        private void AppendDiscountDetailCoupons(List<PromotionCouponTemp> result)
        {
            if (DiscountDetails == null || !DiscountDetails.Any())
            {
                return;
            }

            // Seeding the set with the names already in result keeps detail rows from duplicating
            // cash-coupon rows. Rows with empty names are not put in the set.
            var existingNames = new HashSet<string>(
                (result ?? new List<PromotionCouponTemp>())
                .Where(T => !string.IsNullOrEmpty(T.Name))
                .Select(T => T.Name));

            foreach (var item in DiscountDetails)
            {
                // Only entries marked as coupons that have a non-empty activity name are printed.
                if (!item.isCoupon || string.IsNullOrEmpty(item.activityName))
                {
                    continue;
                }

                // The first entry with a given name wins, and later entries with the same name are
                // skipped even if their amounts differ.
                if (existingNames.Contains(item.activityName))
                {
                    continue;
                }

                // A missing discountTimes prints as 0, and a missing offset amount prints as zero.
                result.Add(new PromotionCouponTemp
                {
                    Name = item.activityName,
                    Quantity = item.discountTimes ?? 0,
                    Amount = item.BusiDiscountMoneyOfFinaOffset ?? decimal.Zero
                });
                // Recording the name here also removes duplicates within DiscountDetails itself.
                existingNames.Add(item.activityName);
            }
        }

        internal override bool ClearTemplate()
        {
            // The lists are cleared only when tTemplate refers to this instance, and another
            // current template is left as it is. The method returns true either way.
            if (tTemplate == this)
            {
                ticketItems = null;
                refundItems = null;
                tTemplate = null;
            }
            return true;
        }

        /// <summary>
        /// 订单预付卡消费明细
        /// </summary>
        public List<PrepaidCardCost> PrepaidCardCosts { get; set; }

        /// <summary>
        /// Uses the TicketDriveContent system setting through getDriveContent when it is set, and
        /// otherwise fills the user's ticket template through getContent with false.
        /// </summary>
        internal override string GetDriveContext()
        {
            string contents = "";
            contents = ObjectsContainer.GetObject<ISystemSettingRepository>().GetValue(SystemSettingKey.TicketDriveContent, "");
            // The user template is read on every call but is used only when the setting is empty.
            var gettenContent = UserOptionExtensions.GetTicketTemplate(ObjectsContainer.GetObject<IUserOptionRepository>().Get());
            if (string.IsNullOrEmpty(contents))
                contents = getContent(gettenContent, false);
            else
                contents = getDriveContent(contents);
            // For this edition the label 预付卡 is replaced with 集团卡 throughout the text.
            if(PosClientContext.ApplicationEdition == "PC_POS_Special_fenmerix")
                contents = contents.Replace("预付卡", "集团卡");
            // Braces are kept in this text, and the escaped \[ and \] become literal { and }.
            return contents.Replace("\\[", "{").Replace("\\]", "}");
        }

        /// <summary>
        /// Returns the printable receipt text, built from the user's ticket template or from a
        /// fixed default layout when no template is set.
        /// </summary>
        internal override string GetCurrentContext()
        {
            string contents = "";
            contents = UserOptionExtensions.GetTicketTemplate(ObjectsContainer.GetObject<IUserOptionRepository>().Get());
            // A template that is only whitespace counts as no template.
            if(contents == null || string.IsNullOrEmpty(contents.Trim()))
            {
                // The cashier line assigns rather than appends, so it starts the default text.
                if (Cashier != null)
                    contents = "收银员：" + Cashier.Name + "（" + Cashier.JobNumber + ")\n";
                if (!string.IsNullOrEmpty(GuiderName))
                    contents += "导购员：" + GuiderName + "\n";
                contents += "消费流水：" + Sn + "\n";
                // The tablet number is used before LineUP, and the line is printed only when one
                // of them is set.
                string lineUP = !string.IsNullOrEmpty(TabletNumber) ? TabletNumber : LineUP;
                if (!string.IsNullOrEmpty(lineUP))
                    contents += "牌号：" + lineUP + "\n";
                if (!string.IsNullOrEmpty(Deliver))
                    contents += "点送方式：" + Deliver + "\n";
                // The current time is used when CreateDate is null.
                contents += "打印时间：" + (CreateDate ?? DateTime.Now).ToString("yyyy-MM-dd HH:mm:ss") + "\n";
                contents += StringHelper.SubStr("-----------------------------------------------", TicketPrintSize, "", true) + "\n";
                // The name heading is padded to TicketPrintSize - 19, which leaves 19 characters
                // for the price, quantity and subtotal headings; a width of 32, for example,
                // leaves 13 for the name.
                contents += StringHelper.PadRight("商品名称" , GlobalProperty.TicketPrintSize - 19, " ", true) + "单价  数量  小计\n";
                contents += getProductsInfo() + "\n";
                contents += StringHelper.SubStr("-----------------------------------------------", TicketPrintSize, "", true) + "\n";
                contents += StringHelper.PadRight("总计：" + totalAmount, GlobalProperty.TicketPrintSize - 18, " ", true) + "支付方式：" + PayMethod + "\n";
                contents += "应收：" + DiscountTotalAmount;
                // A value of 100 means there is no whole-order discount, so only a line break
                // follows. Any other value, such as 90, prints （整单折扣：90%）.
                contents += TotalDicount == 100 ? "\n" : "（整单折扣：" + AppConvert.ToString(TotalDicount) + "%）\n";
                if (SaveAmount > decimal.Zero)
                {
                    contents += "本次消费为您节省了：" + SaveAmount.ToString("f2") + " 元\n";
                }
                contents += StringHelper.PadRight("实收：" + receivable, GlobalProperty.TicketPrintSize - 18, " ", true) + "找零：" + keepChange + "\n";
                // The member block is printed only for a customer with a non-zero UId.
                if (Customer != null && Customer.UId != 0)
                {
                    contents += StringHelper.SubStr("-----------------------------------------------", TicketPrintSize, "", true) + "\n";
                    contents += "会员:" + Customer.Name + "\n";
                    contents += StringHelper.PadRight("余额:" + AppConvert.ToString(Customer.Money, 100), 18, " ", true) + " 积分：" + AppConvert.ToString(Customer.Point, 100) + "\n";
                    if (!string.IsNullOrEmpty(Customer.Address))
                    {
                        contents += "地址：" + Customer.Address + "\n";
                    }
                }
            }
            else
            {
                // When a template exists, getContent with true fills it.
                contents = getContent(contents, true);
            }

            contents += "\n";
            if (PosClientContext.ApplicationEdition == "PC_POS_Special_fenmerix")
                contents = contents.Replace("预付卡", "集团卡");
            // The order of replacements matters. All raw braces are removed first, and only then
            // are escaped brackets turned into braces, so \[ and \] come out as literal { and }
            // while any other braces disappear.
            return contents.Replace("{", "").Replace("}", "").Replace("\\[", "{").Replace("\\]", "}");
        }

        /// <summary>
        /// Appends one formatted product line to Contents and renumbers TicketItems.
        /// </summary>
        internal string AddContent(string pName, string barcode, decimal price, decimal quantity, decimal amount, string remark)
        {
            // The name goes on its own line. The next line is indented by TicketPrintSize - 19,
            // then holds the price in 6 columns, the quantity in 5, a space and the amount,
            // matching the default header columns.
            string content = pName + "\n"
                + StringHelper.PadRight("", GlobalProperty.TicketPrintSize - 19, " ", true)
                + StringHelper.PadRight(AppConvert.ToString(price), 6, " ", true)
                + StringHelper.PadRight(AppConvert.ToString(quantity), 5, " ", true) + " "
                + AppConvert.ToString(amount);
            if (!string.IsNullOrEmpty(remark))
                content += "\n" + remark;
            this.Contents.Add(content);
            // After each addition every TicketItem is renumbered from 1 in list order.
            int index = 0;
            foreach (var item in this.TicketItems)
            {
                item.Index = ++index;
            }
            return content;
        }

        /// <summary>
        /// Each call replaces RefundItems with a new list and sets refundContent, so earlier refund
        /// rows are discarded even when no items are passed.
        /// </summary>
        internal void AddRefundContent(string content, IEnumerable<PendingOrderRefundItem> pendingOrderRefundItems = null)
        {
            RefundItems = new List<TicketItemTemp>();
            refundContent = content;
            if (pendingOrderRefundItems != null && pendingOrderRefundItems.Any())
            {
                // The product list is loaded once per call and matched by uId. When no product
                // matches, the fields taken from the product are left unset.
                var products = ObjectsContainer.GetObject<IProductRepository>().GetPoductList();
                foreach (var item in pendingOrderRefundItems)
                {
                    var product = products != null ? products.FirstOrDefault(o => o.uId == item.ProductUid) : null;
                    //往RefundItems中添加退订商品
                    var refundItem = new TicketItemTemp();

                    // The attribute surcharge per unit is the sum of discountPrice × quantity over
                    // the attributes, and it is 0 when there are no attributes.
                    var guige = item.ProductAttributes?.Sum(o => (o.discountPrice * o.quantity));
                    var itemPrice = guige ?? decimal.Zero;
                    // Example: SellPrice 10, a surcharge of 2 and RefundQuantity 3 give 10 × 3 + 2
                    // × 3 = 36. OriginalPriceAmount gets the same value.
                    refundItem.Amount = AppConvert.ToString(item.SellPrice * item.RefundQuantity 
                                                            + itemPrice * item.RefundQuantity);
                    refundItem.OriginalPriceAmount = AppConvert.ToString(item.SellPrice * item.RefundQuantity
                                                                         + itemPrice * item.RefundQuantity);
                    refundItem.Barcode = item.Barcode;
                    refundItem.Price = item.SellPrice;
                    refundItem.CustomerPrice = item.CustomerPrice;
                    refundItem.ProductName = item.ProductName;
                    refundItem.Qty = AppConvert.ToString(item.RefundQuantity, 1000);
                    refundItem.Remark = item.GetTagAndRemark();
                    refundItem.Tag = item.GetTag();
                    refundItem.ItemRemark = item.Remark;
                    refundItem.productionDate = product?.productionDate;
                    refundItem.shelfLife = product?.shelfLife;
                    refundItem.GroupUId = item.PromotionComboGroupUid;
                    refundItem.ProductUId = item.ProductUid;
                    refundItem.IsRefund = true;
                    //修改规格、属性1234、商品分类名称
                    if (product != null)
                    {
                        refundItem.UnitName = product.baseUnitName;// 单位
                        refundItem.Specs = product.attribute6;// 规格
                        // 属性1234
                        string value = product.attribute1;
                        if (!string.IsNullOrEmpty(value)
                            && value != "y" && value != "n")
                        {
                            refundItem.AttributeXs.Add(1, value);
                        }

                        value = product.attribute2;
                        if (!string.IsNullOrEmpty(value)
                            && value != "y" && value != "n")
                        {
                            refundItem.AttributeXs.Add(2, value);
                        }

                        value = product.attribute3;
                        if (!string.IsNullOrEmpty(value)
                            && value != "y" && value != "n")
                        {
                            refundItem.AttributeXs.Add(3, value);
                        }

                        value = product.attribute4;
                        if (!string.IsNullOrEmpty(value)
                            && value != "y" && value != "n")
                        {
                            refundItem.AttributeXs.Add(4, value);
                        }

                        refundItem.CategoryUId = product.categoryUId; // 分类
                                                                      // 批发价，商场所需参数
                        refundItem.OriginalPriceInWholeSale = product.getOriginalPriceInWholeSale();
                    }

                    //处理退菜的套餐组
                    if (!string.IsNullOrEmpty(item.PromotionComboGroupBatchNo))
                    {
                        // The package is built only when the item has a batch number. That batch
                        // number must be numeric text, because Convert.ToInt64 throws on anything
                        // else.
                        refundItem.Package = new TicketItemPackage
                        {
                            PromotionComboGroupUId = item.PromotionComboGroupUid,
                            Qty = item.PromotionComboGroupQuantity,
                            ExpectQty = item.PromotionComboGroupQuantity,
                            Name = item.PromotionComboGroupName,
                            SellPrice = item.PromotionComboGroupSellPrice,
                            Id = item.PromotionComboGroupRuleUid,
                            Uid = item.PromotionComboGroupBatchNo,
                            Price = item.PromotionComboGroupSystemPrice,
                            GroupBatchUId = Convert.ToInt64(item.PromotionComboGroupBatchNo)
                        };
                        refundItem.PackageUid = item.PromotionComboGroupBatchNo;
                        refundItem.GroupUId = item.PromotionComboGroupUid;
                    }

                    RefundItems.Add(refundItem);
                }
            }
        }

        /// <summary>
        /// 取得商品展示内容
        /// </summary>
        /// <returns></returns>
        private string getProductsInfo()
        {
            // f records that a combo block is open, and menuUid holds that block's PackageUid.
            string result = string.Empty;
            bool f = false;
            string menuUid = string.Empty;
            IList<string> batchUids = new List<string>();
            IList<TicketItemTemp> newTicketItems = new List<TicketItemTemp>();
            /*组合后菜品价格在ProductAttributes中（__eat-combo__），需要把带套餐的菜品放一起，否则一直会按每道菜品下面的规格类别单独
             * 展示一份国子，即使这两道菜不是一个组合*/
            foreach (var ticketItem in TicketItems)
            {
                // The first pass gathers items that share a PackageUid at the position of their
                // first member, while unpackaged items keep their order. For example, A (package
                // 1), B (none), C (package 1) becomes A, C, B.
                if (string.IsNullOrEmpty(ticketItem.PackageUid))
                {
                    newTicketItems.Add(ticketItem);
                }
                else
                {
                    // Later members of a package that has been seen were already added with its
                    // first member.
                    if (batchUids.Contains(ticketItem.PackageUid))
                        continue;

                    batchUids.Add(ticketItem.PackageUid);

                    foreach (var item in TicketItems)
                    {
                        if (item.PackageUid == ticketItem.PackageUid)
                        {
                            newTicketItems.Add(item);
                        }
                    }
                }
            }
            foreach (var item in newTicketItems)
            {
                string content = "";
                bool comboHeaderAdded = false;
                if (!string.IsNullOrEmpty(item.PackageUid))
                {
                    // A header is considered only when the item starts a package other than the
                    // open block.
                    if (!(f && menuUid == item.PackageUid))
                    {
                        // If the group is missing from CURRENTCOMBOGROPRODUCT, no header is
                        // written, f stays as it was, and the item prints as a plain line.
                        if (GlobalProperty.CURRENTCOMBOGROPRODUCT.ContainsKey(item.GroupUId)) //需要判断该组合中的菜品在服务器端还存在，否则打印出来的价格和实际总价就不一致了
                        {
                            if (f && menuUid != item.PackageUid)
                            {
                                // 不同类的开始行
                                result += "\n- - - - - - - - - - - - - - - -\n";
                            }
                            menuUid = item.PackageUid;
                            var combogroupproduct = GlobalProperty.CURRENTCOMBOGROPRODUCT[item.GroupUId];
                            // The combo price is the package's SellPrice, or the combo's sellPrice
                            // when there is no package. For PizzaHotPot the extension's attribute
                            // total is added on top.
                            decimal combogroupproductprice = item.Package?.SellPrice ?? combogroupproduct.sellPrice;
                            if (item.Package?.TicketItemPackageExtend != null
                                && PosClientContext.IndustryVersion == IndustryVersion.PizzaHotPot)
                            {
                                combogroupproductprice += item.Package.TicketItemPackageExtend.ProductAttributesTotalAmount;
                            }
                            result += "* " + combogroupproduct.name + "(套餐价：" + combogroupproductprice + ") \n";
                            f = true;
                            comboHeaderAdded = true;
                        }
                    }
                }
                // An item with GroupUId <= 0 that follows an open block closes it with a separator
                // and resets the block state. The item that has just written a header never
                // triggers this.
                if (!comboHeaderAdded && f && item.GroupUId <= 0L)
                {
                    // 不同类的开始行
                    menuUid = string.Empty;
                    f = false;
                    result += "\n- - - - - - - - - - - - - - - -\n";
                }
                // The layout matches AddContent, except that the price column is left blank and
                // the amount comes from GetAmount.
                content = item.ProductName + "\n"
                + StringHelper.PadRight("", GlobalProperty.TicketPrintSize - 19, " ", true)
                + StringHelper.PadRight("", 6, " ", true)
                + StringHelper.PadRight(item.Qty, 5, " ", true) + " "
                + item.GetAmount();
                if (!string.IsNullOrEmpty(item.Remark))
                    content += "\n" + item.Remark;
                // Lines are joined with "\n", with no break before the first line.
                if (string.IsNullOrEmpty(result))
                    result = content;
                else
                    result += "\n" + content;
            }
            return result;
        }

        /// <summary>
        /// Returns the text between the first "#item" marker line and the next one. Singleline lets
        /// the match span lines, the lazy match stops at the nearest following marker, and no match
        /// gives an empty result.
        /// </summary>
        private string getValue(string value)
        {
            if (string.IsNullOrEmpty(value)) return "";
            System.Text.RegularExpressions.Regex reg = new System.Text.RegularExpressions.Regex(@"(?<=(#item[\n\r]+)).*?(?=(#item[\n\r]+))"
                , System.Text.RegularExpressions.RegexOptions.Multiline | System.Text.RegularExpressions.RegexOptions.Singleline);
            return reg.Match(value).Value;
        }

        /// <summary>
        /// Works like getValue but starts after an "#item-预付卡" line. The end marker is a plain
        /// "#item" followed by a line break, so the start marker cannot end the match, and leading
        /// whitespace is trimmed.
        /// </summary>
        private string getPrepaidCardCostValue(string value)
        {
            if (string.IsNullOrEmpty(value)) return "";
            System.Text.RegularExpressions.Regex reg = new System.Text.RegularExpressions.Regex(@"(?<=(#item-预付卡[\n\r]+)).*?(?=(#item[\n\r]+))"
                , System.Text.RegularExpressions.RegexOptions.Multiline | System.Text.RegularExpressions.RegexOptions.Singleline);
            return reg.Match(value).Value.TrimStart();
        }

        /// <summary>
        /// When the DisplayOnlineTicketSearchSampleAmount setting is "1" and the value is longer
        /// than four characters, the last four are dropped, so "12345678" becomes "1234". value
        /// must not be null when the setting is on, because its Length is read.
        /// </summary>
        private string getSN(string value)
        {
            if (ObjectsContainer.GetObject<ISystemSettingRepository>().GetValue(SystemSettingKey.DisplayOnlineTicketSearchSampleAmount, "") == "1"
                && value.Length > 4)
                return value.Substring(0, value.Length - 4);
            return value;
        }
    }
}
