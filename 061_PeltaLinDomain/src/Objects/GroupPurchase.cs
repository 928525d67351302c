using System;
using PeltaLin.Infrastructure.Data;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 团购
    /// </summary>
    [Serializable]
    public class GroupPurchase
    {
        /// <summary>
        /// 客户姓名（大写）
        /// </summary>
        public string customerName { get; set; }
        /// <summary>
        /// 客户电话
        /// </summary>
        public string customerTel { get; set; }
        /// <summary>
        /// 客户号（座号）
        /// </summary>
        public long customerNumber { get; set; }
        /// <summary>
        /// 客户信息
        /// </summary>
        public long customerUid { get; set; }
    }
}
