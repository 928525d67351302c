/*
 * Binds the repay check window to its view model when one is given. With null, the window has no
 * DataContext and the view model gets no window reference.
 */
using PeltaLin.Core;
using PeltaLin.UIKit.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace PeltaLin.TicketChargeModule.Views
{
    /// <summary>
    /// Interaction logic for RepayCheckWindow.xaml
    /// </summary>
    public partial class RepayCheckWindow : WindowEx
    {
        public RepayCheckWindow(ViewModels.RepayCheckViewModel repayCheckViewModel)
        {
            this.InitializeComponent();
            if (repayCheckViewModel != null)
            {
                repayCheckViewModel.RepayCheckWindow = this;
                this.DataContext = repayCheckViewModel;
            }
        }
    }
}
