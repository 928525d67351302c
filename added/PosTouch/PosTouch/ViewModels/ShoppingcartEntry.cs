namespace PosTouch.ViewModels
{
    /// <summary>
    /// How the restaurant cart window was opened (ShoppingcartRequestData.Entry): a quick order of
    /// a new table order, or dishes added to a table's order. Held in no part: the members its
    /// callers (the Chinese-food ShoppingcartWindow) name.
    /// </summary>
    public enum ShoppingcartEntry
    {
        QuickOrder,
        AdditionalOrder
    }
}
