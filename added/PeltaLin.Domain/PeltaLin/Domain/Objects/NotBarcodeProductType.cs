namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Kind of a product sold without a barcode (Product.NotBarcodeProductType): a plain priced
    /// line, or a line sold under a product category (the kitchen bill's lines of unknown products).
    /// </summary>
    public enum NotBarcodeProductType : byte
    {
        NormalProduct = 0,
        ProductCategory = 1
    }
}
