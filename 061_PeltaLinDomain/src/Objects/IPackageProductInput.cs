/*
 * Hooks for packing and unpacking in the shopping cart at three levels: the whole cart, a single
 * V_TicketItem and a TicketItemPackage group. Each hook takes the ShoppingcartCheckoutMode and
 * returns a bool with a message.
 */
namespace PeltaLin.Domain.Objects
{
    public interface IPackageProductInput
    {
        bool OnPack(ShoppingcartCheckoutMode shoppingcartCheckoutMode, out string msg);
        bool OnUnpack(ShoppingcartCheckoutMode shoppingcartCheckoutMode, out string msg);

        bool OnPackItem(V_TicketItem shoppingcartItem, ShoppingcartCheckoutMode shoppingcartCheckoutMode, out string msg);
        /// <summary>
        /// A repack receives both the old and the new quantity, for example 2 and 3, not just the
        /// resulting quantity.
        /// </summary>
        bool OnRepackItem(V_TicketItem shoppingcartItem, decimal oldQuantity, decimal newQuantity, ShoppingcartCheckoutMode shoppingcartCheckoutMode, out string msg);
        bool OnRepackGroup(TicketItemPackage packageInfo, decimal oldQuantity, decimal newQuantity, ShoppingcartCheckoutMode shoppingcartCheckoutMode, out string msg);
        bool OnUnpackItem(V_TicketItem shoppingcartItem, ShoppingcartCheckoutMode shoppingcartCheckoutMode, out string msg);
        bool OnPackGroup(TicketItemPackage packageInfo, ShoppingcartCheckoutMode shoppingcartCheckoutMode, out string msg);
        bool OnUnpackGroup(TicketItemPackage packageInfo, ShoppingcartCheckoutMode shoppingcartCheckoutMode, out string msg);


    }

}
