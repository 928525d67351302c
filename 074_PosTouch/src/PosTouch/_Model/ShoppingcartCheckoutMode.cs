/*
 * Selects whether checkout runs asynchronously, synchronously, or is disabled (-1).
 */
namespace PosTouch._Model
{
    public enum ShoppingcartCheckoutMode
    {
        DisableCheckeout = -1,
        AsyncCheckout = 0,
        SyncCheckout = 1
    }
}
