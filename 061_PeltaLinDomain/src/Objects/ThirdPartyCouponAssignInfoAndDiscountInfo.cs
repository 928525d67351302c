/*
 * Extends coupon assign info with the list of discount entries.
 */
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class ThirdPartyCouponAssignInfoAndDiscountInfo : ThirdPartyCouponAssignInfo
    {
        public ThirdPartyCouponAssignInfoAndDiscountInfo()
        {
            
        }

        /// <summary>
        /// Copies the mode and the item list reference, so both objects share one list; a null
        /// source throws NullReferenceException.
        /// </summary>
        public ThirdPartyCouponAssignInfoAndDiscountInfo(ThirdPartyCouponAssignInfo thirdPartyCouponAssignInfo, List<ThirdPartyCouponDiscountInfoV2> discountInfoList)
        {
            AssignType = thirdPartyCouponAssignInfo.AssignType;
            AssignItemInfoSet = thirdPartyCouponAssignInfo.AssignItemInfoSet;
            DiscountInfoList = discountInfoList;
        }
        /// <summary>
        /// 适用折扣信息列表
        /// </summary>
        public List<ThirdPartyCouponDiscountInfoV2> DiscountInfoList { get; set; }
    }
}
