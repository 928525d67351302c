using System;

namespace PeltaLin.HostExtension.Objects
{
    /// <summary>
    /// 订单批次
    /// </summary>
    public class OrderBacth
    {
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreatedDateTime { get; set; }

        /// <summary>
        /// 收银员Uid
        /// </summary>
        public long CashierUid { get; set; }

        /// <summary>
        /// 导购员
        /// </summary>
        public string Guiders { get; set; }
        
        /// <summary>
        /// 构造函数
        /// </summary>
        public OrderBacth()
        { }
    }
}
