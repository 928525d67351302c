namespace PosCheckout
{
    /// <summary>
    /// Something the checkout matches by value: two instances with the same match data are the
    /// same item to the checkout (e.g. a guider, a product batch, a coupon).
    /// </summary>
    public interface ICheckoutKey
    {
        string ToMatchData();
    }
}
