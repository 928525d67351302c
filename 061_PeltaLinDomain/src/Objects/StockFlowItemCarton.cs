using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 出入库单附带箱码对象
    /// </summary>
    [Serializable]
    public class StockFlowItemCarton
    {
        /// <summary>
        /// 条码
        /// </summary>
        public string cartonCode { get; set; }
        /// <summary>
        /// 是否可用
        /// </summary>
        public int enabled { get; set; }
        /// <summary>
        /// 更新箱码的库存量
        /// </summary>
        public decimal updateStock { get; set; }

        /// <summary>
        /// 要赠送的原料数量
        /// </summary>
        public decimal giftQuantity { get; set; }
    }
}
