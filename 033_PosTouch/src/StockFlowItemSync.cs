/*
 * Holds plain data for stock movement lines. The serializable item carries a product reference,
 * stock and price changes, units, state, delivery times and order numbers. The display row keeps
 * its values as ready-formatted text, plus an image and color markers. The serializable batch
 * entry holds quantity, gift quantity and dates as strings. No class has methods or validation, so
 * keeping the fields consistent is left to the code that fills them.
 */
using PeltaLin.Domain.Objects;
using System;

namespace PosTouch
{
    [Serializable]
    public class StockFlowItemSync {
        /// <summary>
        /// Nullable, so an unset identifier reads as null rather than zero.
        /// </summary>
        public long? uid { get; set; }
        public ProductSync sdkProduct { get; set; }
        /// <summary>
        /// Unlike the nullable price, original quantity and gift quantity beside it, this stock
        /// change can't be null and reads as zero when unset.
        /// </summary>
        public decimal updateStock { get; set; }
        public decimal? updatePrice { get; set; }
        public decimal? originalQuantity { get; set; }
        public String remarks { get; set; }
        public long? updateUnitUid { get; set; }
        public String updateUnitName { get; set; }
        public int? varianceConfirmation { get; set; }
        public decimal? giftQuantity { get;set;}
        /// <summary>
        /// 扫描单据检查数量
        /// </summary>
        public decimal? scanningCheckQuantity { get; set; }
        /// <summary>
        /// These request ids are plain longs, so an unset value reads as zero rather than null.
        /// </summary>
        public long productRequestUserId { get; set; }
        public long productRequestUid { get; set; }
        public StockFlowItemState itemState { get; set; }
        /// <summary>
        /// 预计配送到达时间
        /// </summary>
        public DateTime? SpecifiedDeliveryTime { get; set; }
        ///<summary>
        /// 预计到达时间
        ///</summary>
        public DateTime? SpecifiedArriveTime { get; set; }
        public string productSns { get; set; }
        /// <summary>
        /// 辅单位有开启时对应得数量
        /// </summary>
        public decimal allocationAuxiliaryQuantity { get; set; }
        /// <summary>
        /// 辅单位对应产品得单位uid
        /// </summary>
        public long allocationAuxiliaryProductUnitUid { get; set; }
        /// <summary>
        /// 订货单对应出入库单给POS的标志
        /// </summary>
        public string stockFlowOrderNo { get; set; }
        /// <summary>
        /// 订货单对应出入库单的的商品申请单号的单号
        /// </summary>
        public string productRequestOrderNumber { get; set; }
        /// <summary>
        /// 金额
        /// </summary>
        public decimal? amount { get; set; }
    }
    /// <summary>
    /// Apart from the uid, the image and the integer color flag, every field is a string, so
    /// quantities and prices must be parsed before any arithmetic.
    /// </summary>
    public class StockFlowItemShowItem {
        public Int64 Uid { get; set; }
        public String ProductCode { get; set; }
        public String ProductName { get; set; }
        public String ProductQty { get; set; }
        public String OriginalQty { get; set; }
        public String DiffQty { get; set; }
        public String Specifications { get; set; }
        public String ProductColor { get; set; }
        public String ProductSize { get; set; }
        public String SelProdPrice { get; set; }
        public String BuyPrice { get; set; }
        public String ProductSn { get; set; }
        public String GiftQty { get; set; }
        public String ScanningCheckQty { get; set; }
        /// <summary>
        /// 库存批次
        /// </summary>
        public String Batchs { get; set; }
        public String Remark { get; set; }

        public System.Drawing.Image RemoveImage { get; set; }
        /// <summary>
        /// 标记商品数量得颜色标识
        /// </summary>
        public int ScanningCheckRed { get; set; }
        public string BackColorStringArray { get; set; }
    }

    /// <summary>
    /// Production and expiry dates are strings rather than DateTime, so their format is whatever
    /// the caller supplies. Gift quantity here can't be null, unlike the one on StockFlowItemSync.
    /// </summary>
    [Serializable]
    public class ProductBatchDropItem
    {
        /// <summary>
        /// 批次号
        /// </summary>
        public string batchNO { get; set; }
        /// <summary>
        /// 批次数量
        /// </summary>
        public decimal updateStock { get; set; }
        /// <summary>
        /// 生产日期
        /// </summary>
        public string productionDate { get; set; }
        /// <summary>
        /// 过期日期
        /// </summary>
        public string expiryDate { get; set; }
        
        /// <summary>
        /// 赠送数量
        /// </summary>
        public decimal giftQuantity { get; set; }
    }
}
