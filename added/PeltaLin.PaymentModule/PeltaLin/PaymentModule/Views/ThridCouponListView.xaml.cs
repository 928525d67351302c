using PeltaLin.UIKit.Controls;

namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// The coupons one third-party coupon code stands for (held in no part; written from its caller
    /// PromotionCouponListView, which sets the clicked coupon row as DataContext): its Details rows,
    /// the selected ones being those used on the order.
    /// </summary>
    public partial class ThridCouponListView : WindowPage
    {
        public ThridCouponListView()
        {
            InitializeComponent();
        }
    }
}
