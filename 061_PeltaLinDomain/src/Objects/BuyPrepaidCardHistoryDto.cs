/*
 * Holds the data for prepaid-card activation: one log record per activated card, and a batch
 * request that activates several cards in one call. The request carries the values shared by the
 * whole batch, such as cashier, buyer, guider, payment method, group id and order numbers. It also
 * carries a list of per-card entries, each with its own record uid, card uid and received amount.
 * The log record repeats most of these fields for a single card and adds rule, balance and
 * card-state data. The request allows guiderUid to be null, while the log record's guiderUid is a
 * plain long.
 */
using System;
using System.Collections.Generic;

#region BuyPrepaidCardlogDto
namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// One activation entry for one card, with the result fields inherited from ApiResult; batch
    /// activation yields one such record per entry in activateCardInfos.
    /// </summary>
    [Serializable]
    public class PrepaidCardActivateLogDto : ApiResult
    {
        public int id { get; set; }

        public int userId { get; set; }

        public long uid { get; set; }

        public int chargeUserId { get; set; }

        public long cashierUid { get; set; }

        public long guiderUid { get; set; }

        public long cardUid { get; set; }

        public int ruleUserId { get; set; }

        public long ruleUid { get; set; }

        public String ruleName { get; set; }

        public long buyerCustomerUid { get; set; }

        /// <summary>
        /// reciveAmount is the money taken for the card, kept apart from cardBalance, the value
        /// loaded onto it; the two need not be equal.
        /// </summary>
        public decimal reciveAmount { get; set; }
        /// <summary>
        /// 充值金额
        /// </summary>
        public decimal cardBalance { get; set; }

        public string payMethodCode { get; set; }

        /// <summary>
        /// activateType and payMethodRealCode are plain ints whose meanings are not defined in this
        /// class.
        /// </summary>
        public int activateType { get; set; }

        public DateTime activateTime { get; set; }

        public string remark { get; set; }

        public int payMethodRealCode { get; set; }
        /// <summary>
        /// 消费记录中paidAmount字段对应的UID
        /// </summary>
        public long prepaidCardActivateCustomerBalanceUsedLogUid { get; set; }
        /// <summary>
        /// 激活组ID
        /// </summary>
        public long activeGroupUid { get; set; }

        /// <summary>
        /// These four order and payment fields have the same names and types as those on
        /// BatchActivateCardRequestModel, so each record holds the values of the request that
        /// created it.
        /// </summary>
        public string externalOrderNo { get; set; }
        public string localOrderNo { get; set; }
        public string localPayHistory { get; set; }
        public string paymentId { get; set; }

        /// <summary>
        /// 会员卡号
        /// </summary>
        public string cardNumber { get; set; }
        /// <summary>
        /// 身份证号
        /// </summary>
        public string idNumber { get; set; }

        /// <summary>
        /// 其他的一些卡状态等信息
        /// </summary>
        public decimal remainsBalance { get; set; }
        /// <summary>
        /// Stored as an int rather than a bool, so any value other than the expected flag values
        /// passes through unchanged.
        /// </summary>
        public int cardEnable { get; set; }
    }
    /// <summary>
    /// 批量激活会员卡Model
    /// </summary>
    [Serializable]
    public class BatchActivateCardRequestModel: BaseApiModel
    {
        /// <summary>
        /// 收银员编号
        /// </summary>
        public long cashierUid { get; set; }
        /// <summary>
        /// 购买人会员编号
        /// </summary>
        public long buyerCustomerUid { get; set; }
        /// <summary>
        /// 导购员编号
        /// </summary>
        public long? guiderUid { get; set; }
        /// <summary>
        /// 支付方式编号
        /// </summary>
        public string payMethodCode { get; set; }
        /// <summary>
        /// 支付方式编号
        /// </summary>
        public int payMethodRealCode { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string remark { get; set; }
        /// <summary>
        /// 会员卡列表
        /// </summary>
        public List<BatchActivateCardInfo> activateCardInfos { get; set; }
        /// <summary>
        /// 激活组ID
        ///批量激活卡：客户端生成
        /// 在批量激活过程中，一但发生1起“激活失败”，那么，当前用户已经激活成功的率记录，其【激活组ID，都需要强制从0修改为：当前批量激活中，第一条激活记录的ID】
        /// </summary>
        public long activeGroupUid { get; set; }
        /// <summary>
        /// 外部订单编号
        /// </summary>
        public string externalOrderNo { get; set; }
        /// <summary>
        /// 本地订单编号
        /// </summary>
        public string localOrderNo { get; set; }
        /// <summary>
        /// 本地支付流水记录Uids列表，逗号分隔
        /// </summary>
        public string localPayHistory { get; set; }
        /// <summary>
        /// 支付网关编号
        /// </summary>
        public string paymentId { get; set; }
    }
    /// <summary>
    /// One card within a batch request; only uid, cardUid and reciveAmount differ per card, and
    /// every other value comes from the enclosing request.
    /// </summary>
    [Serializable]
    public class BatchActivateCardInfo
    {
        /// <summary>
        /// 激活记录UId
        /// </summary>
        public long uid { get; set; }
        /// <summary>
        /// 会员卡编号
        /// </summary>
        public long cardUid { get; set; }
        /// <summary>
        /// 收取金额
        /// </summary>
        public decimal reciveAmount { get; set; }
    }
}
#endregion
