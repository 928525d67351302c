using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 主播优惠券自定义CODE类别
    /// </summary>
    public class PromotionCouponCustomCodeCategory
    {
        /// <summary>
        /// 类别Uid
        /// </summary>
        public long Uid { get; set; }

        /// <summary>
        /// 类别名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 排序
        /// </summary>
        public int OrderIndex { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary> 
        public DateTime CreateDateTime { get; set; }

        /// <summary>
        /// SysUpdateTime is kept next to CreateDateTime; OrderIndex sets the display order of the
        /// categories.
        /// </summary>
        public DateTime SysUpdateTime { get; set; }
    }

}
