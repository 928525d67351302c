/*
 * Page whose code-behind does nothing beyond loading its XAML markup.
 */
using PeltaLin.DepositModule.ViewModels;
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.DepositModule.Views
{
    /// <summary>
    /// DoRefundDepositPage.xaml 的交互逻辑
    /// </summary>
    public partial class DoRefundDepositPage : WindowPage
    {
        public DoRefundDepositPage()
        {
            InitializeComponent();
        }


    }
}
