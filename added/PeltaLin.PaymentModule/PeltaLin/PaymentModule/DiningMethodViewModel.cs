namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// The dining method component of the payment page (eat in / take away, with its group meal part);
    /// the entrance controls hide it for industries without dining and hide the group meal part outside
    /// catering. Written from its callers (IndustryVersionEntranceControl, CreditOrderRepaymentEntranceControl).
    /// </summary>
    public class DiningMethodViewModel : ComponentViewModel
    {
        public DiningMethodViewModel(PaymentPageViewModel paymentPageViewModel)
            : base(paymentPageViewModel)
        {
            if (paymentPageViewModel.Context != null)
            {
                GroupMealViewModel = new GroupMealViewModel(paymentPageViewModel, paymentPageViewModel.Context);
            }
        }

        public GroupMealViewModel GroupMealViewModel { get; }
    }
}
