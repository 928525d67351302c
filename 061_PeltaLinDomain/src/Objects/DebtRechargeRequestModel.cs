using System;
using Newtonsoft.Json;
using PeltaLin.Infrastructure.Data.Json;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 欠账充值请求模型
    /// </summary>
    [Serializable]
    public class DebtRechargeRequestModel : BaseApiModel
    {
        /// <summary>
        /// 需要充值余额的主体uid
        /// </summary>
        public long subjectUid { get; set; }

        /// <summary>
        /// 充值金额
        /// </summary>
        public decimal rechargeAmount { get; set; }

        /// <summary>
        /// 充值支付方式
        /// </summary>
        public string rechargePayMethod { get; set; }

        /// <summary>
        /// 充值支付方式code
        /// 1:微信快捷  2:工行支付  其他待定
        /// </summary>
        public int rechargePayMethodCode { get; set; }

        /// <summary>
        /// 本地订单号
        /// </summary>
        public string localOrderNo { get; set; }

        /// <summary>
        /// 备注信息
        /// </summary>
        public string remark { get; set; }

        /// <summary>
        /// 充值用户id
        /// </summary>
        public string subjectUserId { get; set; }

        /// <summary>
        /// 点阵笔支付结果，带充值的支付时请求的时候需要传
        /// </summary>
        public string payDeviceResult { get; set; }
    }

    /// <summary>
    /// 欠账充值退款请求模型
    /// </summary>
    [Serializable]
    public class DebtRechargeRefundRequestModel : BaseApiModel
    {
        /// <summary>
        /// 充值退款详情uid
        /// </summary>
        public long uid { get; set; }
    }
}
