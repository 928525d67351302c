/*
 * A refund option for stored-value-card payments that needs a customer before it can be selected
 * and drops its selection whenever the customer changes.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;

namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// 储值卡的退款支付方式
    /// </summary>
    internal class StoredValueCardRefundViewModel : RefundViewModel, ICustomerChange
    {
        public StoredValueCardRefundViewModel(PaymentPageViewModel paymentPageViewModel, IPaymentRefundCaculateContext context, IPayment payment) : base(paymentPageViewModel, context, payment)
        {

        }

        protected override bool OnSelect()
        {
            // Without a customer, customer selection opens with promotions not rerun on the
            // change; selection fails if there is still no customer with a nonzero UId.
            if (Context.Customer == null || Context.Customer.UId == 0)
            {
                var viewModel = this.PaymentPageViewModel.CustomerEditViewModel;
                viewModel.NeedRunPromotionOnChangeCustomer = false;
                viewModel.Select();
                if (Context.Customer == null || Context.Customer.UId == 0)
                {
                    return false;
                }
            }
            return base.OnSelect();
        }

        void ICustomerChange.OnCustomerChanging(long? currentCustomerUid, long? newCustomerUid)
        {
            // Unselects as soon as the customer starts to change, so the selection does not carry
            // over to the new customer.
            Unselect();
        }

        void ICustomerChange.OnCustomerChanged(long? previousCustomerUid, long? currentCustomerUid)
        {

        }
    }
}
