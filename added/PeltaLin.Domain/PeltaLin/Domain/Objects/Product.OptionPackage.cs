namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// A product read as an item of a combo group (IProductRepository.GetProductListByCombos): how many of its
    /// option package (promotionOptionPackage.optionQuantity) the buyer picks; null or 0 when the item is fixed
    /// (the pass product detail and the package product window read it).
    /// </summary>
    public partial class Product
    {
        public int? optionQuantity { get; set; }
    }
}
