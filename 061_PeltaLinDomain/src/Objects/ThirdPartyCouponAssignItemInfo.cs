using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 券指定商品信息
    /// </summary>
    [Serializable]
    public class ThirdPartyCouponAssignItemInfo
    {
        /// <summary>
        /// ProductUid is the product the coupon is assigned to; ComboGroupUid is 0 when the item is
        /// not part of a combo group.
        /// </summary>
        public long ProductUid { get; set; } // 商品uid
// ReSharper disable once InconsistentNaming
        public long ComboGroupUid { get; set; } // 组合分组uid,搭配产品使用时为0
    }
}
