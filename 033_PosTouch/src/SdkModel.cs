/*
 * Data shapes for the cashier daily hand-in summary exchanged with the SDK. CashiserSummaries
 * gathers totals, counts and per-method breakdown lists; SdkDailyCashiserSummaries wraps it as a
 * JsonResult payload; and the two submit classes carry the period, store credentials and cash
 * hand-in record back. Most classes only store values. The logic sits in three ToString overrides,
 * which turn payment method codes and order sources into display text. CustomPaymethodTotalAmount
 * maps fixed codes to built-in labels and falls back to a CustomPaymethodService lookup, while the
 * order item summary joins per-source amounts into one line.
 */
using System;
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PosTouch
{
    /// <summary>
    /// All totals for one cashier and period in a single object, used as the data payload of
    /// SdkDailyCashiserSummaries and inside SdkSubmitDailyCashiserSummaries. Scalar totals default
    /// to 0 and every list stays null until assigned.
    /// </summary>
    [Serializable]
    internal class CashiserSummaries
    {
        /// <summary>
        /// Period bounds of the summary; the submit classes and the cash hand-in record each carry
        /// their own startDate and endDate beside this pair.
        /// </summary>
        public DateTime startDate { set; get; }
        public DateTime endDate { set; get; }
        /// <summary>
        /// 收银员Uid 用于搜索后指定日交领款数据统计
        /// </summary>
        public long cashierUid { set; get; }
        /// <summary>
        /// 操作员名字
        /// </summary>
        public string cashierName { set; get; }
        /// <summary>
        /// 总数量
        /// </summary>
        public decimal totalQuantity { set; get; }
        /// <summary>
        /// 总销售金额
        /// </summary>
        public decimal totalAmount { set; get; }
        /// <summary>
        /// 总利润
        /// </summary>
        public decimal totalProfit { set; get; }
        /// <summary>
        /// 现金付款合计
        /// </summary>
        public decimal totalAmountCash { set; get; }
        /// <summary>
        /// 刷卡交易额
        /// </summary>
        public decimal totalAmountCard { set; get; }
        /// <summary>
        /// 储蓄卡交易额
        /// </summary>
        public decimal totalAmountSavingCard { set; get; }
        /// <summary>
        /// 网络订单交易额
        /// </summary>
        public decimal totalAmountWebOrder { set; get; }
        /// <summary>
        /// 网络充值会员余额
        /// </summary>
        public decimal totalRechargeMoney { set; get; }
        /// <summary>
        /// 会员赠送金额
        /// </summary>
        public decimal totalGiftMoney { set; get; }
        /// <summary>
        /// 套餐产品刷卡总消费
        /// </summary>
        public decimal totalAmountPassProduct { set; get; }
        /// <summary>
        /// 退款销售总额
        /// </summary>
        public decimal refundTotalAmount { set; get; }
        /// <summary>
        /// 自定义付款模式总额
        /// </summary>
        public List<CustomPaymethodTotalAmount> customPaymethodTotalAmounts { set; get; }
        /// <summary>
        /// 自定义付款模式充值总额
        /// </summary>
        public List<PaymentSummary> rechargeAmountList { set; get; }

        /// <summary>
        /// 堂食订单数量
        /// </summary>
        public int inStoreTicketCount { set; get; }
        /// <summary>
        /// 外卖订单数量
        /// </summary>
        public int outStoreTicketCount { set; get; }
        /// <summary>
        /// 堂食消费额
        /// </summary>
        public decimal inStoreSpendTotalAmount { set; get; }
        /// <summary>
        /// 堂食已付款人数(排除服务费)
        /// </summary>
        public int inStorePeopleCount { set; get; }
        /// <summary>
        /// 堂食人均消费额
        /// </summary>
        public decimal inStoreAverageSpend { set; get; }
        /// <summary>
        /// 购买次卡金额
        /// </summary>
        public decimal buyPassProductTotalAmount{ set; get; }
        /// <summary>
        /// 购买次卡次数
        /// </summary>
        public int buyPassProductTimes { set; get; }
        /// <summary>
        /// 次卡消耗次数总和
        /// </summary>
        public int delPassProductTimes { set; get; }
        /// <summary>
        /// 充值购物卡金额
        /// </summary>
        public decimal totalRechargeShoppingCardMoney { set; get; }
        /// <summary>
        /// 送购物卡金额
        /// </summary>
        public decimal totalGiftShoppingCardMoney { set; get; }
        /// <summary>
        /// 收定金汇总
        /// </summary>
        public List<AppointmentPrepayIncome> appointmentPrepayIncomeSummaryList{ set; get; }
        /// <summary>
        /// 退定金汇总
        /// </summary>
        public List<AppointmentPrepayIncome> appointmentPrepayRefundSummaryList{ set; get; }
        /// <summary>
        /// 款项汇总  
        /// </summary>
        public List<paymethodSummary> paymethodSummary { get; set; }
        /// <summary>
        /// 折扣汇总
        /// </summary>
        public List<discountSummary> discountSummaryList { get; set; }
        /// <summary>
        /// 冲正次数
        /// </summary>
        public int reverseTimes { get; set; }
        /// <summary>
        /// 冲正金额
        /// </summary>
        public decimal reverseTotalAmount { get; set; }
        /// <summary>
        /// 销售单数
        /// </summary>
        public int sellTicketQuantity { get; set; }
        /// <summary>
        /// 销售单金额
        /// </summary>
        public decimal sellTicketTotalAmount { get; set; }
        /// <summary>
        /// 退货单数
        /// </summary>
        public int sellReturnTicketQuantity { get; set; }
        /// <summary>
        /// 退货单金额
        /// </summary>
        public decimal sellReturnTicketTotalAmount { get; set; }
        /// <summary>
        /// 网单单数(经营数据)
        /// </summary>
        public int webOrderTicketQuqntity { get; set; }
        /// <summary>
        /// 网单金额
        /// </summary>
        public decimal webOrderTicketTotalAmount { get; set; }
        /// <summary>
        /// 充值会员余额次数
        /// </summary>
        public int rechargeGiftCustomerBalanceTimes { get; set; }
        /// <summary>
        /// 充值购物卡次数
        /// </summary>
        public int rechargeShoppongCardTimes { get; set; }
        /// <summary>
        /// 销售单原价
        /// </summary>
        public decimal sellTicketOriginalTotalAmount { get; set; }
        /// <summary>
        /// 退货单原价
        /// </summary>
        public decimal sellReturnTicketOriginalTotalAmount { get; set; }
        /// <summary>
        /// 预约订单明细
        /// </summary>
        public List<TicketPaymentStatistic> appointmentTicketPaymentSummary { get; set; }
        /// <summary>
        /// 销售服务费
        /// </summary>
        public decimal sellTicketTotalServiceFee { get; set; }
        /// <summary>
        /// 销售退回服务费
        /// </summary>
        public decimal sellReturnTicketTotalServiceFee { get; set; }
        /// <summary>
        /// 服务费=销售服务费+退货服务费
        /// </summary>
        public decimal ticketTotalServiceFee { get; set; }
        /// <summary>
        /// 销售明细餐盒费
        /// </summary>
        public decimal sellTicketTotalMealFee { get; set; }
        /// <summary>
        /// 销售退回餐盒费
        /// </summary>
        public decimal sellReturnTicketTotalMealFee { get; set; }
        /// <summary>
        /// 餐盒费=销售明细餐盒费+退货餐盒费
        /// </summary>
        public decimal ticketTotalMealFee { get; set; }
        /// <summary>
        /// 销售退回的自营的堂食的使用了定金的订单的开台费
        /// </summary>
        public decimal sellReturnTotalCoverChargeOrign { get; set; }
        /// <summary>
        /// 自营的堂食的使用了定金的订单的开台费
        /// </summary>
        public decimal ticketTotalCoverChargeOrign { get; set; }
        /// <summary>
        /// 客户提升
        /// </summary>
        public List<PaymentSummary> customerPayUpgradeSummaryPayments { get; set; }
        /// <summary>
        /// 客户提升（新）
        /// </summary>
        public List<PaymentSummary> customerPayUpgradeSummaryPaymentsV2 { get; set; }
        /// <summary>
        /// 礼包
        /// </summary>
        public List<PaymentSummary> giftPackageSummaryPayments { get; set; }
        /// <summary>
        /// 激活预付卡
        /// </summary>
        public List<PaymentSummary> prepaidCardActivateSummaryPayments { get; set; }
        /// <summary>
        /// 购买次卡
        /// </summary>
        public List<PaymentSummary> buyPassProductSummaryPayments { get; set; }
        /// <summary>
        /// 充值购物卡
        /// </summary>
        public List<PaymentSummary> rechargeShoppingCardPaymentSummaries { get; set; }
        /// <summary>
        /// 退次卡
        /// </summary>
        public List<PaymentSummary> refundPassProductSummaryPayments { get; set; }
        /// <summary>
        /// 挂账还款
        /// </summary>
        public List<DebtSubjectInfo> debtSubjectTotalDebetAmounts { get; set; }
        /// <summary>
        /// 挂账消费
        /// </summary>
        public List<DebtSubjectInfo> debtSubjectTotalRechargeAmounts { get; set; }
        /// <summary>
        /// 挂账线下退款
        /// </summary>
        public List<DebtSubjectInfo> debtSubjectTotalRefundAmounts { get; set; }

        /// <summary>
        /// Another PaymentSummary list; each entry pairs a payMethodCode with a totalAmount and
        /// optional counts, like the other per-method breakdowns in this class.
        /// </summary>
        public List<PaymentSummary> debtOrderRefundSummaryPayments { get; set; }
        #region 卡券统计线下数据
        /// <summary>
        /// 美团本期核销关闭统计
        /// </summary>
        public List<MeituanOrObbevanCoupon> meituanCouponCancelStaticsList { get; set; }
        /// <summary>
        /// 美团本期核销使用统计
        /// </summary>
        public List<MeituanOrObbevanCoupon> meituanCouponUsageStaticsList { get; set; }
        /// <summary>
        /// 抖音本期核销使用统计
        /// </summary>
        public List<MeituanOrObbevanCoupon> obbevanCouponUsageStaticsList { get; set; }
        #endregion
        #region VIP折扣会员付款、领劵新增支付统计
        /// <summary>
        /// Same PaymentSummary row shape, kept in its own region.
        /// </summary>
        public List<PaymentSummary> customerPrivilegeSummaryPayments { get; set; }
        #endregion
        #region 平台卡券售卖统计
        /// <summary>
        /// Same PaymentSummary row shape as the neighbouring breakdowns, kept separate in its own
        /// region.
        /// </summary>
        public List<PaymentSummary> couponOrderSummaryPayments { get; set; }
        #endregion
        /// <summary>
        /// 应交款
        /// </summary>
        public decimal requierHandInCashAmount { get; set; }
        /// <summary>
        /// 次卡消费统计(限就餐卡)
        /// </summary>
        public DiningCardTicketStatics diningCardTicketStatics { get; set; }
        /// <summary>
        /// 储值消费统计
        /// </summary>
        public CustomerMoneyUsedStatistic customerMoneyUsedStatistic { get; set; }
    }
    /// <summary>
    /// 挂账科目信息
    /// </summary>
    [Serializable]
    internal class DebtSubjectInfo
    {
        /// <summary>
        /// 欠款金额
        /// </summary>
        public decimal amountInArrear { get; set; }
        /// <summary>
        /// 科目名字
        /// </summary>
        public string subjectName { get; set; }
        /// <summary>
        /// 科目uid
        /// </summary>
        public long subjectUid { get; set; }
        /// <summary>
        /// 科目ID
        /// </summary>
        public long subjectUserId { get; set; }
        /// <summary>
        /// 挂账总额
        /// </summary>
        public decimal totalDebtAmount { get; set; }
        /// <summary>
        /// 挂账还款金额
        /// </summary>
        public decimal totalRechargeAmount { get; set; }
        /// <summary>
        /// 挂账线下退款金额
        /// </summary>
        public decimal totalRefundAmount { get; set; }
        /// <summary>
        /// 挂账账户余额
        /// </summary>
        public decimal accountBalance { get; set; }
        /// <summary>
        /// 挂账退款金额总额
        /// </summary>
        public decimal totalRefundDiscountAmount { get; set; }
    }
    /// <summary>
    /// sdk功能部分 收银员日交领款统计结果
    /// </summary>
    [Serializable]
    internal class SdkDailyCashiserSummaries : JsonResult
    {
        /// <summary>
        /// Typed payload of the JsonResult; it stays null unless a summary is assigned.
        /// </summary>
        public CashiserSummaries data { get; set; }
    }
    /// <summary>
    /// 领款统计提交参数
    /// </summary>
    [Serializable]
    internal class SdkSubmitDailyCashiserSummaries
    {
        /// <summary>
        /// The full summary travels together with the period, the store credentials and the cash
        /// hand-in record.
        /// </summary>
        public CashiserSummaries data { get; set; }
        public DateTime startDate { get; set; }
        public DateTime endDate { get; set; }
        public string account { get; set; }
        public string password { get; set; }
        public string number { get; set; }
        public CashierDailySummaryCashHandInDto cashHandInDto { get; set; }
    }
    /// <summary>
    /// 领款统计提交参数
    /// </summary>
    [Serializable]
    internal class SdkSubmitDailyCashiserSummariesNew
    {
        /// <summary>
        /// Variant of the submit parameters that omits the embedded summary and identifies the
        /// cashier by cashierUid instead.
        /// </summary>
        public DateTime startDate { get; set; }
        public DateTime endDate { get; set; }
        public string account { get; set; }
        public string password { get; set; }
        public string number { get; set; }
        public long cashierUid { get; set; }
        public CashierDailySummaryCashHandInDto cashHandInDto { get; set; }
    }
    /// <summary>
    /// 现金交款数据
    /// </summary>
    [Serializable]
    internal class CashierDailySummaryCashHandInDto
    {
        /// <summary>
        /// uid of the hand-in record itself, separate from the cashierUid carried by each item.
        /// </summary>
        public long uid { get; set; }
        public DateTime startDate { get; set; }
        public DateTime endDate { get; set; }
        /// <summary>
        /// The required amount sits here while the items list holds individual pay-ins; nothing in
        /// this class checks that the two agree.
        /// </summary>
        public decimal requireHandInAmount { get; set; }
        public List<CashHandInPayItem> items { get; set; }
    }
    /// <summary>
    /// 现金交款
    /// </summary>
    [Serializable]
    internal class CashHandInPayItem
    {
        /// <summary>
        /// Each pay-in has its own uid, time and cashier, so one hand-in record can hold several
        /// items.
        /// </summary>
        public long uid { get; set; }
        public DateTime payDateTime { get; set; }
        public long cashierUid { get; set; }

        public decimal payInAmount { get; set; }
        /// <summary>
        /// Payment method as an integer code; externalOrderNo and localOrderNo are plain strings
        /// with no checks here.
        /// </summary>
        public int paymethodCode { get; set; }
        public string externalOrderNo { get; set; }
        public string localOrderNo { get; set; }
    }
    /// <summary>
    /// 自定义支付模式总额
    /// </summary>
    [Serializable]
    internal class CustomPaymethodTotalAmount
    {
        /// <summary>
        /// 支付方式Code
        /// </summary>
        public int payMethodCode { get; set; }
        /// <summary>
        /// 合计
        /// </summary>
        public decimal totalAmount { get; set; }

        /// <summary>
        /// Builds one display entry: label, colon, formatted amount, then the list mark 、. Entries
        /// can therefore be appended one after another. The switch picks the label from
        /// payMethodCode.
        /// </summary>
        public override string ToString()
        {
            System.Text.StringBuilder strBuilder = new System.Text.StringBuilder();
            //判断支付模式
            switch (payMethodCode)
            {
                #region 系统固有支付模式
                // Several codes share one label. 8, 11 and 15 all print the same built-in name, as
                // do 13, 14 and 17, and the negative codes in this block are fixed labels as well.
                case 8:
                case 11:
                case 15:
                    strBuilder.Append("支付宝");
                    break;
                case 12:
                    strBuilder.Append("京东支付");
                    break;
                case 13:
                case 14:
                case 17:
                    strBuilder.Append("微支付");
                    break;
                case 19:
                    strBuilder.Append("购物卡");
                    break;
                case 48:
                    strBuilder.Append("预付卡");
                    break;
                case 54:
                    strBuilder.Append("预定金");
                    break;
                case -201:
                    strBuilder.Append("代金券");
                    break;
                case -31:
                    strBuilder.Append("收钱吧支付宝主扫");
                    break;
                case -32:
                    strBuilder.Append("收钱吧支付宝被扫");
                    break;
                case -33:
                    strBuilder.Append("收钱吧微信主扫");
                    break;
                case -34:
                    strBuilder.Append("收钱吧微信被扫");
                    break;
                #endregion
                #region 自定义支付
                // Any code not listed above is treated as a user-defined method, and its Name is
                // looked up through CustomPaymethodService with the same code.
                default:
                    CustomPaymethod customPaymethod = PosTouch.DAL.CustomPaymethodService.GetCustomPaymethodByCode(payMethodCode);
                    strBuilder.Append(customPaymethod.Name);
                    break;
                    #endregion
            }
            //金额拼接
            strBuilder.Append(":");
            // AppConvert.ToString receives totalAmount and the argument 1000 as given. The
            // trailing 、 is added after every entry, so for code 12 the result reads label, colon,
            // the formatted amount, then 、.
            strBuilder.Append(AppConvert.ToString(totalAmount, 1000));
            strBuilder.Append("、");
            return strBuilder.ToString();
        }
    }
    /// <summary>
    /// 预约收到的定金
    /// </summary>
    [Serializable]
    internal class AppointmentPrepayIncome
    {
        /// <summary>
        /// 预约数量
        /// </summary>
        public int appointmentNums { get; set; }
        /// <summary>
        /// 收款方式
        /// </summary>
        public int payMethodCode { get; set; }
        /// <summary>
        /// 预约预付款总额
        /// </summary>
        public decimal totalPrepayAount { get; set; }
        /// <summary>
        /// 定金支付方式标题
        /// </summary>
        public string payMethodName { get; set; }
    }

    /// <summary>
    /// JsonResult whose data is a list of per-source amounts, which ToString renders as one line.
    /// </summary>
    [Serializable]
    internal class SDKProductOrderItemAmountDailySummaryReuslt : JsonResult
    {
        /// <summary>
        /// Per-source amount rows; when this is null or empty, ToString returns an empty string.
        /// </summary>
        public List<SDKProductOrderItemAmountDailySummary> data { get; set; }

        /// <summary>
        /// Joins each row's text with the full-width semicolon ；. For example, a self-run row with
        /// 3 and a MEITUAN_WAIMAI row with 2 give two labelled pieces with one ； between them.
        /// </summary>
        public override string ToString()
        {
            if (data == null || data.Count == 0)
            {
                return "";
            }
            var sb = new System.Text.StringBuilder();
            foreach (var item in data)
            {
                // The separator is added only once something has been written, so the result never
                // starts with ；, and an empty item text at the start adds nothing.
                if (sb.Length > 0)
                {
                    sb.Append("；");
                }
                sb.Append(item.ToString());
            }
            return sb.ToString();
        }
    }

    /// <summary>
    /// One amount per order source; amountCount is a decimal and is printed with default formatting
    /// in ToString.
    /// </summary>
    [Serializable]
    internal class SDKProductOrderItemAmountDailySummary
    {
        /// <summary>
        /// count
        /// </summary>
        public decimal amountCount { get; set; }
        /// <summary>
        /// MEITUAN_WAIMAI KOUBEI_WAIMAI BAIDU_WAIMAI ELEME_WAIMAI ELEBE_WAIMAI OBBEVAN_WAIMAI
        /// </summary>
        public string orderSource { get; set; }

        /// <summary>
        /// Maps orderSource to a label followed by amountCount; a null or empty source is labelled
        /// as the store's own orders.
        /// </summary>
        public override string ToString()
        {
            if (string.IsNullOrEmpty(orderSource))
            {
                return $"自营：{amountCount}";
            }
            else if (orderSource == "MEITUAN_WAIMAI")
            {
                return $"美团：{amountCount}";
            }
            else if (orderSource == "KOUBEI_WAIMAI")
            {
                return $"口碑：{amountCount}";
            }
            else if (orderSource == "BAIDU_WAIMAI")
            {
                return $"百度外卖：{amountCount}";
            }
            else if (orderSource == "ELEME_WAIMAI")
            {
                return $"饿了么：{amountCount}";
            }
            else if (orderSource == "ELEBE_WAIMAI")
            {
                return $"饿百零售：{amountCount}";
            }
            else if (orderSource == "OBBEVAN_WAIMAI")
            {
                return $"抖音（随心团）：{amountCount}";
            }
            // Any other source yields an empty string, including a differently cased spelling such
            // as meituan_waimai, because each comparison is an exact string match.
            return string.Empty;
        }
    }
    /// <summary>
    /// 款项汇总
    /// </summary>
    internal class paymethodSummary
    {
        /// <summary>
        /// Plain backing field; the property adds no checks, so any int is kept as given.
        /// </summary>
        private int _payMethodCode;
        /// <summary>
        /// 收款方式 前期版本用Int
        /// </summary>
        public int payMethodCode
        {
            get { return _payMethodCode; }
            set { _payMethodCode = value; }
        }
        /// <summary>
        /// 给SDK数据统计的收款方式 把之前的Int换成字符串
        /// </summary>
        public string payMethodCodeStr { get; set; }
        /// <summary>
        /// 收款方式名字
        /// </summary>
        public string payMethodName { get; set; }
        /// <summary>
        /// 退货单数量
        /// </summary>
        public int sellReturnTicketQuantity { get; set; }
        /// <summary>
        /// 退货总金额
        /// </summary>
        public decimal sellReturnTotalAmount { get; set; }
        /// <summary>
        /// 销售单数量
        /// </summary>
        public int sellTicketQuantity { get; set; }
        /// <summary>
        /// 销售单总金额
        /// </summary>
        public decimal sellTotalAmount { get; set; }
    }

    /// <summary>
    /// Discount totals described by discountRuleUid together with sellType. The rule is identified
    /// both by uid and by discountRuleUserId, and its name is carried for display.
    /// </summary>
    [Serializable]
    internal class discountSummary
    {
        /// <summary>
        /// 销售单数量
        /// </summary>
        public int ticketQuantity { get; set; }

        /// <summary>
        /// 折扣类型
        /// </summary>
        public int discountType { get; set; }

        /// <summary>
        /// 折扣方案Uid
        /// </summary>
        public long discountRuleUid { get; set; }

        /// <summary>
        /// 折扣总金额
        /// </summary>
        public decimal totalDiscountAmount { get; set; }

        /// <summary>
        /// 销售类型 0 是销售 1是退货
        /// </summary>
        public int sellType { get; set; }
        /// <summary>
        /// 折扣方案ID
        /// </summary>
        public long discountRuleUserId { get; set; }
        /// <summary>
        /// 折扣方案名称
        /// </summary>
        public string discountRuleName { get; set; }
    }
    /// <summary>
    /// Row type shared by the many per-method breakdown lists in CashiserSummaries. timesCount and
    /// refundTimesCount are nullable, so an absent count stays null instead of reading as 0, and
    /// payMethodName stays null unless supplied.
    /// </summary>
    [Serializable]
    internal class PaymentSummary
    {
        /// <summary>
        /// 支付方式Code
        /// </summary>
        public int payMethodCode { get; set; }
        /// <summary>
        /// 金额
        /// </summary>
        public decimal totalAmount { get; set; }
        /// <summary>
        /// 枚举IsIncomeStatics
        /// </summary>
        public int isIncome { get; set; }
        /// <summary>
        /// 笔数
        /// </summary>
        public int? timesCount { get; set; }
        /// <summary>
        /// 退款笔数
        /// </summary>
        public int? refundTimesCount { get; set; }
        /// <summary>
        /// 支付方式名称
        /// </summary>
        public string payMethodName { get; set; } = null;
    }
    /// <summary>
    /// Carries the same payMethodCode, isIncome and totalAmount as PaymentSummary, without the
    /// counts or the name.
    /// </summary>
    [Serializable]
    internal class RefundPassProductSummaryPayment
    {
        /// <summary>
        /// 支付方式Code
        /// </summary>
        public int payMethodCode { get; set; }
        /// <summary>
        /// 枚举IsIncomeStatics
        /// </summary>
        public int isIncome { get; set; }
        /// <summary>
        /// 金额
        /// </summary>
        public decimal totalAmount { get; set; }
    }
    /// <summary>
    /// ticketQuantity is declared decimal, like the amount beside it.
    /// </summary>
    [Serializable]
    internal class DiningCardTicketStatics
    {
        public decimal ticketQuantity { get; set; }
        public decimal diningCardTicketTotalAmount { get; set; }
    }

    /// <summary>
    /// Both totals are nullable, so a missing value stays null and can be told apart from a zero
    /// total.
    /// </summary>
    [Serializable]
    internal class CustomerMoneyUsedStatistic
    {
        public decimal? totalUsedMoney { get; set; }
        public decimal? totalUsedGiftMoney { get; set; }
    }
    /// <summary>
    /// payMethodCode is a string here, unlike the int codes elsewhere in this file, and totalAmount
    /// is a double. isAmountStaticsFromTicket starts as true and stays so unless the incoming data
    /// sets it.
    /// </summary>
    [Serializable]
    internal class TicketPaymentStatistic
    {
        /// <summary>
        /// 支付方式
        /// </summary>
        public string payMethodCode { get; set; }
        /// <summary>
        /// 总金额
        /// </summary>
        public double totalAmount { get; set; }
        /// <summary>
        /// 是否收入
        /// </summary>
        public bool isSellType { get; set; }
        /// <summary>
        /// 数量
        /// </summary>
        public int ticketQuantity { get; set; }
        /// <summary>
        /// 是否是通过订单金额统计的
        /// </summary>
        public bool isAmountStaticsFromTicket { get; set; } = true;
    }

    /// <summary>
    /// 美团，抖音优惠卷明细
    /// </summary>
    [Serializable]
    internal class MeituanOrObbevanCoupon
    {
        /// <summary>
        /// 关闭的数量
        /// </summary>
        public int cancelQuantity { get; set; }
        /// <summary>
        /// 产生的数量
        /// </summary>
        public int useQuantity { get; set; }
        /// <summary>
        /// 名字
        /// </summary>
        public string couponName { get; set; }
        /// <summary>
        /// poscloud-customerpromotion 查询
        /// </summary>
        public long couponProjectId { get; set; }
        /// <summary>
        /// 总额
        /// </summary>
        public decimal totalAmount { get; set; }
    }
}
