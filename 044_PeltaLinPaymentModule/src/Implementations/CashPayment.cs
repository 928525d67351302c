/*
 * Models cash as a payment method: Caculate works out how much of the outstanding amount the cash
 * covers and how much change is due, and writes the change into the shared PaymentCaculateContext.
 * In full check mode Caculate changes nothing and only verifies values set earlier.
 * BuildTicketPayment copies the results onto the ticket record. The change cap comes from a system
 * setting that is read once, in the constructor.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using System;

namespace PeltaLin.PaymentModule.Implementations
{
    /// <summary>
    /// 现金支付方式
    /// </summary>
    public class CashPayment : RecordPayment
    {
        public const int PAYCODE = 1;

        /// <summary>
        /// 使用默认的编码和描述去初始化。
        /// </summary>
        public CashPayment()
            : base(PAYCODE, "现金".Localize(), "现金")
        {
            CaculatePriority = 500;
            // The value is read only here. The property has a private setter and is assigned
            // nowhere else, so an existing instance does not see a later change to the setting.
            LargestDenominationCurrency = GetLargestDenominationCurrency();
        }


        /// <summary>
        /// 地区货币最大面值
        /// </summary>
        public decimal LargestDenominationCurrency { get; private set; }

        /// <summary>
        /// 找零
        /// </summary>
        public decimal Change { get; set; }

        /// <summary>
        /// 实收（支付）金额
        /// </summary>
        public decimal ReceivedAmount { get; set; }

        protected override TicketPayment BuildTicketPayment()
        {
            var result = base.BuildTicketPayment();
            result.Amount = PayAmount;
            result.Change = Change;
            result.ReceivedAmount = ReceivedAmount;
            // The business received amount is the same figure as the cash handed over, change
            // included.
            result.BusiReceivedAmount = ReceivedAmount;
            return result;
        }

        public override bool Caculate(PaymentCaculateContext context, out string msg)
        {
            context.ErrorCode = PaymentErrorCode.Normal;
            msg = string.Empty;
            CurrentContext = context;
            //需要取绝对值是因为支付实体的金额都是负数
            decimal payable = Math.Abs(context.PayableAmount);
            // This is the amount already covered by other payments in the context, so payment is
            // what remains for this cash payment to cover.
            decimal odl_paidPayment = Math.Abs(context.GetPaidAmount(this));
            decimal payment = payable - odl_paidPayment;

            // Example that passes: received 100, pay 88 and change 12 pass the first test. The 12
            // must also equal the context's change and must not exceed the largest denomination.
            if (context.FullCheck)
            {
                if (ReceivedAmount != Change + PayAmount)
                {
                    msg = "内部异常：现金支付金额有误".Localize();
                    return false;
                }
                if (Change != context.ChangeAmount)
                {
                    msg = "内部异常：找零金额不一致，请检查！".Localize();
                    return false;
                }
                if (payment!=PayAmount)
                {
                    msg = "支付金额与应支付的金额不一致，请检查！".Localize();
                    return false;
                }
                if (Change > 0 && Change > LargestDenominationCurrency)
                {
                    msg = string.Format("当前地区货币最大面值为{0},找零{1},找零金额有误，请检查！".Localize(), LargestDenominationCurrency, Change);
                    return false;
                }
                
            }
            else
            {
                // With a negative payable and a deposit, nothing is booked and the whole absolute
                // payable is returned as change, so a payable of -30 gives a change of 30.
                if (context.PayableAmount < 0 && context.Deposit > 0)
                {
                    BookAmount = 0m;
                    Change = Math.Abs(context.PayableAmount);
                    CurrentContext.ChangeAmount = Change;
                }
                else
                {
                    decimal rp = Math.Abs(context.RequestPayAmount);
                    ReceivedAmount = rp;
                    PayAmount = payment;
                    Change = ReceivedAmount - payment;
                    BookAmount = ReceivedAmount;

                    // Underpayment: 50 received against 88 due gives a change of -38, so the cash
                    // pays only 50 and no change is recorded.
                    if (Change < 0)
                    {
                        PayAmount = ReceivedAmount;
                        CurrentContext.ChangeAmount = 0;
                        Change = 0;
                    }
                    else
                    {
                        CurrentContext.ChangeAmount = Change;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Makes the cash pay exactly payAmount with no change. The context is cleared only when
        /// one has been stored, as Caculate does.
        /// </summary>
        internal void SetPayAmountWithoutChangeAmount(decimal payAmount)
        {
            ReceivedAmount = payAmount;
            PayAmount = payAmount;
            Change = 0;
            if (CurrentContext != null)
            {
                CurrentContext.ChangeAmount = 0;
            }
        }

        /// <summary>
        /// Returns the Cash_LargestDenominationCurrency setting as a decimal, or 100 when the
        /// setting is empty or does not parse. PaymentSettingsService uses it as well.
        /// </summary>
        internal static decimal GetLargestDenominationCurrency()
        {
            var localValue = ObjectsContainer.GetObject<ISystemSettingRepository>().GetValue(SystemSettingKey.Cash_LargestDenominationCurrency);
            decimal value;
            if (!string.IsNullOrEmpty(localValue))
            {
                if (!decimal.TryParse(localValue, out value))
                {
                    value = 100;
                }
            }
            else
            {
                value = 100;
            }
            return value;
        }

        public override decimal GetActualPayAmount(PaymentCaculateContext context)
        {
            // Because this includes the change, it can exceed PayAmount.
            return this.ReceivedAmount;
        }
    }
}
