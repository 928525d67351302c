namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// DisableCheckout is -1, so 0 means asynchronous checkout, not disabled.
    /// </summary>
    public enum ShoppingcartCheckoutMode
    {
        //禁用购物车结算
        DisableCheckout = -1,
        None = DisableCheckout,

        //异步结算
        AsyncCheckout = 0,
        OpenReceipt = AsyncCheckout,

        //同步结算
        SyncCheckout = 1,
        KeepItemSelection = 2,
        Unknow,

        // Names the shoppingcart module (052) uses: the asynchronous checkout (UNKNOWN: Unknow).
        DEFAULT = AsyncCheckout,
        NORMAL = AsyncCheckout,
        UNKNOWN = Unknow,
        CheckoutResult = AsyncCheckout,
        CheckoutDisplayOnly = AsyncCheckout,
        // The AI scan handler's "force": the cart is checked out at once (wt-ptshop).
        Force = SyncCheckout,
        // The PeltaLin coupon scan's names (074 RetailShoppingcartInstance.CouponProduct.cs): Exist checks out at once
        // (the scan reads the used coupons next), NotExist leaves the checkout to the call that follows.
        Exist = SyncCheckout,
        NotExist = DisableCheckout,
    }
}
