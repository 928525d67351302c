using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;

namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// A payment method whose amount is worked out by itself rather than typed in (coupon packages): when
    /// the split is settled it takes what is still owed after the other selected methods. Written from
    /// its callers (PeltaLinPayCouponPaymentViewModel, SelectPaymentMethodViewModel, SelectOperateMethodPage).
    /// </summary>
    public class AutoCostPaymentViewModel : PaymentViewModel, IAutoCostPaymentViewModel
    {
        public AutoCostPaymentViewModel(PaymentPageViewModel pageViewModel, PaymentCaculateContext context, IPayment payment)
            : base(pageViewModel, context, payment)
        {
            CanUserSetRequestPayAmount = false;
        }

        public virtual bool AutoCost()
        {
            var owed = Context.PayableAmount - PaymentPageViewModel.GetPaidAmount(this, true);
            RequestPayAmount = owed < 0 ? 0m : owed;
            return ConfirmPayAmount();
        }
    }
}
