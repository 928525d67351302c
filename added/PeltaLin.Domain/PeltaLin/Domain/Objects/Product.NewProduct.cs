using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// What a product created at the till (the temporary dish) carries to the product upload
    /// (IProductServices.AddProduct): its units, its original price and its kitchen printers.
    /// </summary>
    public partial class Product
    {
        /// <summary>The product's units (its base unit first); null when it has none.</summary>
        public List<ProductUnitDto> productUnits { get; set; }

        /// <summary>The price the product was created with.</summary>
        public decimal? originalPrice { get; set; }

        /// <summary>The kitchen printers that print the product.</summary>
        public printProductSetting printProductSetting { get; set; }
    }

    /// <summary>
    /// A unit of a product as uploaded: the unit, whether it is the base unit (isBase 1), its
    /// exchange quantity to the base unit and whether it is asked for at sale (isRequest).
    /// </summary>
    public class ProductUnitDto
    {
        public long productUid { get; set; }
        public long productUnitUid { get; set; }
        public int isBase { get; set; }
        public int enable { get; set; }
        public decimal exchangeQuantity { get; set; }
        public int isRequest { get; set; }
        public string unitName { get; set; }
    }

    /// <summary>
    /// The kitchen print setting of a product: the uids of the printers that print it.
    /// </summary>
    public class printProductSetting
    {
        public string[] printerUids { get; set; }
    }
}
