namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// DisableCheckout is -1, so 0 means asynchronous checkout, not disabled.
    /// </summary>
    public enum ShoppingcartCheckoutMode
    {
        //禁用购物车结算
        DisableCheckout = -1,

        //异步结算
        AsyncCheckout = 0,

        //同步结算
        SyncCheckout = 1,
        KeepItemSelection = 2,
    }
}
