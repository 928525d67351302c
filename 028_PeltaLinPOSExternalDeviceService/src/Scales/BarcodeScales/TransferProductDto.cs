/*
 * A plain data holder for one product sent to a scale: its identity, name, category, price,
 * barcode, PLU code and image path.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Scales.BarcodeScales
{
    /// <summary>
    /// It has no behaviour: numeric fields start at zero and strings start at null until a caller
    /// fills them.
    /// </summary>
    public class TransferProductDto
    {
        /// <summary>
        /// 台秤商品工具栏方式的唯一标识
        /// </summary>
        public long Uid { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// 台秤商品分类UID
        /// </summary>
        public long CategoryUid { get; set; }

        /// <summary>
        /// 分类名称
        /// </summary>
        public string CategoryName { get; set; }

        /// <summary>
        /// 总价格
        /// </summary>
        public decimal SellPrice { get; set; }

        /// <summary>
        /// 条码
        /// </summary>
        public string Barcode { get; set; }
        /// <summary>
        /// PLU码
        /// </summary>
        public string PluCode { get; set; }

        /// <summary>
        /// 图片路径
        /// </summary>
        public string Path { get; set; }
    }
}
