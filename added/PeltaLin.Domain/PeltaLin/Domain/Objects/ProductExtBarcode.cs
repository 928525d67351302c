using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// The extra barcodes of one product (productExtBarcode rows grouped by product).
    /// </summary>
    [Serializable]
    public class ProductExtBarcode
    {
        public long ProductUid { get; set; }
        public List<string> ExtBarcodes { get; set; }
    }
}
