/*
 * Request body for refunding chosen coupon codes of one coupon order: the order number plus a list
 * of codes, built on BaseApiModel's parameterless constructor.
 */
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class RefundCouponCodeOfCouponOrderRequestModel : BaseApiModel
    {
        /// <summary>
        /// 券订单编号
        /// </summary>
        public string couponOrderNo { get; set; }


        /// <summary>
        /// 券编号列表
        /// </summary>
        public List<string> couponCodeList { get; set; }

        public RefundCouponCodeOfCouponOrderRequestModel() : base() { }
    }
}
