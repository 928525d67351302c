using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 购买优惠卡请求模型
    /// </summary>
    public class BuyPrivilegeCardRequestModel : BaseApiModel
    {
        /// <summary>
        /// 购卡数据
        /// </summary>
        public BuyPrivilegeCardDto buyCardDto { get; set; }

        /// <summary>
        /// 为1时表示已经验证了赠送项的key,该字段用于兼容老版本pos升级新版本后，老版本pos传参不能使用赠送项正确的bug
        /// </summary>
        public int alreadyValidateBeforePay { get; set; }
    }

    /// <summary>
    /// 购卡数据
    /// </summary>
    public class BuyPrivilegeCardDto
    {
        /// <summary>
        /// 优惠卡定义用户ID
        /// </summary>
        public int cardRuleUserId { get; set; }

        /// <summary>
        /// 优惠卡定义UID
        /// </summary>
        public long cardRuleUid { get; set; }

        /// <summary>
        /// 客户UID
        /// </summary>
        public long customerUid { get; set; }

        /// <summary>
        /// 优惠卡UID
        /// </summary>
        public long uid { get; set; }

        /// <summary>
        /// 优惠卡卡号
        /// </summary>
        public string number { get; set; }

        /// <summary>
        /// 购买价格
        /// </summary>
        public decimal buyPrice { get; set; }

        /// <summary>
        /// 营销人员
        /// </summary>
        public List<SaleGuider> guiders { get; set; }

        /// <summary>
        /// 收银员UID
        /// </summary>
        public long cashierUid { get; set; }

        /// <summary>
        /// 激活卡
        /// </summary>
        public int activateCard { get; set; }

        /// <summary>
        /// 卡的赠送项 10.10.********
        /// </summary>
        public List<CardItemSpecified> cardItems { get; set; }

        /// <summary>
        /// 支付方式列表 10.10.********
        /// </summary>
        public List<CustomerPrivilegeCardPayment> payments { get; set; }

        /// <summary>
        /// 客户指定会员卡有效期
        /// </summary>
        public DateTime? avaliableStartTime { get; set; }

        /// <summary>
        /// 客户指定会员卡到期时间
        /// </summary>
        public DateTime? avaliableEndTime { get; set; }
    }

    /// <summary>
    /// 卡赠送项 10.10.********
    /// </summary>
    public class CardItemSpecified
    {
        /// <summary>
        /// 卡赠送项UID
        /// </summary>
        public long cardRuleItemId { get; set; }

        /// <summary>
        /// 可用时间
        /// </summary>
        public DateTime? avaliableBeginTime { get; set; }

        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime? avaliableEndTime { get; set; }

        /// <summary>
        /// 可用次数
        /// </summary>
        public int avaliableTimes { get; set; }
    }

    /// <summary>
    /// 购卡支付方式 10.10.********
    /// </summary>
    [Serializable]
    public class CustomerPrivilegeCardPayment
    {
        /// <summary>
        /// 支付方式代码
        /// </summary>
        public int? payMethodCode { get; set; }

        /// <summary>
        /// 支付金额
        /// </summary>
        public decimal amount { get; set; }

        /// <summary>
        /// 外部编号
        /// </summary>
        public string externalOrderNo { get; set; }

        /// <summary>
        /// 本地编号
        /// </summary>
        public string localOrderNo { get; set; }
    }
}
