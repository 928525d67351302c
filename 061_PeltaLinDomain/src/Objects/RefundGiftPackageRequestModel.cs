namespace PeltaLin.Domain.Objects
{
    using System;

    /// <summary>
    /// 售出信息退货
    /// </summary>
    public class RefundGiftPackageRequestModel : BaseApiModel
    {
        /// <summary>
        /// 售出的礼包记录uid
        /// </summary>
        public long giftPackageSellInfoUid { get; set; }

        /// <summary>
        /// 收银编号
        /// </summary>
        public long cashierUid { get; set; }

        /// <summary>
        /// 收款方式
        /// </summary>
        public int payMethodCode { get; set; }

        /// <summary>
        /// 合计金额
        /// </summary>
        public decimal totalAmount { get; set; }

        /// <summary>
        /// 退货时间
        /// </summary>
        public DateTime dateTime { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string remark { get; set; }
    }
}
