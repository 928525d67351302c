using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 辅助单位数量
    /// </summary>
    [Serializable]
    public class AuxiliaryUnitQuantity
    {
        /// <summary>
        /// 单位数量
        /// </summary>
        public decimal auxiliaryQuantity { get; set; }

        /// <summary>
        /// UID
        /// </summary>
        public long? auxiliaryProductUnitUid { get; set; }

        /// <summary>
        /// 辅助单位的名称
        /// </summary>
        public string auxiliaryProductUnit { get; set; }
    }
}
