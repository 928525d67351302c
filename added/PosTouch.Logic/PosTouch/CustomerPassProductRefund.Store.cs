namespace PosTouch
{
    /// <summary>
    /// The refund row CustomerPassProductService stores (CustomerPassProductManager.RefundCustomerPassProduct).
    /// </summary>
    partial class CustomerPassProductRefund : ICustomerPassProductRefund
    {
    }
}
