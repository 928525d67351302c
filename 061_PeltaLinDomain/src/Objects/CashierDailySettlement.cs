using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 保存日结请求
    /// </summary>
    [Serializable]
    public class SaveCashierDailySettlementRequset : BaseApiModel
    {
        /// <summary>
        /// 收银员编号
        /// </summary>
        public long cashierUid { get; set; }
        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime beginDateTime { get; set; }
        /// <summary>
        /// 结束日期
        /// </summary>
        public DateTime endDateTime { get; set; }
        /// <summary>
        /// 动态数据，如打印时间，打印份数等
        /// </summary>
        public string customized { get; set; }
        /// <summary>
        /// 扩展字段
        /// </summary>
        public string ExtendJson { get; set; }
    }

    /// <summary>
    /// 查询日结请求
    /// </summary>
    [Serializable]
    public class GetCashierDailySettlementRequset : BaseApiModel
    {
        /// <summary>
        /// 收银员编号
        /// </summary>
        public long cashierUid { get; set; }
        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime beginDateTime { get; set; }
        /// <summary>
        /// 结束日期
        /// </summary>
        public DateTime endDateTime { get; set; }
        /// <summary>
        /// 动态数据，如打印时间，打印份数等
        /// </summary>
        public string customized { get; set; }
    }

    /// <summary>
    /// 查询日结响应
    /// </summary>
    [Serializable]
    public class GetCashierDailySettlementResponse : ApiResult
    {
        /// <summary>
        /// Null when no settlement was found, so check it before reading any totals.
        /// </summary>
        public GetCashierDailySettlementResponseDto result { get; set; }
    }

    /// <summary>
    /// 查询日结响应参数
    /// </summary>
    [Serializable]
    public class GetCashierDailySettlementResponseDto
    {
        /// <summary>
        /// 日结开始时间
        /// </summary>
        public DateTime beginDateTime { get; set; }
        /// <summary>
        /// 日结结束时间
        /// </summary>
        public DateTime endDateTime { get; set; }
        /// <summary>
        /// 收银员编号
        /// </summary>
        public long cashierUid { get; set; }
        /// <summary>
        /// 有效账单原价总金额
        /// </summary>
        public decimal validTicketOriginalPrice { get; set; }
        /// <summary>
        /// 有效账单折扣总金额
        /// </summary>
        public decimal validTicketDiscountAmount { get; set; }
        /// <summary>
        /// 有效账单数量
        /// </summary>
        public int validTicketNum { get; set; }
        /// <summary>
        /// 有效账单总金额
        /// </summary>
        public decimal validTicketAmount { get; set; }
        /// <summary>
        /// 有效账单人数数量
        /// </summary>
        public int validTicketPeopleNum { get; set; }
        /// <summary>
        /// 有效账单人数金额
        /// </summary>
        public decimal validTicketHasPeopleAmount { get; set; }
        /// <summary>
        /// 有效账单杯数数量
        /// </summary>
        public decimal validTicketCupNum { get; set; }
        /// <summary>
        /// 有效账单杯数金额
        /// </summary>
        public decimal validTicketCupAmount { get; set; }
        /// <summary>
        /// 会员充值数量
        /// </summary>
        public int memberCardRechargeNum { get; set; }
        /// <summary>
        /// 会员本金充值金额
        /// </summary>
        public decimal memberCardRechargeAmount { get; set; }
        /// <summary>
        /// 会员赠送金额充值金额
        /// </summary>
        public decimal memberCardRechargeGiftAmount { get; set; }
        /// <summary>
        /// 会员退卡数量
        /// </summary>
        public int memberCardReturnNum { get; set; }
        /// <summary>
        /// 会员退卡本金金额
        /// </summary>
        public decimal memberCardReturnAmount { get; set; }
        /// <summary>
        /// 会员退卡赠送金额金额
        /// </summary>
        public decimal memberCardReturnGiftAmount { get; set; }
        /// <summary>
        /// 会员还款数量
        /// </summary>
        public int memberCardRepaymentNum { get; set; }
        /// <summary>
        /// 会员还款金额
        /// </summary>
        public decimal memberCardRepaymentAmount { get; set; }
        /// <summary>
        /// Sales total for pass products, reported apart from gift package and prepaid card sales.
        /// </summary>
        public decimal passProductSaleAmount { get; set; }
        /// <summary>
        /// 礼包卡销售金额
        /// </summary>
        public decimal giftPackageSaleAmount { get; set; }
        /// <summary>
        /// 储值卡金额
        /// </summary>
        public decimal prepaidCardAmount { get; set; }
        /// <summary>
        /// 预约预付金额
        /// </summary>
        public decimal appointmentPrepay { get; set; }
        /// <summary>
        /// 零钱转账金额
        /// </summary>
        public decimal zeroMoneyTransfer { get; set; }
        /// <summary>
        /// 其它收支记录金额
        /// </summary>
        public decimal incomeExpensesAmount { get; set; }
        /// <summary>
        /// 补差价金额
        /// </summary>
        public decimal payUpgradeAmount { get; set; }
        /// <summary>
        /// 冲销账单数量
        /// </summary>
        public int reversedTicketNum { get; set; }
        /// <summary>
        /// 冲销账单金额
        /// </summary>
        public decimal reversedTicketAmount { get; set; }

        /// <summary>
        /// Per-channel counts and amounts; Num and Amount add up within each channelCode.
        /// </summary>
        public List<CashierDailySettlementChannel> Channels { get; set; }

        /// <summary>
        /// Per-payment-method totals; PayMethodName is only for display, and payMethodCode is the
        /// key.
        /// </summary>
        public List<CashierDailySettlementPayment> Payments { get; set; }

        /// <summary>
        /// Extra fields shown as title and value pairs; FieldValue is an object, so its runtime
        /// type depends on FieldType.
        /// </summary>
        public List<CashierDailySettlementExtend> Extend { get; set; }
    }

    /// <summary>
    /// 按渠道汇总
    /// </summary>
    [Serializable]
    public class CashierDailySettlementChannel
    {
        /// <summary>
        /// Channel code exactly as stored, with no mapping done here.
        /// </summary>
        public string channelCode { get; set; }
        public int Num { get; set; }
        public decimal Amount { get; set; }
    }
    /// <summary>
    /// 按支付方式汇总
    /// </summary>
    [Serializable]
    public class CashierDailySettlementPayment
    {
        /// <summary>
        /// Links each payment row to its settlement through cashierDailySettlementUid.
        /// </summary>
        public long userId { get; set; }
        public long cashierDailySettlementUid { get; set; }
        public string payMethodCode { get; set; }
        public int num { get; set; }
        public decimal amount { get; set; }
        public string PayMethodName { get; set; }
    }
    /// <summary>
    /// 扩展字段
    /// </summary>
    [Serializable]
    public class CashierDailySettlementExtend
    {
        /// <summary>
        /// FieldType says how FieldValue should be read or formatted.
        /// </summary>
        public int FieldType { get; set; }
        public string FieldTitle { get; set; }
        /// <summary>
        /// After JSON deserialization this may be a token object instead of a primitive, so convert
        /// it before use.
        /// </summary>
        public object FieldValue { get; set; }
    }

    /// <summary>
    /// 扩展字段列表
    /// </summary>
    [Serializable]
    public class CashierDailySettlementExtends
    {
        /// <summary>
        /// Wrapper that lets an extend list be serialized under the name "results".
        /// </summary>
        public CashierDailySettlementExtend[] results { get; set; }
    }
}
