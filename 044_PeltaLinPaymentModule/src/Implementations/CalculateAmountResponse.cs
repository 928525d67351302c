/*
 * Collects the output of one amount calculation for a given request: the amount still to pay, the
 * change, and a per-payment table of automatically calculated amounts. Calculation rules fill that
 * table through AddOrUpdateCalculatedAmount, and readers query it through GetCalculatedAmount.
 */
using PeltaLin.Domain.Services;
using System;
using System.Collections.Generic;
using System.Windows.Controls.Primitives;

namespace PeltaLin.PaymentModule.Implementations
{
    /// <remarks>
    /// 参数最好都为不可变类型（imutable type)，如果为可变类型，需要考虑及时拷贝一份，以免被外部修改。
    /// </remarks>
    class CalculateAmountResponse
    {
        /// <summary>
        /// Keyed by the payment object, so lookups match by the key type's equality, and each
        /// payment holds at most one amount.
        /// </summary>
        Dictionary<IPaymentCalculable, decimal> _autoCalculatedAmounts = new Dictionary<IPaymentCalculable, decimal>();

        public CalculateAmountResponse(CalculateAmountRequest request)
        {
            this.Request = request;
        }

        public CalculateAmountRequest Request { get; }

        /// <summary>
        /// 根据选中的支付方式和输入值，计算出的实际应付金额。
        /// </summary>
        public decimal NeedPayAmount { get; set; }

        /// <summary>
        /// 根据选中的支付方式和输入值，计算出的找零金额。其值为non-positive。
        /// </summary>
        public decimal ChangeAmount { get; set; }

        /// <summary>
        /// 支付方式自动计算出的实际支付金额。
        /// </summary>
        public IDictionary<IPaymentCalculable, decimal> AutoCalculatedAmounts { get { return _autoCalculatedAmounts; } }

        /// <summary>
        /// 获取某付款方式自动计算的金额货币化金额，此支付方式经过了自动计算，
        /// </summary>
        /// <param name="payment"></param>
        /// <param name="calculatedAmount"></param>
        /// <returns></returns>
        public bool GetCalculatedAmount(IPayment payment, out decimal calculatedAmount)
        {
            // This overload only forwards. A null payment, or one that does not implement
            // IPaymentCalculable, ends in the generic exception below rather than an argument
            // exception.
            IPaymentCalculable paymentCalculable = payment as IPaymentCalculable;
            if (paymentCalculable == null)
            {
                throw new Exception("实现错误");
            }
            return GetCalculatedAmount(paymentCalculable, out calculatedAmount);
        }

        public bool GetCalculatedAmount(IPaymentCalculable payment, out decimal calculatedAmount)
        {
            // The out value is 0 whenever the payment has no entry, so callers must check the
            // return value to tell a missing entry from a calculated 0.
            calculatedAmount = 0;
            if (payment == null) throw new ArgumentException();

            if (_autoCalculatedAmounts.ContainsKey(payment))
            {
                calculatedAmount = this._autoCalculatedAmounts[payment];
                return true;
            }
            return false;
        }

        public void AddOrUpdateCalculatedAmount(IPaymentCalculable payment, decimal autoCalculatedAmounts)
        {
            if (payment == null)
            {
                throw new ArgumentNullException("payment");
            }

            // Adding the same payment twice overwrites the earlier amount instead of throwing.
            if (_autoCalculatedAmounts.ContainsKey(payment))
            {
                _autoCalculatedAmounts[payment] = autoCalculatedAmounts;
            }
            else
            {
                _autoCalculatedAmounts.Add(payment, autoCalculatedAmounts);
            }
        }
    }
}
