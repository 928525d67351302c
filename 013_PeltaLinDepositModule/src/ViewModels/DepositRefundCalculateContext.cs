/*
 * Gives the refund workflow base class what it needs to refund a deposit: a negative refund
 * amount, a refund mode and the original payments to refund against. The constructor fixes the
 * amount and spreads it over the deposit's type 1 change entries in list order. The overrides
 * expose these values, and OnCompleted uploads the refund methods selected in the base class to
 * the deposit service.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.DepositModule.ViewModels
{
    public class DepositRefundCalculateContext : RefundCalculateContext
    {
        public DepositRefundCalculateContext(DepositPage depositPage, decimal? drpositRefundAmount)
        {
            // A null drpositRefundAmount refunds the whole balance; the value is negated, so a
            // refund of 60 is held as -60.
            this.RefundAmount = (drpositRefundAmount ?? depositPage.balance) * decimal.MinusOne;
            this._depositPage = depositPage;
            _orderPayments = new List<OrderPayment>();

            // The allocation works on the positive size, so Math.Abs undoes the sign.
            var amount = Math.Abs(RefundAmount);

            // Only entries with type 1 are used, in list order, until the amount is covered.
            // Example: entries of 30 and 50 with a refund of 60 give payments of 30 and then 30,
            // the second capped because 50 exceeds the 30 left.
            foreach (var item in _depositPage.changeList.Where(o => o.type == 1))
            {
                var value = item.amount;
                // An entry larger than the remainder is capped to it and ends the loop; an equal
                // entry goes to the else branch and ends the loop when the remainder reaches zero.
                if (value > amount)
                {
                    value = amount;
                    _orderPayments.Add(new OrderPayment
                    {
                        PaymentCode = item.paymentCode,
                        LocalOrderNo = item.localOrderNo,
                        LocalPayDeviceHistory = item.payDeviceResult,
                        PayAmount = value
                    });
                    break;
                }
                else
                {
                    _orderPayments.Add(new OrderPayment
                    {
                        PaymentCode = item.paymentCode,
                        LocalOrderNo = item.localOrderNo,
                        LocalPayDeviceHistory = item.payDeviceResult,
                        PayAmount = value
                    });

                    amount -= value;
                    if (amount <= 0)
                    {
                        break;
                    }
                }
            }
        }

        private List<OrderPayment> _orderPayments;
        private DepositPage _depositPage;

        public override PaymentRefundMode PaymentRefundMode
        {
            get
            {
                // Auto is returned only while balance still equals totalAmount; once they differ,
                // the mode is Manual.
                if (_depositPage.totalAmount == _depositPage.balance)
                {
                    return PaymentRefundMode.Auto;
                }
                else
                {
                    return PaymentRefundMode.Manual;
                }
            }
        }

        public override decimal RefundAmount
        {
            get;
        }

        /// <summary>
        /// The order amount and the original amount are both the negative refund amount.
        /// </summary>
        public override decimal GetOrderAmount()
        {
            return RefundAmount;
        }

        public override IEnumerable<OrderPayment> GetOrderPayments()
        {
            return _orderPayments;
        }

        public override string GetOrderSN()
        {
            // A deposit has no order number, so a localized placeholder text is returned.
            return "OrderSn为空".Localize();
        }

        public override decimal GetOriginalAmount()
        {
            return RefundAmount;
        }

        /// <summary>
        /// These lifecycle hooks have no checks for a deposit and always succeed with an empty
        /// message.
        /// </summary>
        public override bool InitOrderInfo(out string msg)
        {
            msg = string.Empty;
            return true;
        }

        public override bool OrderConfirmation(out string msg)
        {
            msg = string.Empty;
            return true;
        }

        public override bool OnCompletedBefore(out string msg)
        {
            msg = string.Empty;
            return true;
        }

        public override bool OnCompleted(out string msg)
        {
            msg = string.Empty;

            var service = ObjectsContainer.GetObject<IDepositServices>();

            var items = new List<DepositRefundToCustomerRequestModel.Items>();
            // Each selected refund method contributes at most its first ticket payment; methods
            // that build none are skipped.
            foreach (var item in base.SelectedRefundMethods)
            {
                var ticketPayment = item.BuildTicketPayments()?.FirstOrDefault();
                if (ticketPayment != null)
                {
                    var itme = new DepositRefundToCustomerRequestModel.Items()
                    {
                        externalOrderNo = ticketPayment.externalOrderNo,
                        amount = Math.Abs(ticketPayment.Amount),
                        paymentName = ticketPayment.PayMethodName,
                        paymentCode = ticketPayment.PayMethodCode ?? 0,
                        localOrderNo = ticketPayment.localOrderNo,
                        payDeviceResult = ticketPayment.PayDeviceResult != null ? ticketPayment.PayDeviceResult.ToJson() : string.Empty
                    };
                    items.Add(itme);
                }
            }

            // The request ties the refund lines to the deposit uid and the current cashier.
            var result = service.RefundDepositToCustomer(new DepositRefundToCustomerRequestModel()
            {
                uid = this._depositPage.uid,
                cashierUid = Cashier.Current.UId,
                items = items
            }, 5000, out msg);
            // A failed upload is only logged; the method returns true either way, and msg keeps
            // whatever the service set.
            if (!result)
            {
                LoggerFactory.GetLogger().Error("上传订金退款信息失败".Localize());
            }

            return true;
        }
    }
}
