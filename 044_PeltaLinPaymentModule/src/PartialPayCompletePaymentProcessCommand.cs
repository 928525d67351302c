/*
 * Wraps the page's PartialPayCompletePaymentProcess as a bindable command. It is enabled only when
 * nothing remains to pay and the process accepts, and executing it runs that process's
 * StartPayCommand. The action given to the base is empty, so all the work happens in Execute.
 */
namespace PeltaLin.PaymentModule
{
    internal class PartialPayCompletePaymentProcessCommand : PeltaLin.Core.ActionCommand
    {
        private PaymentPageViewModel _paymentPageViewModel;

        public PartialPayCompletePaymentProcessCommand(PaymentPageViewModel paymentPageViewModel) : base(()=>{ })
        {
            _paymentPageViewModel = paymentPageViewModel;
        }

        public override bool CanExecute(object parameter)
        {
            if (!base.CanExecute(parameter))
            {
                return false;
            }

            // Any nonzero remainder disables the command, whether it is positive or negative.
            if (_paymentPageViewModel.NeedPayAmount != 0)
            {
                return false;
            }

            string msg = string.Empty;
            // The process's message is discarded, because only the true or false result matters
            // for enablement.
            if(!_paymentPageViewModel.PartialPayCompletePaymentProcess.CanExecute(out msg))
            {
                return false;
            }
            

            return true;
        }

        public override void Execute(object parameter)
        {
            _paymentPageViewModel.PartialPayCompletePaymentProcess.StartPayCommand.Execute(null);
        }
    }
}
