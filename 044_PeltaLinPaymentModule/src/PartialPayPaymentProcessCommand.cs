/*
 * Command for partial payment. It uses the third-party POS scan-code process when that process is
 * in partial-pay mode and can execute; otherwise it falls back to PartialPayPaymentProcess's
 * StartPayCommand. Whether the command is enabled depends only on
 * PartialPayPaymentProcess.CanExecute.
 */
namespace PeltaLin.PaymentModule
{
    internal class PartialPayPaymentProcessCommand : PeltaLin.Core.ActionCommand
    {
        private PaymentPageViewModel _paymentPageViewModel;

        public PartialPayPaymentProcessCommand(PaymentPageViewModel paymentPageViewModel) : base(() => { })
        {
            _paymentPageViewModel = paymentPageViewModel;
        }

        public override bool CanExecute(object parameter)
        {
            if (!base.CanExecute(parameter))
            {
                return false;
            }

            string msg = string.Empty;
            if (!_paymentPageViewModel.PartialPayPaymentProcess.CanExecute(out msg))
            {
                return false;
            }
            return true;
        }

        public override void Execute(object parameter)
        {
            string msg = string.Empty;
            // The `as` cast gives null when the property holds another type, so the check below
            // fails and the fallback runs.
            var process = _paymentPageViewModel.ThirdPayPosScanCodePaymentProcess as ThirdPayPosScanCodePaymentProcess;
            // Because `&&` short-circuits, the scan-code CanExecute is called only in partial-pay
            // mode, and its message is ignored.
            if (process is ThirdPayPosScanCodePaymentProcess && process.UsePartialPayMode == true && _paymentPageViewModel.ThirdPayPosScanCodePaymentProcess.CanExecute(out msg))
            {
                _paymentPageViewModel.ThirdPayPosScanCodePaymentProcess.StartPay();
            }
            else
            {
                _paymentPageViewModel.PartialPayPaymentProcess.StartPayCommand.Execute(null);
            }
        }
    }
}
