using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 修改价格的日志
    /// </summary>
    [Serializable]
    public class ChangePriceLog
    {
        /// <summary>
        /// 修改原因
        /// </summary>
        public string Reason { get; set; }

        /// <summary>
        /// 改价操作应该的原因,'1':'顾客原因,'0':'店员原因'
        /// </summary>
        public string OrderReason { get; set; }
        
        /// <summary>
        /// Time the price change was made.
        /// </summary>
        public DateTime OprateTime { get; set; }

    }
}
