/*
 * Carries the input for one amount calculation. It holds the selected payments that can calculate,
 * the context they came from, the payment whose amount is being typed with its typed amount, and a
 * caller-supplied callback that yields the requested amount of any payment.
 */
using PeltaLin.Domain.Objects;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.PaymentModule.Implementations
{
    class CalculateAmountRequest
    {
        decimal? _requestPayAmountOfInputingPayment;
        /// <summary>
        /// The callback comes from the caller and may be null, in which case GetRequestPayAmount
        /// yields null for every payment.
        /// </summary>
        Func<IPaymentCalculable, decimal?> _getRequestPayAmount;

        public CalculateAmountRequest(PaymentCaculateContext paymentCaculateContext, Func<IPaymentCalculable, decimal?> getRequestPayAmountCallback)
        {
            if (paymentCaculateContext == null)
            {
                throw new ArgumentNullException("paymentCaculateContext");
            }
            _getRequestPayAmount = getRequestPayAmountCallback;

            // A null selection on the context becomes an empty list, so consumers can enumerate it
            // without null checks. The list is built once here, so replacing the context's
            // selection later is not reflected in it.
            this.SelectedPayments = paymentCaculateContext.SelectedPayments?.OfType<IPaymentCalculable>().ToList() ?? new List<IPaymentCalculable>();
            this.PaymentCaculateContext = paymentCaculateContext;
        }

        public IPaymentCalculable InputingRequestPayAmountPayment { get; set; }

        /// <summary>
        /// 正在输入请求支付金额的支付方式的请求金额。
        /// </summary>
        public decimal? RequestPayAmountOfInputingPayment
        {
            get
            {
                return _requestPayAmountOfInputingPayment;
            }
            set
            {
                // Null clears the typed amount and zero is accepted; any negative value throws.
                if (value != null && value < 0)
                {
                    throw new ArgumentOutOfRangeException();
                }

                _requestPayAmountOfInputingPayment = value;
            }
        }


        /// <summary>
        /// 已选择的支付方式。会剔除没有实现IPaymentCalculable得支付方式。
        /// </summary>
        public List<IPaymentCalculable> SelectedPayments { get; private set; }

        public PaymentCaculateContext PaymentCaculateContext { get; private set; }

        /// <summary>
        /// 获取某个支付方式的请求支付金额。
        /// </summary>
        /// <param name="payment"></param>
        /// <returns></returns>
        public decimal? GetRequestPayAmount(IPaymentCalculable payment)
        {
            if (payment == null)
            {
                throw new ArgumentNullException("payment");
            }
            // Returns whatever the callback gives for this payment; it does no checking of its own
            // beyond the null payment guard.
            return _getRequestPayAmount?.Invoke(payment);
        }
    }
}
