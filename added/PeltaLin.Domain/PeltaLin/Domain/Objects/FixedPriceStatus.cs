namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// ProductAttribute.fixedPrice: whether an option's price is charged once per line (Yes) or
    /// once per unit sold (No).
    /// </summary>
    public enum FixedPriceStatus
    {
        No = 0,
        Yes = 1
    }
}
