/*
 * Checks the cash tendered for a payment, rejecting change that is negative, not below the
 * tendered amount, or at or above a largest-denomination limit, and can set the amount on the cash
 * payment without change.
 */
using PeltaLin;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.PaymentModule.Implementations;

namespace PeltaLin.PaymentModule
{
    public partial class CashPaymentViewModel : PaymentViewModel
    {
        public CashPaymentViewModel(PaymentPageViewModel pageViewModel, PaymentCaculateContext context, IPayment payment)
            : base(pageViewModel, context, payment)
        {
            this.Icon = "pack://application:,,,/PeltaLin.Resources;component/Images/Payment/Cash.png";
        }

        public override bool CheckRequestPayAmount(out string msg, bool fullCheck)
        {
            if (!base.CheckRequestPayAmount(out msg, fullCheck))
            {
                return false;
            }
            // Only a full check applies this rule: tendering 50 with change of 60 fails, and so
            // does any negative change.
            if (fullCheck && (((this.ChangeAmount > 0M) && (this.ChangeAmount >= this.RequestPayAmount)) || (this.ChangeAmount < 0M)))
            {
                msg = LocalizeExtensions.Localize("Key_Cash_Request_PayAmount_invalid", "PeltaLin.PaymentModule", "现金收款金额无效！");
                return false;
            }
            // Falls back to 100 when the payment is not a CashPayment or gives no limit, so change
            // of 100 is then rejected.
            decimal num = (base.Payment as CashPayment)?.LargestDenominationCurrency ?? 100;
            if (this.ChangeAmount >= num)
            {
                msg = string.Format(LocalizeExtensions.Localize("Key_Format_收入现金偏大请检查_应收_F_收入现金_F_找零_F", "PeltaLin.PaymentModule", "收入现金偏大,请检查！应收{0}，收入现金{1}，找零{2}"), this.PayableAmount, this.RequestPayAmount ?? 0M, this.ChangeAmount);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Does nothing unless the payment is a CashPayment; afterwards it copies the context's
        /// recomputed change to this view model and to the page.
        /// </summary>
        internal void SetPayAmountWithoutChangeAmount(decimal requestPayAmount)
        {
            CashPayment payment = base.Payment as CashPayment;
            if (payment != null)
            {
                payment.SetPayAmountWithoutChangeAmount(requestPayAmount);
                this.ChangeAmount = base.Context.ChangeAmount;
                this.PaymentPageViewModel.ChangeAmount = base.Context.ChangeAmount;
            }
        }
    }
}
