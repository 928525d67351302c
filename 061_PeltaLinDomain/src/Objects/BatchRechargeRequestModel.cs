using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 批量充值请求模型
    /// </summary>
    public class BatchRechargeRequestModel : BaseApiModel
    {
        /// <summary>
        /// 批量充值项
        /// </summary>
        public List<BatchRechargeItem> batchRechargeItems { get; set; }

        /// <summary>
        /// 记录UID（预扣款交易UID）
        /// </summary>
        public long uid { get; set; }

        /// <summary>
        /// 收银员UID（预扣款交易收银员UID）
        /// </summary>
        public long cashierUid { get; set; }

        /// <summary>
        /// 支付方式
        /// </summary>
        public string payMethod { get; set; }

        /// <summary>
        /// 支付方式代码
        /// </summary>
        public int payMethodCode { get; set; }

        /// <summary>
        /// 充值规则UID
        /// </summary>
        public long chargeRuleUid { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string remark { get; set; }

        /// <summary>
        /// 外部单据编号
        /// </summary>
        public string externalOrderNo { get; set; }

        /// <summary>
        /// 本地单据编号
        /// </summary>
        public string localOrderNo { get; set; }

        /// <summary>
        /// 充值渠道代码（线上线下) 0线下 1线上
        /// </summary>
        public int rechargeChannelCode { get; set; }

        /// <summary>
        /// 营销员
        /// </summary>
        public List<SaleGuider> saleGuiderList { get; set; }
    }

    /// <summary>
    /// 批量充值项
    /// </summary>
    public class BatchRechargeItem
    {
        /// <summary>
        /// 客户UID
        /// </summary>
        public long customerUid { get; set; }

        /// <summary>
        /// 充值金额
        /// </summary>
        public decimal? rechargeMoney { get; set; }

        /// <summary>
        /// 赠送金额
        /// </summary>
        public decimal? giftMoney { get; set; }
    }
}
