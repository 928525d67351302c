/*
 * Record payment built from a given code, name and string id that opts in to additional-amount or
 * discount calculation.
 */
using PeltaLin.Domain.Services;

namespace PeltaLin.PaymentModule.Implementations
{
    public class CustomPayment : RecordPayment
    {
        public CustomPayment(int payCode, string paymentName, string paymentStringId)
            : base(payCode, paymentName, paymentStringId)
        {}

        public override bool EnableCaculateAdditionalAmountOrDiscount()
        {
            return true;
        }
    }
}
