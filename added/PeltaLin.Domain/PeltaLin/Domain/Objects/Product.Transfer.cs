namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// The product's transfer price (调拨价), which the restaurant version's goods editor
    /// (ProductOfficeEditManager) shows on a transfer, scaled by the unit's exchange rate.
    /// </summary>
    public partial class Product
    {
        public decimal TransferPrice { get; set; }
    }
}
