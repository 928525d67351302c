using System;
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// Refunding the balance of a deposit: the deposit (its balance) and the payments it was paid
    /// with, which DepositRefundView lists as the ways the balance goes back. Held in no part:
    /// written from DepositRefundView.SetPageData.
    /// </summary>
    public class DepositBalanceRefundCalculateContext
    {
        private readonly List<OrderPayment> _orderPayments;

        public DepositBalanceRefundCalculateContext(DepositDTO depositInfo, IEnumerable<OrderPayment> orderPayments)
        {
            DepositInfo = depositInfo ?? throw new ArgumentNullException(nameof(depositInfo));
            _orderPayments = orderPayments == null ? new List<OrderPayment>() : new List<OrderPayment>(orderPayments);
        }

        public DepositDTO DepositInfo { get; }

        public IEnumerable<OrderPayment> GetOrderPayments()
        {
            return _orderPayments;
        }
    }
}
