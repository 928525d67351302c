/*
 * Describes one payment method: its name, amounts, codes, status, calculation priority, display
 * order and enablement, plus a premise check and a calculation against a PaymentCaculateContext.
 */
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Services
{
    public interface IPayment
    {
        string PaymentName { get; }
        decimal PayAmount { get; }
        decimal PaymentDiscountAmount { get; }
        int[] PaymentCodes { get; }
        PayStatus PayStatus { get; }
        int CaculatePriority { get; }
        float ShowSortNumber { get; set; }
        bool Enable { get; set; }
        PayMethodType PayMethodType { get; set; }
        PaymentCaculateContext CurrentContext { get; set; }
        bool Premise(out string msg);
        /// <summary>
        /// Returns a success flag and puts the explanation in msg; the context is passed in even
        /// though CurrentContext is also settable.
        /// </summary>
        bool Caculate(PaymentCaculateContext context, out string msg);
    }
}
