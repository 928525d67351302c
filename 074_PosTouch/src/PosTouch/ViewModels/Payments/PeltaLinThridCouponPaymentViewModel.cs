/*
 * A coupon payment tile on the payment page, whose amount is set by the shopper and checked by the
 * payment context rather than filled in automatically. Selecting it asks the context to accept the
 * payment and then refreshes the shown amounts. Confirming stores the requested amount in the
 * context, runs the payment's calculation and then the context's check, and only if both succeed
 * adds this view model to the page's selected list. Unselecting removes the payment from the
 * context and the page, zeroes the amounts and normally refreshes the page's discounts and
 * payments.
 */
using PeltaLin;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Threading;
using PeltaLin.Core;
using PosTouch.Views;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Forms;
using PeltaLin.PaymentModule;

namespace PosTouch.ViewModels.Payments
{
    public class PeltaLinThridCouponPaymentViewModel : PaymentViewModel
    {
        public PeltaLinThridCouponPaymentViewModel(PaymentPageViewModel pageViewModel, PaymentCaculateContext context, IPayment payment)
            : base(pageViewModel, context, payment)
        {
            EnableAutoComplete = false;
        }

        public virtual IViewCommand ReviewCommand
        {
            get
            {
                return new ActionCommand(o =>
                {
                });
            }
        }

        public override IViewCommand SelectCommand
        {
            get
            {
                // Once this payment is in the page's selected list, tapping it returns
                // ReviewCommand instead of selecting it again.
                if (PaymentPageViewModel.SelectedPayments != null
                    && PaymentPageViewModel.SelectedPayments.Contains(this))
                {
                    return ReviewCommand;
                }
                else
                {
                    return new ActionCommand(obj =>
                        {
                            string message;
                            // A refusal from the context shows its message and leaves every shown
                            // amount unchanged.
                            if (!Context.OnPaymentSelected(Payment, out message))
                            {
                                AppMessageBox.Show(message, FormStartPosition.CenterScreen);
                            }
                            else
                                UpdatePaymentContext();
                        });
                }
            }
        }

        public override decimal? RequestPayAmount
        {
            get
            {
                // Reads and writes the requestPayAmount field directly.
                return requestPayAmount;
            }
            set
            {
                requestPayAmount = value;
            }
        }

        protected override void UpdatePaymentContext()
        {
            BookAmount = Payment.BookAmount;
            // What is still owed after this payment's own paid share, e.g. payable 100 with 30
            // already paid here gives 70.
            PayAmount = Context.PayableAmount - Context.GetPaidAmount(Payment);
            RequestPayAmount = Payment.PayAmount;
            DetailContent = AppConvert.ToMoney(BookAmount, false);

            var discountAmout = Context.GetPassProductDiscountAmount();
            // When there is no positive discount, PaymentDetailContent keeps whatever text it
            // already had.
            if (discountAmout > 0) //存在有效优惠折扣金额
                PaymentDetailContent = string.Format("Key_已优惠".Localize("Full", "已优惠{0:0.##}"), discountAmout);
        }

        public override IViewCommand ConfirmPayAmountCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    // An empty entry is sent to the context as zero.
                    Context.RequestPayAmount = RequestPayAmount ?? 0m;
                    string message;
                    bool result = Payment.Caculate(Context, out message);
                    if (!result)
                    {
                        AppMessageBox.Show(message, FormStartPosition.CenterScreen);
                    }
                    else if (!Context.OnSelectedPaymentsChanged(Payment, out message))
                    {
                        AppMessageBox.Show(message, FormStartPosition.CenterScreen);
                    }
                    else
                    {
                        UpdatePaymentContext();
                        if (PaymentPageViewModel.SelectedPayments == null)
                        {
                            PaymentPageViewModel.SelectedPayments = new System.Collections.ObjectModel.ObservableCollection<PaymentViewModel>();
                        }
                        // Drops view models whose payments the context no longer holds, and this
                        // one too, so adding it at the end leaves exactly one copy.
                        PaymentPageViewModel.SelectedPayments.RemoveAll(o =>
                            !Context.SelectedPayments.Contains(o.Payment) || o == this);
                        PaymentPageViewModel.SelectedPayments.Add(this);
                    }
                });
            }
        }

        public override IViewCommand UnselectCommand
        {
            get
            {
                return new ActionCommand(state =>
                {
                    // The state "DisableResetContext" skips clearing the pass-product flag and
                    // removing the payment from the context, and only the page-side state is
                    // reset.
                    if (state == null || !state.Equals("DisableResetContext"))
                    {
                        GlobalProperty.ApplyPassProduct = false;
                        string message;
                        if (!Context.OnRemovePayment(Payment, out message))
                        {
                            AppMessageBox.Show(message, FormStartPosition.CenterScreen);
                            // If the context refuses the removal, the page and amounts are left as
                            // they were.
                            return;
                        }
                    }

                    if (PaymentPageViewModel.SelectedPayments != null)
                        PaymentPageViewModel.SelectedPayments.Remove(this);

                    BookAmount = 0;
                    Context.RequestPayAmount = 0;
                    // UpdatePaymentContext copies BookAmount back from the payment, so the zero
                    // set before the call is overwritten; DetailContent is built from that copied
                    // value.
                    UpdatePaymentContext();

                    // Zeroed again so the tile shows no booked amount after the refresh.
                    BookAmount = 0;

                    if (state != null && state.Equals("DisableRefreshOrderDiscountAndPayments"))
                        return;

                    PaymentPageViewModel.RefreshOrderDiscountAndPayments();
                    // Hands the page back to itself as the operating data, leaving this tile's
                    // input area.
                    PaymentPageViewModel.PaymentOpratePageData = PaymentPageViewModel;
                });
            }
        }
    }
}
