/*
 * Holds one payment code constant, WXPAYINSTORE_PAYCODE, set to 13.
 */
namespace PeltaLin.Domain.Objects
{
    public class PaymentConsts
    {
        public const int WXPAYINSTORE_PAYCODE = 13;
    }
}
