namespace PeltaLin.ScaleTool.Models
{
    /// <summary>
    /// 商品
    /// </summary>
    public class ScaleItemProduct
    {
        /// <summary>
        /// 商品Uid
        /// </summary>
        public long uid { get; set; }

        /// <summary>
        /// 分类Uid
        /// </summary>
        public long categoryUid { get; set; }

        /// <summary>
        /// 分类名称
        /// </summary>
        public string categoryName { get; set; }

        /// <summary>
        /// 售价
        /// </summary>
        public decimal sellPrice { get; set; }

        /// <summary>
        /// 条码
        /// </summary>
        public string barcode { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// 单位
        /// </summary>
        public string baseUnitName { get; set; }

        /// <summary>
        /// 是否称重
        /// </summary>
        public int? isCounting { get; set; }

        /// <summary>
        /// PLU编码
        /// </summary>
        public string pluCode { get; set; }
    }
}
