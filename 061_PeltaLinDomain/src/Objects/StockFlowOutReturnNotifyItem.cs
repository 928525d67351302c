namespace PeltaLin.Domain.Objects
{
    using System;
    using System.Linq;

    #region Codegeneration coming from MDF
    /// <summary>
    /// 库存出库单信息
    /// </summary>
    [Serializable]
    public class StockFlowOutReturnNotifyItem
    {
        /// <summary>
        /// 商品ID
        /// </summary>
        public long? ProductUid { get; set; }

        /// <summary>
        /// 商品名称
        /// </summary>
        public string ProductName { get; set; }

        /// <summary>
        /// 商品条码
        /// </summary>
        public string Barcode { get; set; }

        /// <summary>
        /// 原始数量
        /// </summary>
        public decimal? OriginalQuantity { get; set; }

        /// <summary>
        /// 更改库存
        /// </summary>
        public decimal? UpdateStock { get; set; }

    }
    #endregion
}
