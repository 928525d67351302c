namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// What a product's production cipher (the code the kitchen ticket prints for the cook) is set on:
    /// the product, one of its attributes, or a product item with or without its attributes.
    /// </summary>
    public enum ProductProduceCipherType
    {
        Product = 1,
        Attribute = 2,
        ProductItem = 3,
        ProductItemAndAttrubute = 4
    }
}
