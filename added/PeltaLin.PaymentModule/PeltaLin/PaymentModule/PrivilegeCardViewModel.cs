using PeltaLin.Domain.Objects;

namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// The member's privilege cards on the payment page (card discounts on the order). A discount of a card
    /// can be switched off from the discount details. Written from its callers (the entrance controls,
    /// PromotionGoodsSubtotalInfoViewModel).
    /// </summary>
    public class PrivilegeCardViewModel : OrderDiscountOperateViewModel
    {
        public PrivilegeCardViewModel(PaymentPageViewModel pageViewModel, PaymentCaculateContext context)
            : base(pageViewModel, context)
        {
        }

        /// <summary>Switches one card discount off and recalculates the order.</summary>
        internal void DisableDiscount(DiscountDisplayItem discountDisplayItem)
        {
            if (discountDisplayItem == null)
            {
                return;
            }
            Context.DisablePaymentDiscount(discountDisplayItem);
            PaymentPageViewModel.RefreshOrderDiscountAndPayments();
        }
    }
}
