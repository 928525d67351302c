/*
 * Code-behind for the refund amount hint control; it only builds the control from its XAML and
 * holds no logic.
 */
using PeltaLin.UIKit.Controls;
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// RefundAmountHintView.xaml的交互逻辑
    /// </summary>
    public partial class RefundAmountHintView : UserControlEx
    {
        public RefundAmountHintView()
        {
            InitializeComponent();
        }
    }
}
