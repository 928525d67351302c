/*
 * Handles the payment-page behaviour for a payment whose deductible amount comes from the
 * context's additional-rate discount, building on the third-party scan-code payment view model.
 * Selecting it asks the context for permission, refreshes its amounts, and then either opens a
 * scan-code input page or shows itself. Confirming runs the payment's calculation and the
 * context's change check, then makes this view model the last entry in the page's selected list.
 * DQPayAmount is shown in the detail text and copied onto the payment, and a zero value turns
 * confirmation into unselecting.
 */
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Domain.Services.Implementations;
using PeltaLin.Infrastructure;
using PeltaLin.Core;
using PosTouch.Views;
using ResourceManager = PeltaLin.Domain.Objects.ResourceManager;
using PeltaLin.PaymentModule;


namespace PosTouch.ViewModels.Payments
{
    public class DQWorkerCardPaymentViewModel : ThirdPayPosScanCodePaymentViewModel
    {
        public DQWorkerCardPaymentViewModel(PaymentPageViewModel pageViewModel, PaymentCaculateContext context, IPayment payment)
            : base(pageViewModel, context, payment)
        {
        }

        public decimal DQPayAmount
        {
            get; set;
        }
        protected override void UpdatePaymentContext()
        {
            BookAmount = payment.BookAmount;
            // This is the amount still owed: the payable total minus what the context counts as
            // already paid, given this payment. For example, payable 100 with 30 paid gives 70.
            PayAmount = context.PayableAmount - context.GetPaidAmount(payment);
            RequestPayAmount = payment.PayAmount;
            var pay = payment as DQWorkerCardPayment;
            decimal foreignAmount;
            // When the context reports an additional-rate discount under this key, the discount
            // text replaces the base detail content; otherwise the base class fills the content.
            if (context.GetAdditionalRateDiscountAmount("AdditionalRatePrice", out foreignAmount)
                )
            {
                // The discount can come back negative, so its absolute value is stored on both
                // this view model and the payment. For example, -15 becomes 15.
                pay.DQPayAmount = DQPayAmount = System.Math.Abs(foreignAmount);
                PaymentDetailContent = string.Format("Key_DQ_Payment_Detail".Localize("抵扣 {0:C2}"), DQPayAmount);
                DetailContent = AppConvert.ToMoney(BookAmount,false);
            }
            else
            {
                base.UpdatePaymentContext();
            }
        }


        public override IViewCommand SelectCommand
        {
            get
            {
                // A payment that is already selected opens its review command instead of being
                // selected again.
                return
                    pageViewModel.SelectedPayments != null && pageViewModel.SelectedPayments.Contains(this)
                        ? ReviewCommand
                        : new ActionCommand(obj =>
                        {
                            string msg;
                            if (!context.OnPaymentSelected(payment, out msg))
                            {
                                AppMessageBox.Show(msg, System.Windows.Forms.FormStartPosition.CenterScreen);
                                return;
                            }
                            // Amounts are refreshed only after the context accepts the selection,
                            // and before the page recomputes discounts, so the page sees this
                            // payment's new values.
                            HasOpreate = true;
                            UpdatePaymentContext();
                            pageViewModel.RefreshOrderDiscountAndPayments();

                            // The first payment gets a new scan-code input page flagged as first;
                            // later payments show this view model directly.
                            if (IsFirstPayment)
                            {
                                pageViewModel.PaymentOpratePageData = new InputThirdPayPosScanCodeViewModel(this,
                                    pageViewModel) { IsFirstPayment = true };

                            }
                            else
                            {
                                pageViewModel.PaymentOpratePageData = this;
                            }
                        });
            }
        }


        public override IViewCommand KeyboardCancelCommand
        {
            get
            {
                // Cancelling from the keyboard unselects the payment.
                return UnselectCommand;
            }
        }
        public override IViewCommand ConfirmPayAmountCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    // With no deductible amount there is nothing to pay, so confirmation becomes
                    // an unselect.
                    if (DQPayAmount == decimal.Zero)
                    {
                        ViewCommandExecutor.RunCommand(UnselectCommand, null);
                        return;
                    }
                    // The requested amount is set on the context before the payment calculates
                    // against that same context.
                    context.RequestPayAmount = RequestPayAmount;
                    string msg;

                    if (!payment.Caculate(context, out msg))
                    {
                        AppMessageBox.Show(msg, System.Windows.Forms.FormStartPosition.CenterScreen);
                        return;
                    }
                    if (!context.OnSelectedPaymentsChanged(payment, out msg))
                    {
                        AppMessageBox.Show(msg, System.Windows.Forms.FormStartPosition.CenterScreen);
                        return;
                    }
                    UpdatePaymentContext();
                    if (pageViewModel.SelectedPayments == null)
                    {
                        pageViewModel.SelectedPayments = new List<PaymentViewModel>();
                    }

                    // This removes page entries whose payment the context no longer lists, as well
                    // as this one, so the Add below leaves exactly one entry for this view model,
                    // at the end.
                    pageViewModel.SelectedPayments.RemoveAll(o => !context.SelectedPayments.Contains(o.payment) || o == this);
                    pageViewModel.SelectedPayments.Add(this);
                    pageViewModel.RefreshOrderDiscountAndPayments();

                    // A caller passing the string IsFirstPayment skips opening a new input page;
                    // any other or null parameter opens one.
                    if (obj?.ToString() != "IsFirstPayment")
                    {
                        pageViewModel.PaymentOpratePageData = new InputThirdPayPosScanCodeViewModel(this, pageViewModel);
                    }
                });
            }
        }
    }
}
