namespace PosTouch
{
    /// <summary>
    /// Values of a product's isCustomerDiscount column: whether member discounts apply to it.
    /// </summary>
    internal enum IsCustomerDiscountStatus
    {
        Disable = 0,
        Enable = 1
    }
}
