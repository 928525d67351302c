namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// One preset product, identified by barcode and name.
    /// </summary>
    public class AIImportPresetProductItem
    {
        /// <summary>
        /// 商品条码
        /// </summary>
        public string Barcode { get; set; }

        /// <summary>
        /// 商品名称
        /// </summary>
        public string ProductName { get; set; }
    }
}
