using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// One picture of a product (row of productImage); isCover 1 marks the picture shown for the
    /// product.
    /// </summary>
    [Serializable]
    public partial class ProductImage
    {
        public long uId { get; set; }
        public long userId { get; set; }
        public long productUId { get; set; }
        public string productName { get; set; }
        public string barcode { get; set; }
        public string path { get; set; }
        public int isCover { get; set; }
        public long isReview { get; set; }
        public DateTime createdDatetime { get; set; }
        public DateTime updatedDatetime { get; set; }
    }
}
