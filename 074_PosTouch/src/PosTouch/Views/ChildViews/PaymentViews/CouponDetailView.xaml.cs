/*
 * Code-behind for a user control whose only work is loading its XAML layout when built.
 */
using System.Windows;
using System.Windows.Controls;

namespace PosTouch.Views.ChildViews.PaymentViews
{
    /// <summary>
    /// CouponDetailView.xaml 的交互逻辑
    /// </summary>
    public partial class CouponDetailView : UserControl
    {
        public CouponDetailView()
        {
            InitializeComponent();
        }
    }
}
