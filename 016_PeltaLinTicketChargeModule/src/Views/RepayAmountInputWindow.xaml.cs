/*
 * Binds the repay amount window to its view model. The window reference is handed to the view
 * model before DataContext is set.
 */
using PeltaLin.Core;
using PeltaLin.Domain;
using PeltaLin.Domain.Events;
using PeltaLin.TicketChargeModule.ViewModels;
using PeltaLin.UIKit.Controls;
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.TicketChargeModule.Views
{
    /// <summary>
    /// Interaction logic for RepayAmountInputWindow.xaml
    /// </summary>
    public partial class RepayAmountInputWindow : WindowEx
    {
        /// <summary>
        /// repayAmountInputViewModel must be non-null.
        /// </summary>
        public RepayAmountInputWindow(RepayAmountInputViewModel repayAmountInputViewModel)
        {
            this.InitializeComponent();
            repayAmountInputViewModel.RepayAmountInputWindow = this;
            this.DataContext = repayAmountInputViewModel;
        }
    }
}
