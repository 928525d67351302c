using System;
using System.Collections.Generic;
using log4net;
using PeltaLin.Domain.Objects;

namespace PosTouch._Model
{
    /// <summary>
    /// Record of one customer's prepaid pass card. Serializable so it can be copied or cached as a
    /// whole; the nullable fields (buyPrice, buyAvailableTimes, delDate) stay null when the source
    /// gives no value, while the non-nullable dates fall back to DateTime.MinValue.
    /// </summary>
    [Serializable]
    public class CustomerPassProductVO
    {
        /// <summary>
        /// uid
        /// </summary>
        public long uid { get; set; }
        /// <summary>
        /// 客户uid
        /// </summary>
        public long customerUid { get; set; }
        /// <summary>
        /// 商家userId
        /// </summary>
        public int userId { get; set; }
        /// <summary>
        /// 办理员工id
        /// </summary>
        public int passProductCreateUserId { get; set; }
        /// <summary>
        /// 剩余次数
        /// </summary>
        public int availableTimes { get; set; }
        /// <summary>
        /// 名称
        /// </summary>
        public string description { get; set; }
        /// <summary>
        /// 次数
        /// </summary>
        public int times { get; set; }
        /// <summary>
        /// 金额
        /// </summary>
        public decimal price { get; set; }
        /// <summary>
        /// 状态
        /// </summary>
        public int enable { get; set; }
        /// <summary>
        /// 失效日期
        /// </summary>
        public DateTime expireDate { get; set; }
        /// <summary>
        /// 美容师uid
        /// </summary>
        public long guiderUid { get; set; }
        /// <summary>
        /// 提成方案
        /// </summary>
        public int commissionType { get; set; }
        /// <summary>
        /// 自定义提成金额
        /// </summary>
        public decimal commissionValue { get; set; }
        /// <summary>
        /// 收卡员工id
        /// </summary>
        public int chargeUserId { get; set; }
        /// <summary>
        /// 类型id
        /// </summary>
        public int passProductId { get; set; }
        /// <summary>
        /// 类型uid
        /// </summary>
        public long passProductUid { get; set; }
        /// <summary>
        /// 购买金额
        /// </summary>
        public decimal? buyPrice { get; set; }
        /// <summary>
        /// 购买时次数
        /// </summary>
        public int? buyAvailableTimes { get; set; }
        /// <summary>
        /// 购买日期
        /// </summary>
        public DateTime buyDate { get; set; }
        /// <summary>
        /// 支付方式
        /// </summary>
        public string payMethod { get; set; }
        /// <summary>
        /// 删除日期
        /// </summary>
        public DateTime? delDate { get; set; }
        /// <summary>
        /// 删除收银员uid
        /// </summary>
        public long delCashierUid { get; set; }
        /// <summary>
        /// 卡项原价
        /// </summary>
        public decimal passProductOrignPrice { get; set; }
        /// <summary>
        /// 卡项原次数
        /// </summary>
        public int passProductOrignAvaliableTimes { get; set; }
    }

    /// <summary>
    /// Response wrapper for a card purchase history query; the card records arrive in data, and the
    /// status fields come from JsonResult.
    /// </summary>
    [Serializable]
    class BuyInCurrentAndParentStoreHistory : JsonResult
    {
        /// <summary>
        /// Null or empty when the response carries no cards, so callers should check before
        /// iterating.
        /// </summary>
        public List<CustomerPassProductVO> data { get; set; }
    }
}
