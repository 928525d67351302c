/*
 * Extends the sync library's product entity with a barcode series and a full barcode string.
 */
namespace PeltaLin.Domain.Objects
{
    public class SyncProduct : cn.dalrerio.peltalin.sync.entity.SyncProduct
    {
        /// <summary>
        /// 条码系列号
        /// </summary>
        public string series { get; set; }

        /// <summary>
        /// 完整条码
        /// </summary>
        public string FullBarcode { get; set; }
    }
}
