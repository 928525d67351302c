/*
 * Stored-value card payment that draws on a member's card balance and, when the member's Credit
 * flag is 1, on a credit allowance. Caculate checks the context in a fixed order: member present,
 * full-check consistency, zero payable, request above payable, no balance, short balance, credit
 * prompt, then credit use. Along the way it sets context.ErrorCode, CustomerCreditLimitAmount and
 * CustomerCreditAmount for the caller, and only on success sets PayAmount and BookAmount.
 * GetMaxCanUseAmount and GetMaxPayAmount work out ceilings from balance and creditLimit.
 * AllowAutoCalculate reads a user setting and the selected payments to decide whether Caculate
 * replaces the request with a balance-based amount.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Objects;

namespace PeltaLin.PaymentModule.Implementations
{
    public class StoreValueCardPayment:RecordPayment
    {
        /// <summary>
        /// Resolved from ObjectsContainer when the object is built; only AllowAutoCalculate reads
        /// it.
        /// </summary>
        private IUserConfigRepository _configRepository=ObjectsContainer.GetObject<IUserConfigRepository>();

        public const int PAYCODE = 2;
        public StoreValueCardPayment() : base(PAYCODE,("储值卡").Localize(), "储值卡")
        {
        }

        public Customer Customer
        {
            get;
            private set;
        }

        /// <summary>
        /// Set by each Caculate call to payable minus already paid, by magnitude.
        /// </summary>
        public decimal NeedPayAmount
        {
            get;
            set;
        }

        /// <summary>
        /// Filled from the credit check on the credit paths of Caculate.
        /// </summary>
        public decimal? CanUseAmount
        { get; set; }

        public override bool EnableCaculateAdditionalAmountOrDiscount()
        {
            return true;
        }

        /// <summary>
        /// With Credit 0 this returns the balance if it is positive, else zero. With credit and a
        /// creditLimit of zero it returns the unsigned PayableAmount. Otherwise it returns balance
        /// plus limit, floored at zero. Example: balance -20 with limit 100 gives 80; balance -150
        /// with limit 100 gives 0.
        /// </summary>
        public decimal GetMaxCanUseAmount(Customer customer,PaymentCaculateContext context)
        {
            if (customer == null)
            {
                return decimal.Zero;
            }

            var balance = customer.GetCardMoney();

            if (customer.Credit == 0)
            {
                if (balance > decimal.Zero)
                {
                    return balance;
                }

                return decimal.Zero;
            }

            if (customer.creditLimit == decimal.Zero)
            {
                return context.PayableAmount;
            }

            var returnAmount = balance + customer.creditLimit;

            if (returnAmount < decimal.Zero)
            {
                returnAmount = decimal.Zero;
            }

            return returnAmount;
        }

        public override bool Caculate(PaymentCaculateContext context, out string msg)
        {
            msg = string.Empty;
            this.CurrentContext = context;

            context.ErrorCode = PaymentErrorCode.Normal;
            if (context.Customer == null)
            {
                msg = LocalizeExtensions.Localize("Key_请设置会员", "PeltaLin.PaymentModule", "请设置会员！");
                return false;
            }

            this.Customer = context.Customer;
            // Cleared on every call so a credit amount from an earlier call does not carry over.
            context.CustomerCreditAmount = decimal.Zero;

            //可支付的金额
            decimal orderAmount = Math.Abs(context.OrderAmount);
            decimal payableAmount = Math.Abs(context.PayableAmount);
            //已支付的金额
            var paidAmount = Math.Abs(context.GetPaidAmount(this, context.FullCheck));
            //请求支付的金额
            decimal requestPayAmount = Math.Abs(context.RequestPayAmount);
            decimal needPayAmount = this.NeedPayAmount = payableAmount - paidAmount;

            // The full check does not recompute PayAmount; it must already equal the need.
            // Example: payable 100, paid 30, so PayAmount must be 70.
            if (context.FullCheck)
            {
                if (needPayAmount != this.PayAmount)
                {
                    msg = "支付金额与应支付金额不一致，请检查！".Localize();
                    return false;
                }

                // A zero amount passes only when payable is zero and this payment is the single
                // selected one.
                if (this.PayAmount == decimal.Zero)
                {
                    if (payableAmount != decimal.Zero ||
                        context.SelectedPayments == null || context.SelectedPayments.Count != 1
                        || !context.SelectedPayments.Any(o=>o==this))
                    {
                        msg = "储值卡支付金额不能为0！".Localize();
                        return false;
                    }
                }
                return true;
            }

            //没有应付金额，可能存在存储卡找零
            if (payableAmount == decimal.Zero)
            {
                // A null selection or a non-empty selection succeeds with zero amounts; an empty
                // non-null list falls through to the checks below.
                if (context.SelectedPayments?.Any() ?? true)
                {
                    this.BookAmount = decimal.Zero;
                    this.PayAmount = decimal.Zero;
                    return true;
                }
            }

            if (requestPayAmount > payableAmount)
            {
                msg = LocalizeExtensions.Localize("Key_支付金额大于应支付金额", "PeltaLin.PaymentModule", "支付金额大于应支付金额，请检查！");
                return false;
            }


            decimal limitAmount;
            
            //无赊账模式
            if (this.Customer.GetCardMoney() <=decimal.Zero&&this.Customer.Credit==0)
            {
                msg = LocalizeExtensions.Localize("Key_会员没有余额", "PeltaLin.PaymentModule", "会员没有余额,是否充值？");
                context.ErrorCode = PaymentErrorCode.CustomerNoBalance;

                return false;
            }

            if (requestPayAmount > this.Customer.GetCardMoney()&&this.Customer.Credit==0)
            {
                msg = LocalizeExtensions.Localize("Key_会员余额不足", "PeltaLin.PaymentModule", "会员余额不足,是否充值？");
                context.ErrorCode = PaymentErrorCode.CustomerInsufficientBalance;

                return false;
            }

            // Credit is available but the caller has not yet decided whether to use it. This
            // branch always returns false: RequestCustomerCreditAmount when the check passes,
            // otherwise CustomerInsufficientBalance. The message from CheckAllowCreditAmount is
            // replaced in every case, and CanUseAmount keeps the third out value.
            if (requestPayAmount> this.Customer.GetCardMoney()&&this.Customer.Credit==1)
            {
                if (context.AllowCustomerCredit==null)
                {
                    if (context.CheckAllowCreditAmount(this.Customer, requestPayAmount, out decimal useCreditAmount, out limitAmount,out var canUseCreditAmount, out msg))
                    {
                        context.CustomerCreditLimitAmount = limitAmount;

                        if (useCreditAmount > decimal.Zero)
                        {
                            msg = LocalizeExtensions.Localize("Key_会员余额不足_赊账额度充足", "PeltaLin.PaymentModule", "会员余额不足，是否赊账？");
                        }
                        else
                        {
                            msg = LocalizeExtensions.Localize("Key_会员余额不足_未限制赊账额度", "PeltaLin.PaymentModule", "会员余额不足，是否赊账？");
                        }

                        context.ErrorCode = PaymentErrorCode.RequestCustomerCreditAmount;
                    }
                    else
                    {
                        context.CustomerCreditLimitAmount = limitAmount;

                        if (useCreditAmount > decimal.Zero)
                        {
                            msg = LocalizeExtensions.Localize("Key_会员余额不足_有赊账额度但不足", "PeltaLin.PaymentModule", "会员赊账额度不足，是否充值？");
                            context.ErrorCode = PaymentErrorCode.CustomerInsufficientBalance;
                        }
                        else
                        {
                            msg = LocalizeExtensions.Localize("Key_会员余额不足_没有赊账额度", "PeltaLin.PaymentModule", "会员当前没有赊账额度，是否充值？");
                            context.ErrorCode = PaymentErrorCode.CustomerInsufficientBalance;
                        }

                      
                    }

                    this.CanUseAmount = canUseCreditAmount;
                    return false;
                }
            }

            // Credit is approved. A failed check with a positive third out value trims the request
            // to the fifth out value; a failed check otherwise fails. The credit part is the
            // request minus any positive balance. Example: balance 30, request 80 gives credit 50;
            // balance -10, request 80 gives credit 80.
            if (requestPayAmount > this.Customer.GetCardMoney()&& this.Customer.Credit==1 && context.AllowCustomerCredit==true )
            {
                if (!context.CheckAllowCreditAmount(this.Customer, requestPayAmount, out var canUseCreditAmount, out limitAmount, out var allowCanUseCreditAmount, out msg))
                {
                    if (canUseCreditAmount > decimal.Zero)
                    {
                        requestPayAmount = allowCanUseCreditAmount.GetValueOrDefault();
                    }
                    else
                    {
                        context.CustomerCreditLimitAmount = limitAmount;
                        msg = LocalizeExtensions.Localize("Key_会员余额不足_没有赊账额度", "PeltaLin.PaymentModule", "会员余额不足，当前没有赊账额度！");

                        context.ErrorCode = PaymentErrorCode.CustomerInsufficientBalance;
                        return false;
                    }
                }

                this.CanUseAmount = allowCanUseCreditAmount;

                context.CustomerCreditLimitAmount = limitAmount;

                if (this.Customer.GetCardMoney() > decimal.Zero)
                {
                    context.CustomerCreditAmount = requestPayAmount - this.Customer.GetCardMoney();
                }
                else
                {
                    context.CustomerCreditAmount = requestPayAmount;
                }
            }

            // When auto-calculation is off, the request is replaced. With credit approved it
            // becomes balance plus creditLimit; otherwise it becomes the balance. Example: balance
            // 30, limit 100 gives 130, and for a Credit 1 member the credit part is max(0, 130 -
            // 30) = 100.
            if (!this.AllowAutoCalculate)
            {
                if (context.AllowCustomerCredit == true)
                {
                    requestPayAmount = this.Customer.GetCardMoney() + this.Customer.creditLimit;

                    if (this.Customer.Credit == 1)
                    {
                        context.CustomerCreditAmount = this.Customer.GetCardMoney() > decimal.Zero
                            ? Math.Max(decimal.Zero, requestPayAmount - this.Customer.GetCardMoney())
                            : requestPayAmount;
                    }
                }
                else
                {
                    requestPayAmount = this.Customer.GetCardMoney();
                }
            }

            // Amounts are written only on this success path; earlier failures leave the previous
            // PayAmount in place.
            this.PayAmount = requestPayAmount;
            this.BookAmount = this.PayAmount;

            return true;
        }

        /// <summary>
        /// Throws for a missing member or a Credit value other than 0 or 1. Credit 0, or credit not
        /// yet decided, caps at a positive balance or 0. Any decided credit caps at balance plus
        /// creditLimit, or returns null when creditLimit is zero.
        /// </summary>
        public override decimal? GetMaxPayAmount(PaymentCaculateContext context)
        {
            var customer = context.Customer;
            if (customer == null)
            {
                throw new NotSupportedException();
            }

            if (customer.Credit == 0)
            {
                if (customer.GetCardMoney() <= decimal.Zero)
                {
                    return 0;
                }

                return customer.GetCardMoney();
            }
            else if (customer.Credit == 1)
            {
                if (context.AllowCustomerCredit == null)
                {
                    if (customer.GetCardMoney() <= decimal.Zero)
                    {
                        return 0;
                    }

                    return customer.GetCardMoney();
                }

                if (customer.creditLimit == decimal.Zero)
                {
                    return null;
                }

                return customer.GetCardMoney() + customer.creditLimit;
            }

            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns what Caculate stored, unlike the card types, which re-sum their card lists.
        /// </summary>
        public override decimal GetActualPayAmount(PaymentCaculateContext context)
        {
            return this.PayAmount;
        }

        /// <summary>
        /// Returns true unless all of these hold: a member and context exist,
        /// EnableMaxCustomerAutoCalculateAmount is "1", some selected payment is not a prepaid,
        /// stored-value or shopping card, and the usable amount is positive and no more than
        /// payable. The usable amount is the balance, or balance plus a nonzero creditLimit when
        /// credit is approved. Example: setting on, cash plus stored value selected, balance 40,
        /// payable 100 gives false, so Caculate pays 40.
        /// </summary>
        public override bool AllowAutoCalculate
        {
            get
            {
                var customerAuthPayments = new PayMethodType[]
            {
                PayMethodType.PrepaidCard,
                PayMethodType.StoredValueCard,
                PayMethodType.ShoppingCard
            };

                // The cast gives null when CurrentContext is another type, and the method then
                // returns true.
                var context = this.CurrentContext as PaymentCaculateContext;

                //只支持储值卡支付，还要储存卡金额或者充值金额小于订单金额，不自动生成支付方式
                if (this.Customer != null&&context!=null)
                {
                    if (_configRepository.EqualsValue(UserConfigKeys.EnableMaxCustomerAutoCalculateAmount,"1"))
                    {
                        if (context.SelectedPayments.Any(o => !customerAuthPayments.Contains(o.PayMethodType)))
                        {
                            if (this.Customer.Credit == 0)
                            {
                                if (this.Customer.GetCardMoney() > decimal.Zero && this.Customer.GetCardMoney() <= context.PayableAmount)
                                {
                                    return false;
                                }
                            }
                            else
                            {
                                if (context.AllowCustomerCredit==true)
                                {
                                    if (this.Customer.creditLimit != decimal.Zero)
                                    {
                                        var cardAmount = this.Customer.creditLimit + this.Customer.GetCardMoney();

                                        if (cardAmount > decimal.Zero && cardAmount <= context.PayableAmount)
                                        {
                                            return false;
                                        }
                                    }
                                }
                                else
                                {
                                    if (this.Customer.GetCardMoney() > decimal.Zero && this.Customer.GetCardMoney() <= context.PayableAmount)
                                    {
                                        return false;
                                    }
                                }
                            }
                        }
                        
                    }
                }

                return true;
            }
        }
    }

}
