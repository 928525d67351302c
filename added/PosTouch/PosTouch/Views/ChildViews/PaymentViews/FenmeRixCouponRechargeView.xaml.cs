using System.Windows.Controls;

namespace PosTouch.Views.ChildViews.PaymentViews
{
    /// <summary>
    /// The WPF content of FenmeRixCouponPaymentPage (the third-party coupons of one payment): the
    /// coupon number box with its redeem button, the coupons redeemed so far, cancel and confirm.
    /// Held in no part: written from the page and its view model (FenmeRixCouponRechargeViewModel).
    /// </summary>
    public partial class FenmeRixCouponRechargeView : UserControl, IWPFView
    {
        public FenmeRixCouponRechargeView()
        {
            InitializeComponent();
        }

        public IPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        public void ViewBinding(object viewModel)
        {
            if (viewModel != null)
            {
                DataContext = viewModel;
            }
        }
    }
}
