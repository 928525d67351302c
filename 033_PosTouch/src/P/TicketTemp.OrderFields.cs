/*
 * Supplies the order-level values that a ticket print template pulls by name: each TemplateField
 * or TemplateList attribute binds a template placeholder or list element to a property or method
 * of this TicketTemp part. The list builders check the current template element to see whether
 * category data is needed. They then split retail take-away quantities, reorder rows by group and
 * category, and keep the items of one package together. The field methods turn order state (title,
 * table or queue number, times, fees, change) into printable strings, often trying several sources
 * in a fixed order. FormatTicketItems and FormatRefundTicketItems reassign TicketItems and
 * RefundItems, so calling them changes the lists that later readers see.
 */
namespace PosTouch.P
{
    using PeltaLin.Core;
    using PeltaLin.Domain.Objects;
    using PeltaLin.Domain.Repositories;
    using PeltaLin.Domain.Services;
    using PeltaLin.Infrastructure;
    using PeltaLin.Infrastructure.Extensions;
    using PeltaLin.Infrastructure.Helpers;
    using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    internal partial class TicketTemp : BaseTemp
    {
        /// <summary>
        /// Reports whether the configured ticket template prints the coupon usage list, so callers
        /// can decide whether that data is needed. It reads the user option from the repository on
        /// every call and checks both the new-style template JSON and the option's own ticket
        /// template; a match in either returns true.
        /// </summary>
        public static bool ContainsCouponDetailListTemplate()
        {
            IUserOptionRepository userOptionRepository = ObjectsContainer.GetObject<IUserOptionRepository>(false);
            UserOption objUserOption = userOptionRepository.GetInDB();
            PrintTemplateSize? templateSize = null;
            // Only the widths 58, 80 and 110 map to a template size; any other value, or a missing
            // option, leaves templateSize null for the lookup.
            switch (objUserOption?.SelectedTicketPrinterTemplate)
            {
                case 58: templateSize = PrintTemplateSize.Ticket58; break;
                case 80: templateSize = PrintTemplateSize.Ticket80; break;
                case 110: templateSize = PrintTemplateSize.Ticket110; break;
            }
            var template = userOptionRepository.GetNewTicketTemplate(null, templateSize);
            return ContainsCouponDetailListTemplate(template?.JsonData) || ContainsCouponDetailListTemplate(objUserOption?.GetTicketTemplate());
        }
        /// <summary>
        /// A plain substring test for the marker text; null or empty templates return false without
        /// searching.
        /// </summary>
        public static bool ContainsCouponDetailListTemplate(string template)
        {
            return !string.IsNullOrEmpty(template) && template.Contains("优惠券使用明细");
        }
        public OKPayInfo OKPayInfo { get; set; }
        public GuestInfo GuestInfo { get; set; }
        public bool NotNeedRewardPoint { get; set; }

        /// <summary>
        /// The getter never returns null: if null is assigned, the next read replaces it with a
        /// fresh empty list, so callers can add to it directly.
        /// </summary>
        public List<TicketItemTemp> TicketItems
        {
            get
            {
                if (ticketItems == null)
                {
                    ticketItems = new List<TicketItemTemp>();
                }
                return ticketItems;
            }
            set
            {
                ticketItems = value;
            }
        }
        public List<TicketItemTemp> RefundItems
        {
            get
            {
                if (refundItems == null)
                {
                    refundItems = new List<TicketItemTemp>();
                }
                return refundItems;
            }
            set { refundItems = value; }
        }

        [TemplateField("会员剩余优惠券")]
        public string UnUsedCouponsInfo { get; set; }

        [TemplateField("邀请散客转会员文案")]
        public string GetInviteInfo()
        {
            return GuestInfo?.InviteInfo ?? "";
        }

        [TemplateField("邀请散客转会员二维码")]
        public string GetRegisterQRCodeURL()
        {
            if (string.IsNullOrEmpty(GuestInfo?.RegisterQRCodeURL))
            {
                return string.Empty;
            }

            // The URL is wrapped in the #QRC{...} form instead of being returned as plain text;
            // without a URL the field is empty.
            return "#QRC{" + GuestInfo.RegisterQRCodeURL + "}";
        }

        [TemplateList(ElementFilter = typeof(TicketItemElementFilter))]
        public List<TicketItemTemp> FormatTicketItems(TemplateBuildArgs args)
        {
            // Set when the template's item list contains either of two category field names,
            // compared case-insensitively; only then is category data filled in and the rows
            // reordered by category.
            bool isShowCategory = false;
            var item = args.CurrentElement as ItemListElement;
            if (item != null)
            {
                item.ForeachChildren(elem =>
                {
                    var field = elem as FieldElement;
                    if (field != null && ((string.Equals(field.Name, "品类", StringComparison.OrdinalIgnoreCase)) ||
                        (string.Equals(field.Name, "categoryamount", StringComparison.OrdinalIgnoreCase))))
                    {
                        isShowCategory = true;
                    }
                });
            }

            // The take-away split runs before sorting and package grouping, so the split rows are
            // moved along with the others.
            TicketItems = SetTakeAwayNum(TicketItems);

            Dictionary<long, Category> categoryDic = new Dictionary<long, Category>();
            if (isShowCategory)
            {
                // Reads the first item only: when it has no category but has a barcode, every item
                // is assumed to be the same and gets its category looked up by barcode. The lookup
                // result is used without a null check.
                TicketItemTemp titem = TicketItems.FirstOrDefault();
                if (titem != null && titem.CategoryUId == 0 && !string.IsNullOrEmpty(titem.Barcode))
                {
                    Category cate = null;
                    foreach (var ti in TicketItems)
                    {
                        cate = CategoryManager.GetCategoryByBarcode(ti.Barcode);
                        ti.CategoryUId = cate.uid;
                        if (!categoryDic.ContainsKey(cate.uid))
                        {
                            categoryDic.Add(cate.uid, cate);
                        }
                    }
                }

                // Called only when the template shows category fields, after any barcode lookup
                // has set CategoryUId on the items.
                CheckFillWithTopCategoryInfos(args, TicketItems);

                // Items with a GroupUId keep their original relative order and come first;
                // ungrouped items follow, sorted by CategoryUId. OrderBy is stable, so items in
                // one category keep their input order.
                List<TicketItemTemp> temp = TicketItems.Where(T => T.GroupUId != 0).ToList();
                temp.AddRange(TicketItems.Where(T => T.GroupUId == 0).OrderBy(T => T.CategoryUId).ToList());
                TicketItems = temp;
            }

            // Pulls every item of a package to the position of its first member; later members are
            // skipped because their PackageUid is already recorded. Example: A(p1), B, C(p1)
            // becomes A, C, B. Items without a PackageUid stay where they are.
            var retultTicketItems = new List<TicketItemTemp>();
            var packageUids = new List<string>();
            foreach (var ticketItemTemp in TicketItems)
            {
                if (!string.IsNullOrEmpty(ticketItemTemp.PackageUid))
                {
                    if (!packageUids.Contains(ticketItemTemp.PackageUid))
                    {
                        packageUids.Add(ticketItemTemp.PackageUid);
                        foreach (var ticketItemTemp1 in TicketItems)
                        {
                            if (ticketItemTemp1.PackageUid == ticketItemTemp.PackageUid)
                            {
                                retultTicketItems.Add(ticketItemTemp1);
                            }
                        }
                    }
                }
                else
                {
                    retultTicketItems.Add(ticketItemTemp);
                }
            }
            
            return retultTicketItems;
        }

        /// <summary>
        /// Applies only to the Retail industry version and only when at least one item has a
        /// take-away count; otherwise the same list instance is returned untouched.
        /// </summary>
        private List<TicketItemTemp> SetTakeAwayNum(List<TicketItemTemp> ticketItems)
        {
            if (PosClientContext.IndustryVersion != IndustryVersion.Retail ||
                ticketItems == null ||
                ticketItems.Count == 0 ||
                !ticketItems.Any(T => T.TakeAwayNum > 0))
            {
                return ticketItems;
            }

            var result = new List<TicketItemTemp>();
            foreach (var item in ticketItems)
            {
                if (item.TakeAwayNum == 0)
                {
                    result.Add(item);
                }
                else if (item.TakeAwayNum >= item.Quantity)
                {
                    result.Add(item);
                }
                else
                {
                    // Partial take-away splits the line into a clone carrying the take-away
                    // quantity, added first, and the original carrying the rest. Example: Quantity
                    // 5, TakeAwayNum 2 gives a clone with Qty "2" and an original with Qty "3",
                    // Amount 3 × promotion price and TakeAwayNum reset to zero.
                    var qty = item.Quantity - item.TakeAwayNum;
                    var newItem = item.Clone();
                    newItem.Qty = AppConvert.ToString(item.TakeAwayNum);
                    newItem.TakeAwayNum = item.TakeAwayNum;
                    // The clone's amount is its Quantity (one if null) times its promotion price,
                    // recomputed after Qty is overwritten.
                    newItem.Amount = AppConvert.ToString((newItem.Quantity ?? decimal.One) * newItem.FormatPromotionPrice());
                    result.Add(newItem);

                    item.Qty = AppConvert.ToString(qty ?? decimal.One);
                    item.Amount = AppConvert.ToString((qty ?? decimal.One) * item.FormatPromotionPrice());
                    // Resetting to zero marks the remainder row as dine-in, so it is not treated
                    // as take-away again.
                    item.TakeAwayNum = decimal.Zero;
                    result.Add(item);
                }
            }

            return result;
        }

        [TemplateList("退菜", ElementFilter = typeof(TicketItemElementFilter))]
        public List<TicketItemTemp> FormatRefundTicketItems(TemplateBuildArgs args)
        {
            bool isShowCategory = false;
            var result = new List<TicketItemTemp>();
            // With no refund rows the method returns at once; this is what makes the
            // RefundItems[0] read below safe.
            if (RefundItems?.Any() != true)
            {
                return result;
            }

            var item = args.CurrentElement as ItemListElement;
            if (item != null)
            {
                item.ForeachChildren(elem =>
                {
                    var field = elem as FieldElement;
                    if (field != null && ((string.Equals(field.Name, "品类", StringComparison.OrdinalIgnoreCase)) ||
                        (string.Equals(field.Name, "categoryamount", StringComparison.OrdinalIgnoreCase))))
                    {
                        isShowCategory = true;
                    }
                });
            }

            // Same processing as the sale list: take-away split, then optional category ordering,
            // then package grouping, all on the refund rows.
            RefundItems = SetTakeAwayNum(RefundItems);

            var cateList = new Dictionary<long, Category>();
            if (isShowCategory)
            {
                // As with the sale list, only the first row decides whether categories are looked
                // up by barcode for every row.
                TicketItemTemp titem = RefundItems[0];
                if (titem.CategoryUId == 0 && !string.IsNullOrEmpty(titem.Barcode))
                {
                    Category cate = null;
                    foreach (var ti in RefundItems)
                    {
                        cate = CategoryManager.GetCategoryByBarcode(ti.Barcode);
                        ti.CategoryUId = cate.uid;
                        if (!cateList.ContainsKey(cate.uid))
                        {
                            cateList.Add(cate.uid, cate);
                        }
                    }
                }

                // Grouped rows first in input order, then ungrouped rows by CategoryUId.
                var list = RefundItems.Where(T => T.GroupUId != 0).ToList();
                list.AddRange(RefundItems.Where(T => T.GroupUId == 0).OrderBy(T => T.CategoryUId).ToList());
                RefundItems = list;
            }

            var packageUids = new List<string>();
            foreach (var ticketItemTemp in RefundItems)
            {
                if (!string.IsNullOrEmpty(ticketItemTemp.PackageUid))
                {
                    if (!packageUids.Contains(ticketItemTemp.PackageUid))
                    {
                        packageUids.Add(ticketItemTemp.PackageUid);
                        foreach (var ticketItemTemp1 in RefundItems)
                        {
                            if (ticketItemTemp1.PackageUid == ticketItemTemp.PackageUid)
                            {
                                result.Add(ticketItemTemp1);
                            }
                        }
                    }
                }
                else
                {
                    result.Add(ticketItemTemp);
                }
            }
            
            return result;
        }

        [TemplateList("预付卡")]
        public List<PrepaidCardCost> FormatPrepaidCardCosts()
        {
            // Orders from this source print no prepaid card section, so an empty list is returned.
            if (IsMeituanSource)
            {
                return new List<PrepaidCardCost>();
            }

            var costs = new List<PrepaidCardCost>();
            if (PrepaidCardCosts != null)
            {
                foreach (var tuple in PrepaidCardCosts)
                {
                    // Only card costs that carry a balance value are listed; entries without one
                    // are dropped.
                    if (tuple.balance.HasValue)
                    {
                        costs.Add(tuple);
                    }
                }
            }

            return costs;
        }

        [TemplateField("店名")]
        public string FormatTitle()
        {
            // This application edition prints the account's company name in place of the ticket
            // title.
            if (PosClientContext.ApplicationEdition == "PC_POS_Special_DQ")
            {
                return SecurityContext.Account.Company;
            }

            var result = Title;
            if (result != null)
            {
                // Removes the "[%" and "%]" markers but keeps the text between them, so "[%Shop%]"
                // prints as "Shop".
                result = result.Replace("[%", string.Empty).Replace("%]", string.Empty);
            }

            return result;
        }


        [TemplateField("票据状态")]
        public string TicketStatus { get; set; }

        private bool IsRejectTicket
        {
            get
            {
                // True when the title equals, starts with or ends with one of the listed refund or
                // reverse-settlement markers, or when the total amount is zero.
                return Title == "退货小票" || Title.StartsWith("*退货小票*") ||
                       Title == "反结账单据" || Title.StartsWith("*反结账单据*") ||
                       Title.EndsWith("(退)") || Title.EndsWith("退款小票") ||
                       TotalAmount == decimal.Zero;
            }
        }

        [TemplateField("收银员姓名")]
        internal string FormatCashierName()
        {
            return Cashier.Name;
        }

        [TemplateField("收银员工号")]
        internal string FormatCashierNumber()
        {
            return Cashier.JobNumber;
        }

        [TemplateField("单据号")]
        public string FormatSn()
        {
            // The raw Sn is passed through getSN before printing.
            return getSN(Sn);
        }
        /// <summary>
        /// 返回userId
        /// </summary>
        [TemplateField("UserId")]
        public string GetUserId()
        {
            return SecurityContext.Account.UserId;
        }

        /// <summary>
        /// 返回所在的域名。
        /// </summary>
        [TemplateField("peltalin://userBeta/")]
        [TemplateField("peltalin://云端/")]
        public string GetWeidianHost()
        {
            // Returns the first domain dispatched for "/newUserbase/", falling back to the default
            // manage site URL when none is returned. The placeholder keys on the attributes, not
            // the method name, decide which template text this host fills.
            string isUserBase = InstanceFactory.Current.GetInstance<IAreaDomainServices>().DispatchAreaDomains("/newUserbase/")?.FirstOrDefault()?.ToString();
            if (isUserBase == null)
            {
                isUserBase = RemoteServicePaths.ActivedDefualtManageSiteUrl;
            }
            return isUserBase;
        }

        [TemplateField("peltalin://weidian/")]
        [TemplateField("peltalin://微店/")]
        public string GetUserBetaHost()
        {
            // Bound to the weidian placeholders and returns the store web site's full domain.
            return InstanceFactory.Current.GetInstance<IAreaDomainServices>().GetStoreWebSizeFullDomain();
        }

        /// <summary>
        /// 返回所在的域名
        /// </summary>
        [TemplateField("peltalin://zdwlapi/")]
        public string GetzdwlapiHost()
        {
            // Returns null when no domain is dispatched for "/zdwlapi/".
            var domin = InstanceFactory.Current.GetInstance<IAreaDomainServices>().DispatchAreaDomains("/zdwlapi/")?.FirstOrDefault();
            return domin?.ToString();
        }

        public bool IsPrintMailTheQRCode { get; set; }

        [TemplateField("邮寄二维码")]
        public string GetMailTheQRCode()
        {
            // The link is built only when IsPrintMailTheQRCode is set; otherwise the field prints
            // empty.
            if (IsPrintMailTheQRCode == false)
            {
                return string.Empty;
            }
            // Joins the zdwlapi host, the mailing page path, the account user id and the formatted
            // ticket number. A null host interpolates as an empty string, which leaves a link with
            // no host.
            return $"{GetzdwlapiHost()}zdwlapi/html/mailing/index.html?userId={GetUserId()}&ticketSn={FormatSn()}";
        }

        [TemplateField("单号")]
        public string FormatWebOrderNo()
        {
            // A web order number takes precedence; only without one is the formatted Sn printed.
            if (!string.IsNullOrEmpty(WebOrderNo))
            {
                return WebOrderNo;
            }

            return getSN(Sn);
        }

        [TemplateField("牌号")]
        public string FormatLineUP(TemplateFieldArgs args)
        {
            // Fetched on every call but consulted only when socketOrder is present, because the &&
            // stops earlier otherwise.
            var userConfigRepo = ObjectsContainer.GetObject<IUserConfigRepository>(false);
            // The queue number alone is printed when the template passes IgnoreTableNo, or when a
            // socket order has no source (or a source containing "ZIYIN", case-insensitive) and
            // the table printer config key equals "1". LineUP is returned if set, otherwise an
            // empty string.
            if (args.GetBooleanValue("IgnoreTableNo", false) ||
                (socketOrder != null &&
                 (string.IsNullOrEmpty(socketOrder.OrderSource) || socketOrder.OrderSource.ToUpper().Contains("ZIYIN")) &&
                 userConfigRepo.EqualsValue(UserConfigKeys.ZiYinCustomerOrderAcceptFoodTablePrinter, "1")))
            {
                if (!string.IsNullOrEmpty(LineUP))
                {
                    return LineUP;
                }

                return "";
            }

            // Without a tablet number, the socket order's area and table names are tried: both
            // gives "Hall A3" for area "Hall" and table "A3", then either name alone, then LineUP.
            if (string.IsNullOrEmpty(TabletNumber))
            {
                if (socketOrder != null)
                {
                    if (!string.IsNullOrEmpty(socketOrder.RestaurantTableName) &&
                        !string.IsNullOrEmpty(socketOrder.RestaurantAreaName))
                    {
                        return $"{socketOrder.RestaurantAreaName} {socketOrder.RestaurantTableName}";
                    }
                    if (!string.IsNullOrEmpty(socketOrder.RestaurantAreaName))
                    {
                        return socketOrder.RestaurantAreaName;
                    }
                    if (!string.IsNullOrEmpty(socketOrder.RestaurantTableName))
                    {
                        return socketOrder.RestaurantTableName;
                    }
                    return LineUP;
                }
                else
                {
                    return LineUP;
                }
            }

            return TabletNumber;
        }

        [TemplateField("订单序号")]
        public string FormatTicketIndexNum()
        {
            ITicketServices services = ObjectsContainer.GetObject<ITicketServices>(false);
            // A result of -1 from the service prints as empty text instead of a number.
            int num = services.GetTicketOrderIndex(Sn, WebOrderNo, 100);
            if (num == -1)
            {
                return string.Empty;
            }

            return num.ToString();
        }

        [TemplateField("点送方式")]
        public string FormatDeliverType()
        {
            // Explicit Deliver text wins; otherwise ReservationDeliveryType 1 and 2 map to fixed
            // labels. Any other value, or null, leaves the default text.
            string result = "无";
            if (!string.IsNullOrEmpty(Deliver))
            {
                result = Deliver;
            }
            else if (ReservationDeliveryType != null)
            {
                if (ReservationDeliveryType == 1)
                {
                    result = "自提";
                }
                else if (ReservationDeliveryType == 2)
                {
                    result = "配送";
                }
            }

            return result;
        }

        [TemplateField("下单时间", FormatResx = "PrintFormat_DateTime")]
        public DateTime FormatCreateDate()
        {
            // Hang-order time takes precedence over creation time; the current time is the
            // fallback when neither is set.
            DateTime result = DateTime.Now;
            if (HangOrderTime.HasValue)
            {
                result = HangOrderTime.Value;
            }
            else if (CreateDate.HasValue)
            {
                result = CreateDate.Value;
            }

            return result;
        }

        [TemplateField("结账时间", FormatResx = "PrintFormat_DateTime")]
        public DateTime FormatSettleDate()
        {
            // The creation date serves as the settlement time here, with the current time as
            // fallback.
            return CreateDate ?? DateTime.Now;
        }

        [TemplateField("当前时间", FormatResx = "PrintFormat_DateTime")]
        [TemplateField("打印时间", FormatResx = "PrintFormat_DateTime")]
        public DateTime FormatNow()
        {
            return DateTime.Now;
        }

        [TemplateField("预约时间", FormatResx = "PrintFormat_DateTime")]
        public string FormatReservationTime()
        {
            // Without a socket order, a time is printed only when both the begin and end of the
            // reservation are set, as the full begin date-time followed by the end clock time.
            if (socketOrder == null)
            {
                if (ReservationBeginTime != null && ReservationEndTime != null)
                {
                    return $"{ReservationBeginTime.Value:yyyy-MM-dd HH:mm} 至 {ReservationEndTime.Value:HH:mm}";
                }
            }
            else
            {
                // With a socket order, a valid reservation or delivery range is printed first;
                // otherwise ReservationTime, then the order's DeliveryTime. Either is used only if
                // later than DateTime.MinValue. With none of these, fixed text is printed.
                if (SocketOrder.IsReservationOrDeliveryTimeEndValid(socketOrder.GetReservationOrDeliveryTime(), socketOrder.ReservationOrDeliveryTimeEnd))
                {
                    return socketOrder.FormatReservationOrDeliveryTime("yyyy-MM-dd HH:mm");
                }

                if (ReservationTime != null && ReservationTime > DateTime.MinValue)
                {
                    return $"{ReservationTime.Value:yyyy-MM-dd HH:mm}";
                }
                if (socketOrder.DeliveryTime != null && socketOrder.DeliveryTime > DateTime.MinValue)
                {
                    return $"{socketOrder.DeliveryTime.Value:yyyy-MM-dd HH:mm}";
                }
            }

            return "无";
        }

        [TemplateField("就餐人数")]
        public string FormatPeopleQty()
        {
            // Zero or negative counts print the fixed "none" text rather than a number.
            if (PeopleQty > 0)
            {
                return PeopleQty.ToString();
            }

            return "无";
        }

        [TemplateField("就餐时长")]
        public string FormatUseTimeSpan()
        {
            // Empty unless a hang-order time exists; the duration runs from that time to
            // CreateDate, or to now if CreateDate is unset.
            if (HangOrderTime == null)
            {
                return string.Empty;
            }

            // Minutes with one decimal plus a unit suffix: hung at 12:00 and created at 12:45:30
            // prints 45.5 followed by the suffix.
            return (((CreateDate ?? DateTime.Now) - (HangOrderTime ?? DateTime.Now)).TotalMinutes.ToString("f1")) +
                   "分钟";
        }

        [TemplateField("商品信息")]
        public string FormatProductInfo()
        {
            return getProductsInfo();
        }

        [TemplateField("抹零")]
        public string FormatDiscountAmountRounding()
        {
            // A zero rounding amount prints as empty text; any non-zero value, negative included,
            // is printed.
            if (DiscountAmountRounding != decimal.Zero)
            {
                return AppConvert.ToString(DiscountAmountRounding);
            }

            return string.Empty;
        }

        [TemplateField("找零")]
        public string FormatKeepChange()
        {
            // Returns null rather than empty text for this order source, as the tax and service
            // fee fields do.
            if (IsMeituanSource)
            {
                return null;
            }

            // With a positive transfer deposit, the change text is re-formatted through a decimal
            // conversion and the deposit amount is appended after a fixed label.
            if (TransferDeposit > decimal.Zero)
            {
                return AppConvert.ToString(AppConvert.ToDecimal(KeepChange)) + " 转存:" + AppConvert.ToString(TransferDeposit);
            }

            return KeepChange;
        }

        [TemplateField("备注")]
        [TemplateField("整单备注")]
        public string FormatEndNote()
        {
            // The end note is passed through FilterPrintContent before it reaches the template.
            return EndNote.FilterPrintContent();
        }

        [TemplateField("税费")]
        public string FormatTaxFee()
        {
            if (IsMeituanSource)
            {
                return null;
            }

            // Only a positive tax fee is printed; null, zero or negative values print as empty
            // text.
            if (TaxFee.HasValue)
            {
                if (TaxFee.Value > decimal.Zero)
                {
                    return AppConvert.ToString(TaxFee.Value);
                }
            }

            return string.Empty;
        }

        [TemplateField("服务费")]
        public string FormatServiceFee()
        {
            if (IsMeituanSource)
            {
                return null;
            }

            // Same rule as the tax fee: only a positive service fee is printed.
            if (ServiceFee.HasValue)
            {
                if (ServiceFee.Value > decimal.Zero)
                {
                    return AppConvert.ToString(ServiceFee.Value);
                }
            }

            return string.Empty;
        }
    }
}
