/*
 * A scan-code payment type built on JavaThirdPayPosScanCode that registers its own scan code while
 * it is being constructed.
 */
using PosCheckout;

namespace PeltaLin.PaymentModule.Implementations
{
    public class ShenNengDaPayment : JavaThirdPayPosScanCode
    {
        /// <summary>
        /// Hides the base PaymentCode constant, so code reading it through this type gets -1201.
        /// </summary>
        public new const int PaymentCode = -1201;

        public ShenNengDaPayment(int payCode, string paymentName, string paymentStringId)
            : base(payCode, paymentName, paymentStringId)
        {
            string scanCode;
            SetScanCode("ShenNengDaPayment", out scanCode);
        }
    }
}
