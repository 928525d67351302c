/*
 * Code-behind for a user control showing order amounts with third-party coupon details. It only
 * loads its XAML and relies on its inherited data context.
 */
using PeltaLin;
using PeltaLin.Core;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace PosTouch.Views.ChildViews.ChineseFoodPage.OrderDetail
{
    /// <summary>
    /// OrderAmountInfoWithThirdCouponView.xaml 的交互逻辑
    /// </summary>
    public partial class OrderAmountInfoWithThirdCouponView : UserControl
    {
        public OrderAmountInfoWithThirdCouponView()
        {
            InitializeComponent();
        }
    }
}
