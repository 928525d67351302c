using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 充值或者退还欠款（POST /cashOwedAmount/opearateOwedAmount）参数
    /// </summary>
    public class AddOrRefundOwedAmountRequestModel : BaseApiModel
    {
        /// <summary>
        /// 充值或者退还欠款模型
        /// </summary>
        public AddOrRefundOwedAmount owedAmountOperate { get; set; }
    }

    /// <summary>
    /// 充值或者退还欠款模型
    /// </summary>
    public class AddOrRefundOwedAmount
    {
        /// <summary>
        /// 客户UID
        /// </summary>
        public long customerUid { get; set; }

        /// <summary>
        /// 客户用户ID
        /// </summary>
        public long customerUserId { get; set; }

        /// <summary>
        /// 操作日期
        /// </summary>
        public DateTime datetime { get; set; }

        /// <summary>
        /// 操作金额
        /// </summary>
        public decimal operateAmount { get; set; }

        /// <summary>
        /// 操作收银员
        /// </summary>
        public long operateCashierUid { get; set; }

        /// <summary>
        /// 操作人
        /// </summary>
        public long? operateGuiderUid { get; set; }

        /// <summary>
        /// 操作类型
        /// </summary>
        public int operateType { get; set; }

        /// <summary>
        /// 退还支付方式
        /// </summary>
        public int payMethodCode { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string remark { get; set; }

        /// <summary>
        /// 欠款记录UID
        /// </summary>
        public long uid { get; set; }

        /// <summary>
        /// userId
        /// </summary>
        public string userId { get; set; }
    }
}
