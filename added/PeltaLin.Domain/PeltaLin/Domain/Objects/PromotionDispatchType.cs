namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Activity types of the order-wide manual changes a ticket's discount details carry
    /// (TicketDiscountDetail.activityType): a price set by hand for the whole order, and a discount
    /// rate set by hand. Numbered as the checkout engine numbers them (ActivityType.WholeOrderChange,
    /// WholeOrderDiscount).
    /// </summary>
    public enum PromotionDispatchType
    {
        CustomPrice = 4,
        CustomDiscount = 5
    }
}
