/*
 * Tells which products a third-party coupon applies to. AssignType holds a mode string, and
 * AssignItemInfoSet lists the product and combo group uids.
 */
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 券指定信息
    /// </summary>
    [Serializable]
    public class ThirdPartyCouponAssignInfo
    {
        /// <summary>
        /// 券指定类（主要用来说明所有可用商品）
        /// </summary>
        public const string ALL_SUITABLE_BARCODE = "ALL_SUITABLE_BARCODE";
        /// <summary>
        /// Public constant, so callers compare AssignType against it instead of repeating the
        /// literal.
        /// </summary>
        public const string FROM_DISCOUNT_INFO = "FROM_DISCOUNT_INFO";
        /// <summary>
        /// 券指定类型（主要用来说明所有可用商品）
        /// SPECIFIED_CATEGORY/SPECIFIED_PRODUCT/SPECIFIED_COMBO:说明指定了分类/商品/组合套餐可用的券
        /// ALL_SUITABLE_BARCODE:适用商品条码（），目前已知适用 美团/支付宝/
        /// FROM_DISCOUNT_INFO:说明调用TPA查询指定信息的时候，以此券核销情况的返回值中discountInfoList中的商品信息来进行指定
        /// </summary>
        public string AssignType { get; set; }

        /// <summary>
        /// 券指定信息列表（主要用来说明指定可用商品）
        /// </summary>
        public List<ThirdPartyCouponAssignItemInfo> AssignItemInfoSet { get; set; }
    }
}
