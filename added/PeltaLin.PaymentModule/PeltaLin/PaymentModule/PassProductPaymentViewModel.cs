using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;

namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// The pass-card (次卡) payment of the page (PassPayment). Held in no part: written from its callers
    /// (the payment method list creates it for a pass product payment, the selected payment list picks
    /// its template by type, the discount detail takes its discount off): taking its discount off the
    /// order unselects the payment.
    /// </summary>
    public class PassProductPaymentViewModel : PaymentViewModel
    {
        public PassProductPaymentViewModel(PaymentPageViewModel pageViewModel, PaymentCaculateContext context, IPayment payment)
            : base(pageViewModel, context, payment)
        {
        }

        /// <summary>Takes the pass card's discount line off the order.</summary>
        internal void DisableDiscount(cn.dalrerio.peltalin.checkout.vo.DiscountDisplayItem discountDisplayItem)
        {
            if (discountDisplayItem == null || !discountDisplayItem.IsPassCard)
            {
                return;
            }
            UnselectPayment();
        }
    }
}
