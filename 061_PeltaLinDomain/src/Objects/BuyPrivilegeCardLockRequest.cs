namespace PeltaLin.Domain.Objects
{
    using System;

    /// <summary>
    /// 锁定会员特权卡
    /// </summary>
    [Serializable]
    public class BuyPrivilegeCardValidateRequestModel : BaseApiModel
    {
        /// <summary>
        /// 绑定特权卡参数
        /// </summary>
        public BuyPrivilegeCardValidateDto buyCardDto { get; set; }
    }

    /// <summary>
    /// A single request that checks the card rule for one member before purchase. The two available
    /// times are filled only when the card's time type is a time period, and are null otherwise.
    /// </summary>
    public class BuyPrivilegeCardValidateDto
    {
        /// <summary>
        /// 会员特权卡用户自增编号
        /// </summary>
        public int cardRuleUserId { get; set; }

        /// <summary>
        /// 特权卡uid
        /// </summary>
        public long cardRuleUid { get; set; }

        /// <summary>
        /// 会员UID（若已绑定，则可更新会员UID）
        /// </summary>
        public long customerUid { get; set; }

        /// <summary>
        /// 购买特权卡可用时段时间类型为时段时的开始时间，否则为空
        /// </summary>
        public DateTime? avaliableStartTime { get; set; }
        /// <summary>
        /// 购买特权卡可用时段时间类型为时段时的结束时间，否则为空
        /// </summary>
        public DateTime? avaliableEndTime { get; set; }
    }
}
