using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;

namespace PeltaLin.PaymentModule.ViewModel.PaymentViewModels
{
    /// <summary>
    /// The member subsidy payment of the page (PayMethodType.customerSubsidy). Held in no part: written
    /// from its caller, the payment method list, which creates it for a subsidy payment; the subsidy
    /// payment itself works out what it pays of the order.
    /// </summary>
    public class CustomerSubsidyPaymentViewModel : PaymentViewModel
    {
        public CustomerSubsidyPaymentViewModel(PaymentPageViewModel pageViewModel, PaymentCaculateContext context, IPayment payment)
            : base(pageViewModel, context, payment)
        {
        }
    }
}
