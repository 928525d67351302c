namespace PeltaLin.Domain.Objects
{
    using System;
    using System.Linq;

    #region Codegeneration coming from MDF
    /// <summary>
    /// 库存出库单信息
    /// </summary>
    [Serializable]
    public class StockFlowOutNotifyItem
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
        /// 属性1 在商户端属性1代表颜色
        /// </summary>
        public string Attribute1 { get; set; }

        /// <summary>
        /// 属性2 在商户端属性2代表尺寸
        /// </summary>
        public string Attribute2 { get; set; }

        /// <summary>
        /// 属性6 在商户端属性6代表计量单位
        /// </summary>
        public string Attribute6 { get; set; }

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
