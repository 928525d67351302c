/*
 * Page for entering a refund amount on one refundable payment item: a confirmed close keeps the
 * entered PendingRefundAmount, and any other close clears it to null.
 */
using PeltaLin.UIKit.Commands;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.PaymentModule.Views
{
    public partial class ChangeOrderInputRefundAmountPage : WindowPage
    {
        /// <summary>
        /// Set by Confirm around CloseWindow and reset on each load and after Confirm, so only a
        /// close reached through Confirm keeps the amount.
        /// </summary>
        private bool _isConfirm;
        private ChangeOrderRefundablePaymentItemViewModel _changeOrderRefundablePaymentItemViewModel;

        public ChangeOrderInputRefundAmountPage()
        {
            InitializeComponent();
            Keyboard.ConfirmCommand = new RelayCommand(Confirm);
        }

        internal void SetPageData(ChangeOrderRefundablePaymentItemViewModel changeOrderRefundablePaymentItemViewModel)
        {
            this._changeOrderRefundablePaymentItemViewModel = changeOrderRefundablePaymentItemViewModel;
            this.DataContext = _changeOrderRefundablePaymentItemViewModel;
        }

        protected override void OnLoaded()
        {
            base.OnLoaded();
            _isConfirm = false;
        }

        protected override void OnWindowClosed()
        {
            base.OnWindowClosed();

            // A page whose item was never set by SetPageData has nothing to clear.
            if (!_isConfirm && _changeOrderRefundablePaymentItemViewModel != null)
            {
                _changeOrderRefundablePaymentItemViewModel.PendingRefundAmount = null;
            }
        }

        void Confirm()
        {
            _isConfirm = true;
            this.CloseWindow();
            _isConfirm = false;
        }
    }
}
