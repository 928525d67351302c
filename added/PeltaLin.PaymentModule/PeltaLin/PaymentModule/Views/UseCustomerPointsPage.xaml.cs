using System.Windows;

namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// The member points payment's dialog: the cashier finds the member's points or balance, types the
    /// value to use and confirms; the view model's ConfirmPayAmount closes the dialog when the amount is
    /// taken (CloseUseCustomerPointsDialog), else its message is shown here.
    /// </summary>
    public partial class UseCustomerPointsPage
    {
        private CustomerPointsPaymentViewModel _viewModel;

        public UseCustomerPointsPage()
        {
            InitializeComponent();
        }

        public void SetPageData(CustomerPointsPaymentViewModel viewModel)
        {
            _viewModel = viewModel;
            DataContext = viewModel;
        }

        // UseValue has a private setter, so the typed value reaches the view model through its SetUseValueCommand.
        private void UseValueChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            _viewModel?.SetUseValueCommand.Execute(UseValueBox.Text);
        }

        private void ConfirmClick(object sender, RoutedEventArgs e)
        {
            string msg;
            if (_viewModel != null && !_viewModel.ConfirmPayAmount(out msg) && !string.IsNullOrEmpty(msg))
            {
                ShowToast(msg);
            }
        }
    }
}
