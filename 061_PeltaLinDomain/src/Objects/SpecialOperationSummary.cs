using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 特殊操作统计结果
    /// </summary>
    [Serializable]
    public class SpecialOperationSummary
    {
        /// <summary>
        ///  特殊操作类型 <see cref="SpecialOperation"/>
        /// </summary>
        public int SpecialTypeNumber { get; set; }

        /// <summary>
        /// 特殊类型名称
        /// </summary>
        public string SpecialTypeName { get; set; }

        /// <summary>
        /// 总记录数
        /// </summary>
        public decimal TotalRecord { get; set; }

        /// <summary>
        /// 总金额
        /// </summary>
        public decimal TotalAmount { get; set; }
    }
}
