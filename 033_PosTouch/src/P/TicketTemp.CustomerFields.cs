/*
 * Supplies the text that a ticket print template fills in for customer, payment, discount,
 * invoice, nutrient and web-order placeholders. Each member tagged with TemplateField or
 * TemplateList carries its placeholder name, and some also carry a LineVisible type or a currency
 * format resource. The members read shared ticket state such as Customer, Payments, TicketItems,
 * DiscountDetails, socketOrder, IsRejectTicket and IsMeituanSource, and many fall back to an empty
 * string when that data is absent. Order discount entries are split by isOpenIncome:
 * FormatOrderDiscount lays out the ordinary ones using CalcWordSize and AppendOrderDiscount, and
 * FormatOrderPaymentDiscount takes the income-type ones. FormatInvoice replaces a null Payments
 * with an empty list, so fields read after it see a list rather than null.
 */
using PeltaLin.Domain;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using static PeltaLin.Domain.Objects.Ticket;
using PeltaLin.Infrastructure.Helpers;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Core.Platform;
using PosTouch.DAL;

namespace PosTouch.P
{
    partial class TicketTemp : BaseTemp
    {
        /// <summary>
        /// Builds a nutrient table for the whole ticket. Each item's nutrients are scaled by the
        /// item quantity, summed per nutrient name, and printed one row per name under a header
        /// chosen by the industry version. Returns "" when no item has nutrient data.
        /// </summary>
        [TemplateField("营养成分")]
        public string FormatNutrientContent()
        {
            decimal _100 = 100;
            // Holds one scaled entry per product nutrient per ticket item, so the same nutrient
            // name can appear many times until the grouping below.
            List<ProductNutrient> list = new List<ProductNutrient>();
            foreach (TicketItemTemp _Item in TicketItems)
            {
                List<ProductNutrient> products = ProductNutrientManager.GetProductNutrients(_Item.ProductUId);
                foreach (ProductNutrient _Product in products)
                {
                    // CurrentQuantity is written onto the object returned by GetProductNutrients;
                    // e.g. a quantity of 12 per unit with Qty 3 gives 36.
                    _Product.CurrentQuantity = _Product.Quantity * Convert.ToDecimal(_Item.Qty);
                    list.Add(_Product);
                }
            }
            if (list.Count == 0)
            {
                return "";
            }
            StringBuilder result = new StringBuilder();
            // The name column gets the print width minus 20 columns, which leaves room for the
            // amount (7), unit (5) and percentage (5) columns; e.g. a width of 32 gives a
            // 12-column name.
            int _left = GlobalProperty.TicketPrintSize - 20;
            ProductNutrient _item = null;
            // Groups by nutrient name and sums the scaled amounts, so two items that each
            // contribute 36 of the same nutrient yield one row of 72.
            var _query = list.GroupBy(T => T.NutrientName).Select(g => new { qty = g.Sum(T => T.CurrentQuantity), Name = g.Key });

            // Retail-only installations print a goods-component header with a unit column; other
            // versions print a food header with a daily-intake column.
            if (PosClientContext.IndustryVersion == IndustryVersion.OnlyRetail)
            {
                result.Append("用品成份".PadRight(_left));
                result.Append("   数值".PadRight(5));
                result.AppendLine("单位");
            }
            else
            {
                result.Append("项目".PadRight(_left));
                result.Append("   含量".PadRight(5));
                result.AppendLine("每日摄入量");
            }
            // SubStr cuts the dashed rule to TicketPrintSize so that it spans the paper width.
            result.AppendLine(StringHelper.SubStr("-----------------------------------------------", TicketPrintSize, ""));

            foreach (var item in _query)
            {
                // The unit name and standard quantity come from the first collected entry with
                // this name, so if products disagree on them, the first item's values are used.
                _item = list.Find(T => T.NutrientName == item.Name);
                result.Append(StringHelper.PadRight(_item.NutrientName, _left));

                // The summed decimal is printed unformatted, right-aligned in 7 columns.
                result.Append(item.qty.ToString().PadLeft(7));
                result.Append(StringHelper.PadRight(_item.PerUnitName, 5));
                // The percentage column is printed only when there is a positive standard
                // quantity, which also keeps the division below from dividing by zero.
                if (_item.StandardQuantity > 0)
                {
                    // Gives the share of the standard amount as a whole percent. E.g. 250 against
                    // a standard of 2000 is 12.5, which Convert.ToInt32 rounds to the even value
                    // 12, printed as "  12%".
                    result.Append((Convert.ToInt32(item.qty / _item.StandardQuantity * _100).ToString()+"%").PadLeft(5));
                }

                result.AppendLine();
            }
            return result.ToString();
        }


        /// <summary>
        /// Gives the product-only sales total: the discounted total less tax and service fees, with
        /// a missing fee counted as zero; e.g. 100 - 6 - 10 prints 84.
        /// </summary>
        [TemplateField("商品售价合计")]
        public string FormatProductPriceTotal()
        {
            return AppConvert.ToString(DiscountTotalAmount - (TaxFee ?? 0m) - (ServiceFee ?? 0m));
        }

        /// <summary>
        /// Returns an invoice query URL for the ticket, or an empty string unless four conditions
        /// hold. The invoice module setting must be "1", the ticket must not be a refund, the
        /// matching QR-code print flag must be on, and at least one payment must use a method
        /// allowed by the user's invoice settings.
        /// </summary>
        [TemplateField("电子发票")]
        public string FormatInvoice()
        {
            //判断第三方发票功能
            var systemSetting = ObjectsContainer.GetObject<ISystemSettingRepository>();
            var setting = systemSetting.GetValue(SystemSettingKey.InvoiceModuleEnable, "1");
            if (setting != "1")
            {
                return string.Empty;
            }
            //如果是退货则不进行打印
            if (IsRejectTicket)
            {
                return string.Empty;
            }

            // Records whether the web order came from a delivery platform; this decides below
            // whether IsPrintInvoiceQRcodeWaiMai or IsPrintInvoiceQRcode applies.
            bool IsWaimaiOrder = false;
            if (!string.IsNullOrEmpty(webOrderNo))
            {
                // Uses the socket order the ticket already holds, and looks one up by order number
                // only when none is held.
                SocketOrder _socketOrder = this.socketOrder != null ? this.socketOrder : SocketOrderServiceBase.GetSocketOrderByOrderNo(webOrderNo);
                // On the special edition, orders whose source is "openApi" get an invoice only
                // when the separate open-API invoice setting is "1".
                if (PosClientContext.ApplicationEdition == "PC_POS_Special_DQ" && _socketOrder != null && _socketOrder.OrderSource == "openApi" && systemSetting.GetValue(SystemSettingKey.InvoiceOpenApiEnable, "0") != "1")
                {
                    return string.Empty;
                }
                if (_socketOrder != null)
                {
                    // Only these order-source codes count as delivery orders; any other source, or
                    // an order that was not found, keeps the in-store flag.
                    if (_socketOrder.OrderSource == "MEITUAN_WAIMAI"
                    || _socketOrder.OrderSource == "ELEME_WAIMAI"
                    || _socketOrder.OrderSource == "ELEBE_WAIMAI"
                      || _socketOrder.OrderSource == "KOUBEI_WAIMAI"
                      || _socketOrder.OrderSource == "OBBEVAN_WAIMAI"
                      || _socketOrder.OrderSource == "JDDJ_MIAOSONG"
                      || _socketOrder.OrderSource == "OBBEVAN_HOUR"
                      || _socketOrder.OrderSource == "AOXIANG")
                    {
                        IsWaimaiOrder = true;
                    }
                }
            }

            var invoiceUserSettingRepository = InstanceFactory.Current.GetInstance<IInvoiceUserSettingRepository>(null, false, null);
            var setting2 = invoiceUserSettingRepository.GetInvoiceUserSetting(SecurityContext.Account.UserId);
            // This assignment changes the ticket's own Payments, so later fields see an empty
            // list. With no payments, the Any below is false and no URL is printed.
            if (Payments == null)
            {
                Payments = new List<TicketPayment>();
            }
            // Each payment is matched by its numeric PayMethodCode when present, otherwise by its
            // PayMethod text. When there is no invoice user setting, the result is false.
            bool paymentModeInclude = setting2 != null && Payments.Any(o => o.PayMethodCode != null ? setting2.AllowPaymethodCode(o.PayMethodCode.Value) : setting2.AllowPaymethodCode(o.PayMethod));

            // Delivery orders need IsPrintInvoiceQRcodeWaiMai and all other tickets need
            // IsPrintInvoiceQRcode; both also need an allowed payment method.
            if (((IsWaimaiOrder == false && IsPrintInvoiceQRcode) && paymentModeInclude) || (IsWaimaiOrder && IsPrintInvoiceQRcodeWaiMai && paymentModeInclude))
            {
                // The URL puts the logged-in account and the ticket serial number as query
                // parameters after the address from APIHelper.GetInvoiceApiUrl.
                return string.Format("{0}?account={1}&ticketSn={2}", APIHelper.GetInvoiceApiUrl(), SecurityContext.Account.Account, this.Sn);
            }
            return string.Empty;
        }

        /// <summary>
        /// Gives the points spent on this ticket; refunds print nothing.
        /// </summary>
        [TemplateField("消耗积分", LineVisible = typeof(LineVisibleForCheckCustomer))]
        public string FormatCustomerPoint()
        {
            if (IsRejectTicket)
            {
                return string.Empty;
            }
            return AppConvert.ToString(CustomerPoint);
        }
        /// <summary>
        /// Gives the amount put on account for this ticket, printed as a positive number. Refunds
        /// print "-", and IsMeituanSource tickets return null rather than an empty string.
        /// </summary>
        [TemplateField("本单欠款")]
        public string FormatCreditAmount()
        {
            if (IsMeituanSource)
            {
                return null;
            }
            if (IsRejectTicket)
            {
                return "-";
            }
            // E.g. a credit amount of -30 prints as 30.
            return AppConvert.ToString(Math.Abs(CreditAmount));//支付方式里的挂账金额也应该是正数
        }
        /// <summary>
        /// Reconstructs the stored-value balance before this sale by adding the first stored-value
        /// payment back onto Customer.Money, which is treated as the balance after paying; e.g. a
        /// balance of 70 after a 30 card payment prints 100.
        /// </summary>
        [TemplateField("消费前余额", LineVisible = typeof(LineVisibleForCheckCustomer))]
        public string FormatBalanceBeforeCost()
        {
            if (!IsRejectTicket)
            {
                if (Payments != null && Payments.Count > 0)
                {
                    //payMethod = 2 是会员卡支付
                    if (Customer != null)
                    {
                        // A payment counts as stored-value when its code is 2 or its method text
                        // names the stored-value card; only the first such payment is added back.
                        var payment = Payments.FirstOrDefault(T => T.PayMethodCode == 2 || T.PayMethod == "储值卡");
                        if (payment != null)
                        {
                            return AppConvert.ToString(this.Customer.Money + payment.Amount);
                        }
                    }
                    
                }
            }
            // Refund tickets, tickets without payments or a customer, and tickets with no
            // stored-value payment all print nothing.
            return string.Empty;
        }
        /// <summary>
        /// Works as a pair with GetSaleTicketTitle: both read Title, and IsRejectTicket decides
        /// which of the two placeholders receives it, so at most one of them is non-empty.
        /// </summary>
        [TemplateField("退货反结账单据标题")]
        public string GetRefundTicketTitle()
        {
            if (IsRejectTicket)
            {
                return this.Title;
            }
            return string.Empty;
        }
        [TemplateField("销售单据标题")]
        public string GetSaleTicketTitle()
        {
            if (!IsRejectTicket)
            {
                return this.Title;
            }
            return string.Empty;
        }
        [TemplateField("用户信息")]
        public string FormatAccount()
        {
            return SecurityContext.Account.Account;
        }
        /// <summary>
        /// Returns the ticks of the local clock at the moment the field is formatted, not a time
        /// stored on the ticket, so printing the same ticket twice gives different values.
        /// </summary>
        [TemplateField("消费时间")]
        public string FormatNowTicks()
        {
            return DateTime.Now.Ticks.ToString();
        }

        /// <summary>
        /// Gives the account phone number, or an empty string when there is no account or no
        /// number.
        /// </summary>
        [TemplateField("联系电话")]
        public string FormatUserTel()
        {
            var account = SecurityContext.Account;
            if (account != null)
            {
                if (!string.IsNullOrEmpty(account.Tel))
                {
                    return account.Tel;
                }
            }
            return string.Empty;
        }

        [TemplateField("店址")]
        public string FormatShopAddress()
        {
            return SecurityContext.Account.Address;
        }

        /// <summary>
        /// Gives the member name, masked in the same way as the member phone when phone masking is
        /// on. Masking applies only to names exactly 11 characters long.
        /// </summary>
        [TemplateField("会员姓名", LineVisible = typeof(LineVisibleForCheckCustomer))]
        public string FormatCustomerName()
        {
            if (Customer != null)
            {
                var _configRepository = ObjectsContainer.GetObject<IUserConfigRepository>();
                var _customerName = Customer.Name;
                if (_configRepository.EqualsValue(UserConfigKeys.PhoneNumberMasking, "1")) //是否设置:启用手机号遮蔽
                {
                    if (!string.IsNullOrEmpty(_customerName))
                    {
                        _customerName = _customerName.Length == 11 ? HideInfoHelper.HideSensitiveInfo(_customerName, 3, 4) : _customerName;
                    }
                }
                return _customerName;
            }
            return string.Empty;
        }
        /// <summary>
        /// Gives the member number, passed through HideSensitiveInfo with arguments 0 and 3 when
        /// the member-number masking setting is "1".
        /// </summary>
        [TemplateField("会员号", LineVisible = typeof(LineVisibleForCheckCustomer))]
        public string FormatCustomerNumber()
        {
            if (Customer != null)
            {
                var _configRepository = ObjectsContainer.GetObject<IUserConfigRepository>();
                var _CustomerNumber = Customer.Number;
                if (_configRepository.EqualsValue(UserConfigKeys.CustomerNumberMakeHidden, "1")) //是否设置:启用会员号遮蔽
                {
                    _CustomerNumber = PeltaLin.Infrastructure.Helpers.HideInfoHelper.HideSensitiveInfo(_CustomerNumber, 0, 3);
                }
                return _CustomerNumber;
            }
            return string.Empty;
        }


        /// <summary>
        /// Prints "-" when the member has no category or the category name is empty, and nothing
        /// when there is no member.
        /// </summary>
        [TemplateField("会员等级", LineVisible = typeof(LineVisibleForCheckCustomer))]
        public string FormatCustomerLevel()
        {
            if (Customer != null)
            {
                return string.IsNullOrEmpty(Customer.CustomerCategory?.name) ? "-" : Customer.CustomerCategory.name;
            }
            return string.Empty;
        }
        /// <summary>
        /// Set from outside this class; while it is null, the subsidy field prints nothing.
        /// </summary>
        public decimal? MonthlySubsidyRemainingBalance
        {
            get;
            set;
        }
        [TemplateField("按月补贴剩余余额", LineVisible = typeof(LineVisibleForCheckMonthlySubsidyRemainingBalance))]
        public string FormatMonthlySubsidyRemainingBalance()
        {
            if (MonthlySubsidyRemainingBalance == null)
            {
                return string.Empty;
            }
            else
            {
                // Prints two fixed decimal places, e.g. 12.5 prints "12.50".
                return MonthlySubsidyRemainingBalance.Value.ToString("0.00");
            }
        }
        [TemplateField("余额", LineVisible = typeof(LineVisibleForCheckCustomer))]
        public string FormatCustomerMoney()
        {
            if (Customer != null)
            {
                return AppConvert.ToString(Customer.Money);
            }
            return string.Empty;
        }
        [TemplateField("积分", LineVisible = typeof(LineVisibleForCheckCustomer))]
        [TemplateField("Point", LineVisible = typeof(LineVisibleForCheckCustomer))]
        public string FormatCustomerPoint2()
        {
            if (Customer != null)
            {
                return AppConvert.ToString(Customer.Point);
            }
            return string.Empty;
        }
        [TemplateField("会员地址", LineVisible = typeof(LineVisibleForCheckCustomer))]
        [TemplateField("地址", LineVisible = typeof(LineVisibleForCheckCustomer))]
        public string FormatCustomerAddress()
        {
            if (Customer != null)
            {
                return Customer.Address;
            }
            return string.Empty;
        }

        /// <summary>
        /// Gives the member phone, masked by HideSensitiveInfo with arguments 3 and 4 when the
        /// phone masking setting is "1"; otherwise the number is printed as stored.
        /// </summary>
        [TemplateField("会员电话", LineVisible = typeof(LineVisibleForCheckCustomer))]
        [TemplateField("电话", LineVisible = typeof(LineVisibleForCheckCustomer))]
        public string FormatCustomerTel()
        {
            if (Customer != null)
            {
                var _configRepository = ObjectsContainer.GetObject<IUserConfigRepository>();
                var _customerTel = Customer.Tel;
                if (_configRepository.EqualsValue(UserConfigKeys.PhoneNumberMasking, "1")) //是否设置:启用手机号遮蔽
                {
                    _customerTel = PeltaLin.Infrastructure.Helpers.HideInfoHelper.HideSensitiveInfo(_customerTel, 3, 4);//前三后四遮盖
                }
                return _customerTel;
            }
            return string.Empty;
        }

        /// <summary>
        /// Masks the middle of an 11-character phone number whatever the masking settings are;
        /// numbers of any other length are printed unchanged.
        /// </summary>
        [TemplateField("会员模糊手机号", LineVisible = typeof(LineVisibleForCheckCustomer))]
        [TemplateField("模糊手机号", LineVisible = typeof(LineVisibleForCheckCustomer))]
        public string FormatCustomerVagueTel()
        {
            if (Customer != null && !string.IsNullOrEmpty(Customer.Tel))
            {
                if (Customer.Tel.Length != 11)
                {
                    return Customer.Tel;
                }
                // Replaces the fourth to seventh digits, e.g. 12345678901 becomes 123****8901. An
                // 11-character value that is not all digits does not match and is returned
                // unchanged.
                return Regex.Replace(Customer.Tel, @"(\d{3})\d{4}(\d{4})", "$1****$2");
            }
            return string.Empty;
        }


        /// <summary>
        /// Tells a non-member how much this ticket would save at member prices; members (a Customer
        /// with a non-zero UId) get nothing.
        /// </summary>
        [TemplateField("办会员卡优惠提示")]
        public string FormatVipCardRecomment()
        {
            //单没有会员
            if (Customer == null || Customer.UId == 0)
            {
                decimal allDisc = 0;
                decimal itemDisc = 0;
                // Sums, for each main item (GroupUId at most zero), the positive gap between its
                // promotion price and its member price times its quantity. E.g. 30 against 25 with
                // quantity 2 adds 10, printed as "10.0" by F1. Items whose member price is higher
                // are skipped, not subtracted.
                foreach (var item in TicketItems)
                {
                    //非做法
                    if (item.GroupUId <= 0)
                    {
                        //开会员卡，实体商品没有会员价
                        if (item.CustomerPrice == decimal.Zero)
                        {
                            // A member price of zero means the item has none, so it adds nothing
                            // to the saving.
                            continue;
                        }
                        itemDisc = item.FormatPromotionPrice() - item.CustomerPrice;
                        if (itemDisc > 0)
                        {
                            allDisc += itemDisc * Convert.ToDecimal(item.Qty);
                        } 
                    }
                }

                // Nothing is printed when no item saves money, including a ticket with no items.
                if (allDisc > 0)
                {
                    return string.Format("如果您加入本店会员，此单可为您节省{0}元，更多优惠请咨询服务员", allDisc.ToString("F1"));
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Measures the printed width of a string: ASCII characters count as one column and every
        /// other character counts as two, e.g. two Latin letters plus two Chinese characters give
        /// 6.
        /// </summary>
        private static int CalcWordSize(string str)
        {
            int i = 0;
            for (int j = 0; j < str.Length; j++)
            {
                if (str[j] < 128)
                {
                    i++;
                }
                else
                {
                    i = i + 2;
                }

            }
            return i;
        }
        /// <summary>
        /// Writes the left text and the right text so that the right text ends at column
        /// ticketSize, measuring both with CalcWordSize. No line break is added after the right
        /// text.
        /// </summary>
        private void AppendOrderDiscount(StringBuilder sb, int ticketSize, string left, string right)
        {
            int leftLength = CalcWordSize(left);
            int rightLength = CalcWordSize(right);
            // When the two texts do not fit on one line, the left text gets its own line and the
            // right text is right-aligned on the next. If the right text alone is wider than
            // ticketSize, rn is negative and no spaces are written.
            if ((leftLength + rightLength) > ticketSize)
            {
                sb.Append(left);
                sb.AppendLine();
                int rn = ticketSize - rightLength;
                for (int i = 0; i < rn; i++)
                {
                    sb.Append(' ');
                }
                sb.Append(right);
            }
            else
            {
                sb.Append(left);
                // Fills the gap with spaces; e.g. a width of 32 with left 20 and right 6 leaves 6
                // spaces.
                int rn = ticketSize - leftLength - rightLength;
                for (int i = 0; i < rn; i++)
                {
                    sb.Append(' ');
                }
                sb.Append(right);
            }
        }


        /// <summary>
        /// Lists order-level discounts one line per entry, with the activity name and count on the
        /// left and the signed amount at the right edge. Income-type entries go to
        /// FormatOrderPaymentDiscount instead, and IsMeituanSource tickets return null.
        /// </summary>
        [TemplateField("订单优惠")]
        public string FormatOrderDiscount()
        {
            if (IsMeituanSource)
            {
                return null;
            }
            if (this.DiscountDetails != null && this.DiscountDetails.Count > 0)
            {
                // A lone rounding entry (activityType 29) is not printed; when other entries are
                // present, the rounding entry is printed like the rest.
                if (this.DiscountDetails.Count == 1 && this.DiscountDetails[0].activityType == 29) //只有一个圆整，则不生效
                {
                    return string.Empty;
                }

                int ticketSize = this.TicketPrintSize;
                StringBuilder sb = new StringBuilder();
                foreach (var item in this.DiscountDetails)
                {
                    if (item.isOpenIncome) //收益优惠不打印
                    {
                        continue;
                    }
                    // The line break goes before each entry because AppendOrderDiscount ends
                    // without one, so the result starts with a line break.
                    sb.AppendLine();
                    string discountText = item.activityName;//activityType == BasicTicketDiscount(22)基础折扣
                    // For the basic discount (type 22), Chinese-food mode appends TotalDicount as
                    // a percentage and other modes append the discount's share of totalAmount.
                    // E.g. 5 off 50 gives 0.1, which P2 shows as 10.00% in the current culture's
                    // format.
                    if (item.activityType == 22)
                    {
                        if (PosClientContext.IsChineseFood) //中餐改为折
                        {
                            discountText = string.Format("{0}({1}%)", discountText, TotalDicount);
                        }
                        else
                        {
                            // Skipping a zero totalAmount avoids dividing by zero; in that case
                            // only the name is shown.
                            if (this.totalAmount > 0)//海外英文按金额占比
                            {
                                discountText = discountText + ((item.discountTotalAmount ?? 0) / this.totalAmount).ToString("P2");
                            }
                        }
                    }

                    string left = string.Format("  【{0}】×{1}", discountText, item.discountTimes ?? 0);
                    string right = null;
                    // Negative amounts from rounding up are printed with "+" and their absolute
                    // value; others get "-". A null amount fails this test and prints as "-" with
                    // zero.
                    if (item.discountTotalAmount < 0)
                    {
                        //圆整后，带+号
                        right = "+" + AppConvert.ToMoney(-item.discountTotalAmount ?? Decimal.Zero, false);
                    }
                    else
                    {
                        right = "-" + AppConvert.ToMoney(item.discountTotalAmount ?? Decimal.Zero, false);
                    }
                    AppendOrderDiscount(sb, ticketSize, left, right);
                }
                return sb.ToString();
            }

            return string.Empty;
        }

        /// <summary>
        /// Turns only the income-type discount entries into payment rows. The list is empty when
        /// there are none, and null for IsMeituanSource tickets.
        /// </summary>
        [TemplateList("支付优惠明细")]
        public List<TicketPaymentTemp> FormatOrderPaymentDiscount()
        {
            if (IsMeituanSource)
            {
                return null;
            }
            List<TicketPaymentTemp> result = new List<TicketPaymentTemp>();
            if (this.DiscountDetails != null && this.DiscountDetails.Count > 0)
            {
                foreach (var item in this.DiscountDetails)
                {
                    if (item.isOpenIncome) //收益优惠打印到支付优惠明细里
                    {
                        TicketPaymentTemp ticketPaymentTemp = new TicketPaymentTemp();
                        ticketPaymentTemp.Name = item.activityName;
                        // A missing count stays null instead of becoming zero, while a missing
                        // amount becomes zero.
                        ticketPaymentTemp.Quantity = item.discountTimes == null ? null : (decimal?)item.discountTimes;
                        ticketPaymentTemp.Amount = item.discountTotalAmount ?? Decimal.Zero;
                        result.Add(ticketPaymentTemp);
                    }
                }
            }
            return result;
        }

        [TemplateField("美团外卖一维码")]
        [TemplateField("美团订单一维码")]
        [TemplateField("外卖出餐一维码")]
        public string FormatWaimaiPrintCode()
        {
            return GetWaimaiPrintCode();
        }

        /// <summary>
        /// Gives the invoice title of the web order, printed only when the order is marked invoiced
        /// (HasInvoiced 1) and the title is non-empty. FormatSocketOrderTax applies the same rule
        /// to the taxpayer ID.
        /// </summary>
        [TemplateField("网单发票抬头")]
        public string FormatSocketOrderInvoice()
        {
            if (socketOrder != null && socketOrder.HasInvoiced == 1 && !string.IsNullOrEmpty(socketOrder.InvoiceTitle))
            {
                return socketOrder.InvoiceTitle;
            }
            return string.Empty;
        }

        [TemplateField("网单发票税号")]
        public string FormatSocketOrderTax()
        {
            if (socketOrder != null && socketOrder.HasInvoiced == 1 && !string.IsNullOrEmpty(socketOrder.TaxpayerId))
            {
                return socketOrder.TaxpayerId;
            }
            return string.Empty;
        }

        /// <summary>
        /// Gives the delivery platform text. The special edition prints "POS" when no web order is
        /// found and otherwise maps the order's source and delivery type; other editions return
        /// null when there is no order.
        /// </summary>
        [TemplateField("外卖平台")]
        public string FormatOrderPlatform()
        {
            // Reuses the socket order the ticket holds, or else looks one up by webOrderNo.
            var _socketOrder = (this.socketOrder != null ? this.socketOrder : SocketOrderServiceBase.GetSocketOrderByOrderNo(webOrderNo));
            if (PosClientContext.ApplicationEdition == "PC_POS_Special_DQ")
            {
                if (_socketOrder == null)
                {
                    return "POS";
                }
                return TemplateFieldDataManager.GetOrderPlatform_DQ(_socketOrder.OrderSource, _socketOrder.DeliveryType);
            }
            if (_socketOrder != null)
            {
                return TemplateFieldDataManager.GetOrderPlatform(_socketOrder);
            }
            return null;
        }

        [TemplateField("挂账账户名")]
        public string FormatConsumerName()
        {
            return Convert.ToString(GetValue("挂账账户名"));
        }

        /// <summary>
        /// Convert.ToDecimal turns a null value into 0.
        /// </summary>
        [TemplateField("已挂账金额")]
        public decimal FormatConsumerUsedAmount()
        {
            return Convert.ToDecimal(GetValue("已挂账金额"));
        }

        /// <summary>
        /// Returns the section heading text only when a stored-value usage log exists, so the
        /// heading disappears otherwise.
        /// </summary>
        [TemplateField("储值卡支付明细")]
        public string CustomerBalanceShow
        {
            get
            {
                if (this.CustomerBalanceUsedLog != null)
                {
                    return "储值卡支付明细";
                }
                return string.Empty;
            }
        }
        /// <summary>
        /// IsMeituanSource tickets always read null here, which makes every balance field below
        /// print zero and the heading above print nothing.
        /// </summary>
        public CustomerBalanceUsedLog CustomerBalanceUsedLog
        {
            get
            {
                if (this.IsMeituanSource)
                {
                    return null;
                }
                return this.customerBalanceUsedLog;
            }
            set
            {
                this.customerBalanceUsedLog = value;
            }
        }
        /// <summary>
        /// This and the following balance fields read the matching value of the usage log, falling
        /// back to zero when there is no log or the value is null. The attribute names the currency
        /// print format resource.
        /// </summary>
        [TemplateField("本次支付卡余额", FormatResx = "PrintFormat_Currency")]
        public decimal usedMoney
        {
            get
            {
                return CustomerBalanceUsedLog?.usedMoney ?? Decimal.Zero;
            }
        }
        [TemplateField("本次支付赠金", FormatResx = "PrintFormat_Currency")]
        public decimal usedGiftMoney
        {
            get
            {
                return CustomerBalanceUsedLog?.usedGiftMoney ?? Decimal.Zero;
            }
        }
        [TemplateField("本次支付本金", FormatResx = "PrintFormat_Currency")]
        public decimal usedCustomerMoney
        {
            get
            {
                return CustomerBalanceUsedLog?.usedCustomerMoney ?? Decimal.Zero;
            }
        }
        [TemplateField("支付后卡余额", FormatResx = "PrintFormat_Currency")]
        public decimal afterUsedMoney
        {
            get
            {
                return CustomerBalanceUsedLog?.afterUsedMoney ?? Decimal.Zero;
            }
        }
        [TemplateField("支付后赠金", FormatResx = "PrintFormat_Currency")]
        public decimal afterUsedGiftMoney
        {
            get
            {
                return CustomerBalanceUsedLog?.afterUsedGiftMoney ?? Decimal.Zero;
            }
        }
        [TemplateField("支付后本金", FormatResx = "PrintFormat_Currency")]
        public decimal afterCustomerMoney
        {
            get
            {
                return CustomerBalanceUsedLog?.afterCustomerMoney ?? Decimal.Zero;
            }
        }
        [TemplateField("支付前卡余额", FormatResx = "PrintFormat_Currency")]
        public decimal beforeUsedMoney
        {
            get
            {
                return CustomerBalanceUsedLog?.beforeUsedMoney ?? Decimal.Zero;
            }
        }
        [TemplateField("支付前赠金", FormatResx = "PrintFormat_Currency")]
        public decimal beforeUsedGiftMoney
        {
            get
            {
                return CustomerBalanceUsedLog?.beforeUsedGiftMoney ?? Decimal.Zero;
            }
        }
        [TemplateField("支付前本金", FormatResx = "PrintFormat_Currency")]
        public decimal beforeCustomerMoney
        {
            get
            {
                return CustomerBalanceUsedLog?.beforeCustomerMoney ?? Decimal.Zero;
            }
        }

        /// <summary>
        /// Follows the same rule as CustomerBalanceUsedLog: IsMeituanSource tickets read null.
        /// </summary>
        public List<ShoppingCardUsage> ShoppingCardUsageLogs
        {
            get
            {
                if (this.IsMeituanSource)
                {
                    return null;
                }
                return this.shoppingCardUsageLogs;
            }
            set
            {
                this.shoppingCardUsageLogs = value;
            }
        }

        /// <summary>
        /// Copies each shopping card usage entry into a template row with its used, before and
        /// after balances. Returns an empty list, never null, when there are no entries.
        /// </summary>
        [TemplateList("购物卡支付明细")]
        public List<ShoppingCardUsageTemp> FormatShoppingCardUsageList()
        {
            var result = new List<ShoppingCardUsageTemp>();
            if (this.ShoppingCardUsageLogs == null || this.ShoppingCardUsageLogs.Count == 0)
            {
                return result;
            }
            foreach (var item in this.ShoppingCardUsageLogs)
            {
                ShoppingCardUsageTemp shoppingCardUsageTemp = new ShoppingCardUsageTemp()
                {
                    UseBalance = item.useBalance,
                    UseGiftBalance = item.useGiftBalance,
                    AfterUseBalance = item.afterUsedBalance,
                    AfterUseGiftBalance = item.afterUsedGiftBalance,
                    BeforeUseBalance = item.beforeUsedBalance,
                    BeforeUseGiftBalance = item.beforeUsedGiftBalance,
                };
                result.Add(shoppingCardUsageTemp);
            }
            return result;
        }

        /// <summary>
        /// Gives the daily sequence number of the web order, or null when the ticket holds no
        /// socket order.
        /// </summary>
        [TemplateField("派单序号", LineVisible = typeof(LineVisibleForDaySeq))]
        public string DaySeq
        {
            get
            {
                return socketOrder?.daySeq;
            }
        }
    }
}
