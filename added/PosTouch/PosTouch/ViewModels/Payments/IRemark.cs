namespace PosTouch.ViewModels.Payments
{
    /// <summary>
    /// The remark an order carries (StoreOrderPaymentCaculateContext.Remark); no part gives it
    /// members and nothing reads it.
    /// </summary>
    public interface IRemark
    {
    }
}
