namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Extra information of a cart item that depends on the item's quantity (the minimum-sale rule,
    /// MinSellQuantityAdditionalInfo), beside IShoppingcartGroupItemAdditionalInfoWithQuantity of grouped items.
    /// </summary>
    public interface IShoppingcartItemAdditionalInfoWithQuantity : IShoppingcartItemAdditionalInfo
    {
    }
}
