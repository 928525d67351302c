namespace PeltaLin.PaymentModule.Implementations
{
    /// <summary>
    /// Error codes of a failed cancel of a scan-code payment (IThirdPayServices.JavaUnifiedPaymentCancel):
    /// -1 the trade was closed and the outcome needs a check with the customer, -2 the cancel did not
    /// succeed and the payment is queried again (as JavaThirdPayPosScanCode.Cancel reads them). Held in no
    /// part; named by ThirdPayMultipleCardPayment.
    /// </summary>
    internal static class CannelPayErrorCode
    {
        public const int NoResponse = -1;
        public const int NotSuccess = -2;
    }
}
