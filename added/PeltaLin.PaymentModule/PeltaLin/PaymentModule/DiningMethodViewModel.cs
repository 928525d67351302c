using PeltaLin.Domain.Objects;

namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// The dining method of the order on the payment page (eat in, take away, delivery, group meal),
    /// shown or hidden per industry version and entrance. Held in no part: written from its callers
    /// (the entrance controls, which read ShowEntrance and its group meal).
    /// </summary>
    public class DiningMethodViewModel : ComponentViewModel
    {
        private GroupMealViewModel _groupMealViewModel;

        public DiningMethodViewModel(PaymentPageViewModel paymentPageViewModel, PaymentCaculateContext context)
            : base(paymentPageViewModel)
        {
            Context = context;
        }

        public PaymentCaculateContext Context { get; }

        /// <summary>The group meal details of the order (catering only).</summary>
        public GroupMealViewModel GroupMealViewModel => _groupMealViewModel ?? (_groupMealViewModel = new GroupMealViewModel(PaymentPageViewModel, Context));
    }
}
