/*
 * Binds the recharge amount window to its view model and hands the view model a reference back to
 * this window.
 */
using PeltaLin.TicketChargeModule.ViewModels;
using PeltaLin.UIKit.Controls;
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.TicketChargeModule.Views
{
    /// <summary>
    /// Interaction logic for RechargeAmountInputWindow.xaml
    /// </summary>
    public partial class RechargeAmountInputWindow : WindowEx
    {
        public RechargeAmountInputWindow(RechargeAmountInputViewModel rechargeAmountInputViewModel)
        {
            this.InitializeComponent();
            this.DataContext = rechargeAmountInputViewModel;
            // The view model must be non-null, because it is dereferenced here.
            rechargeAmountInputViewModel.RechargeAmountInputWindow = this;
        }
    }
}
