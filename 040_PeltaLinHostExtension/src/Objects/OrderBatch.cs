using System;

namespace PeltaLin.HostExtension.Objects
{
    /// <summary>
    /// 记录下单的人和时间
    /// </summary>
    public class OrderBatch
    {
        /// <summary>
        /// 下单日期时间
        /// </summary>
        public DateTime CreatedDateTime { get; set; }

        /// <summary>
        /// 收银员UID
        /// </summary>
        public long CashierUid { get; set; }

        /// <summary>
        /// 导购
        /// </summary>
        public string Guiders { get; set; }

        /// <summary>
        /// 是否是初次开台的单据
        /// </summary>
        public bool IsInitialOrder { get; set; } = false;
    }
}
