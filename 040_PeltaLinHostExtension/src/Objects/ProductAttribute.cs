/*
 * This is the element type of PendingOrderItem.ProductAttributes, which Create reads through
 * GetJsonValue from the productAttributes column; its price, money and sort-order fields are
 * nullable.
 */
namespace PeltaLin.HostExtension.Objects
{
    public class ProductAttribute
    {
        public long uid { get; set; }
        public string attributeGroup { get; set; }
        public string attributeName { get; set; }
        public string attributeValue { get; set; }
        public long packageUid { get; set; }
        public string sortValue { get; set; }
        public int enjoyDiscount { get; set; }
        public decimal? discountPrice { get; set; }
        public decimal? discountMoney { get; set; }
        public int? AttributeSortOrder { get; set; }
        public int? PackageSortOrder { get; set; }
    }
}
