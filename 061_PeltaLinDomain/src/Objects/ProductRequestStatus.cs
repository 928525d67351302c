using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 订单状态
    /// </summary>
    [Serializable]
    public class ProductRequestStatus
    {
        /// <summary>
        /// 订单Uid
        /// </summary>
        public long uid { get; set; }
        /// <summary>
        ///  订单状态
        /// </summary>
        public int status { get; set; }
    }
}
