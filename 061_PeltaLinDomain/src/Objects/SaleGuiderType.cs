/*
 * Serializable ways a sale's guider is set; an unset value is RANDOM, which is zero.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    //销售员指定类型
    [Serializable]
    public enum SaleGuiderType
    {
        RANDOM = 0,

        DESIGNATED = 1,

        /// <summary>
        /// 预约：预约单上预约的服务人员（宠物预约转购物车时带到商品行）
        /// </summary>
        RESERVATION = 2
    }
}
