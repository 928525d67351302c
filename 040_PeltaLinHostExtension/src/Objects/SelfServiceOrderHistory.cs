/*
 * Serializable record of a past self-service order with its order number, originating device and
 * creation time.
 */
using System;

namespace PeltaLin.HostExtension.Objects
{
    /// <summary>
    /// 自助点餐历史订单
    /// </summary>
    [Serializable]
    public class SelfServiceOrderHistory
    {
        public Int64 UId { get; set; }

        public Int64 UserId { get; set; }

        public String OrderNo { get; set; }

        public String DeviceName { get; set; }

        public DateTime CreateTime { get; set; }
    }
}
