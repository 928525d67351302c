using System.Linq;
using PeltaLin.Domain.Objects;

namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// The member's privilege (benefit) cards used on the order: shown when the store has privilege
    /// card rules, and a card whose discount the cashier takes off is dropped from the order. Held in
    /// no part: written from its callers (the entrance controls, PromotionGoodsSubtotalInfoViewModel).
    /// </summary>
    public class PrivilegeCardViewModel : ComponentViewModel
    {
        public PrivilegeCardViewModel(PaymentPageViewModel paymentPageViewModel, PaymentCaculateContext context)
            : base(paymentPageViewModel)
        {
            Context = context;
        }

        public PaymentCaculateContext Context { get; }

        /// <summary>Takes the privilege card of the discount line off the order and works the order out again.</summary>
        internal bool DisableDiscount(cn.dalrerio.peltalin.checkout.vo.DiscountDisplayItem discountDisplayItem)
        {
            if (Context?.UsedPrivilegeCards == null || discountDisplayItem == null)
            {
                return false;
            }
            var itemId = discountDisplayItem.CustomerPrivilegeCardItemId;
            var remaining = Context.UsedPrivilegeCards.Where(o => o.items == null || !o.items.Any(i => i.id == itemId)).ToList();
            if (remaining.Count == Context.UsedPrivilegeCards.Count())
            {
                return false;
            }
            decimal discountMoney;
            string msg;
            if (!Context.SetUsePrivilegeCards(remaining, out discountMoney, out msg))
            {
                Controller?.ShowMessage(msg);
                return false;
            }
            PaymentPageViewModel.RefreshOrderDiscountAndPayments(this);
            return true;
        }
    }
}
