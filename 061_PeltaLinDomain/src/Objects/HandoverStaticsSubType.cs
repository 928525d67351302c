/*
 * Numbers each detail line of the shift handover statistics as big type × 1000 + position. Integer
 * division by 1000 therefore gives the matching HandoverStaticsBigType value; for example,
 * CashRevolvingAmount is 2011, and 2011 / 1000 = 2, which is TotalCashAmount. Groups 1 to 6 have
 * entries here, and no member falls under Payment (7) or Promotion (8).
 */
namespace PeltaLin.Domain.Objects
{
    public enum HandoverStaticsSubType
    {
        /// <summary>
        /// Default is 0, so dividing it by 1000 also gives 0, which matches no big type and sits
        /// below every group's range.
        /// </summary>
        Default = 0,

        #region 销售数量

        /// <summary>
        /// This is the first sales-summary line, 1001. The summary group runs from 1001 to 1013 and
        /// is the only group that goes past offset 11.
        /// </summary>
        SummaryProductSale = 1 * 1000 + 1,

        /// <summary>
        /// 1002 会员充值
        /// </summary>
        SummaryCustomerRecharge = 1 * 1000 + 2,

        /// <summary>
        /// 1003 计次销售
        /// </summary>
        SummaryPassProductSale = 1 * 1000 + 3,

        /// <summary>
        /// 1004 预付卡销售
        /// </summary>
        SummaryPrepaidCardSale = 1 * 1000 + 4,

        /// <summary>
        /// 1005 礼包销售
        /// </summary>
        SummaryGiftPackageSale = 1 * 1000 + 5,

        /// <summary>
        /// 1006 优惠券销售
        /// </summary>
        SummaryPrivilegeCardSale = 1 * 1000 + 6,

        /// <summary>
        /// 1007 预约金额
        /// </summary>
        SummaryAppointmentAmount = 1 * 1000 + 7,

        /// <summary>
        /// 1008 会员续卡
        /// </summary>
        SummaryCustomerPayUpgrade = 1 * 1000 + 8,

        /// <summary>
        /// 1009 存取款
        /// </summary>
        SummarySaveChanges = 1 * 1000 + 9,

        /// <summary>
        /// 1010 收入支出
        /// </summary>
        SummaryIncomeExpenses = 1 * 1000 + 10,

        /// <summary>
        /// 1011 备用金金额
        /// </summary>
        SummaryRevolvingAmount = 1 * 1000 + 11,

        /// <summary>
        /// 1012 除卡销售后的金额
        /// </summary>
        SummarySaleAmountWithoutCardSale = 1 * 1000 + 12,

        /// <summary>
        /// 1013 当前开启人数
        /// </summary>
        SummaryPeopleCount = 1 * 1000 + 13,

        #endregion

        #region 现金销售      

        /// <summary>
        /// The cash lines reuse the summary offsets for 1 to 8 (CashProductSale 2001 matches
        /// SummaryProductSale 1001, and CashCustomerPayUpgrade 2008 matches 1008), and again for
        /// 11. Offsets 9 and 10 are swapped, though: CashIncomeExpenses is 2009 while
        /// SummaryIncomeExpenses is 1010. Pair the two groups by name, not by adding 1000.
        /// </summary>
        CashProductSale = 2 * 1000 + 1,

        CashCustomerRecharge = 2 * 1000 + 2,

        CashPassProductSale = 2 * 1000 + 3,

        CashPrepaidCardSale = 2 * 1000 + 4,

        CashGiftPackageSale = 2 * 1000 + 5,

        CashPrivilegeCardSale = 2 * 1000 + 6,

        CashAppointmentAmount = 2 * 1000 + 7,

        CashCustomerPayUpgrade = 2 * 1000 + 8,

        CashIncomeExpenses = 2 * 1000 + 9,

        CashSaveChanges = 2 * 1000 + 10,

        CashRevolvingAmount = 2 * 1000 + 11,

        #endregion

        #region 挂单统计

        /// <summary>
        /// Hang orders are split into unpaid (3001) and paid (3002).
        /// </summary>
        UnpaidHangOrder = 3 * 1000 + 1,

        PaidHangOrder = 3 * 1000 + 2,

        #endregion

        #region 网单统计

        /// <summary>
        /// 饿了么外卖销售金额
        /// </summary>
        ELEME_WAIMAI = 4 * 1000 + 1,

        /// <summary>
        /// 美团外卖外卖销售金额
        /// </summary>
        MEITUAN_WAIMAI = 4 * 1000 + 2,

        /// <summary>
        /// 抖音外卖外卖销售金额
        /// </summary>
        OBBEVAN_WAIMAI = 4 * 1000 + 3,

        /// <summary>
        /// 饿了么B端外卖销售金额
        /// </summary>
        ELEBE_WAIMAI = 4 * 1000 + 4,

        /// <summary>
        /// 京东到家秒送销售金额
        /// </summary>
        JDDJ_MIAOSONG = 4 * 1000 + 5,

        /// <summary>
        /// 抖音团购到时金额
        /// </summary>
        OBBEVAN_HOUR = 4 * 1000 + 6,
        /// <summary>
        /// 其它网单金额
        /// </summary>
        ZIYING = 4 * 1000 + 8,

        #endregion

        #region 异常单统计

        /// <summary>
        /// 门店销售异常
        /// </summary>
        AbnormalStoreTicket = 5 * 1000 + 1,

        /// <summary>
        /// 网单异常
        /// </summary>
        AbnormalNetwrokTicket = 5 * 1000 + 2,

        #endregion

        #region 会员充值

        CustomerRecharge = 6 * 1000 + 1,

        CustomerRechargeGift = 6 * 1000 + 2,

        CustomerRefundRecharge = 6 * 1000 + 3,

        CustomerRefundRechargeGift = 6 * 1000 + 4,

        CustomerOnCredit = 6 * 1000 + 5,

        CustomerCreditRepayment = 6 * 1000 + 6
    #endregion
    }
}
