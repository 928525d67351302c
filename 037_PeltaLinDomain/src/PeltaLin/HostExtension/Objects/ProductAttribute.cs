/*
 * Property bag for one product attribute entry. It holds the attribute's group, name and value,
 * the package it belongs to and sort values, plus discount and fixed-price settings, quantity and
 * minimum sale quantity.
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

        public int? fixedPrice { get; set; }

        public decimal? quantity { get; set; }

        public int? minSellQuantity { get; set; }
    }
}
