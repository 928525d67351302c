using System.Windows;
using PeltaLin.Domain.Services;

namespace PosTouch.Views.ChildViews.PaymentViews
{
    /// <summary>
    /// The window that stays open while a pay device charges (ShenNengDaPaymentViewModel): the worker closes it
    /// with DialogResult true when the device answers; the cashier may instead complete the payment by hand with
    /// the device's transaction number (DialogResult false, Note holds the number) or cancel it (DialogResult
    /// false, no Note). Written from its caller; no part holds it.
    /// </summary>
    public partial class PaymentWaitingView : Window
    {
        private bool completeShow;

        public PaymentWaitingView(IPayment payment)
        {
            InitializeComponent();
            Payment = payment;
            txtPaymentName.Text = payment == null ? string.Empty : payment.PaymentName;
        }

        public IPayment Payment { get; private set; }

        public string Message
        {
            get { return txtMessage.Text; }
            set { txtMessage.Text = value; }
        }

        /// <summary>Shows the transaction number box and the "complete" button for manual completion.</summary>
        public bool CompleteShow
        {
            get { return completeShow; }
            set
            {
                completeShow = value;
                pnlComplete.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>The transaction number the cashier typed to complete the payment by hand.</summary>
        public string Note { get; private set; }

        private void CompleteClick(object sender, RoutedEventArgs e)
        {
            var no = txtTransactionNo.Text == null ? string.Empty : txtTransactionNo.Text.Trim();
            if (string.IsNullOrEmpty(no))
            {
                txtTransactionNo.Focus();
                return;
            }
            Note = no;
            DialogResult = false;
        }

        private void CancelClick(object sender, RoutedEventArgs e)
        {
            Note = null;
            DialogResult = false;
        }
    }
}
