namespace PosTouch
{
    /// <summary>
    /// Discount kinds of an order's discount details (activityType) the receipt treats apart: a lone
    /// composite-group discount (29, as the ticket template's twin check reads it) prints no breakdown.
    /// </summary>
    public enum DiscountTypeEnum
    {
        CompositeGroup = 29
    }
}
