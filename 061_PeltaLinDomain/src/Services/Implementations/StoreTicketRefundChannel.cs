/*
 * Default refund channel that refunds a ticket's payments through their configured payment
 * handlers. Execute matches the ticket payments to configured payments by code and orders them
 * with PaymentRefundSortRule. It then calls DoRefund on each payment that supports it and reports
 * progress and errors through the callback. Subclasses override CanExecute to choose their
 * tickets, and they may wrap Execute.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services.Implementations;
using PeltaLin.Infrastructure;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.Domain.Services.Implementations
{
    /// <summary>
    /// 线下退款渠道
    /// </summary>
    internal class StoreTicketRefundChannel : ITicketRefundChannel
    {
        /// <summary>
        /// 执行条件
        /// </summary>
        public virtual bool CanExecute(TicketRefundServiceMode mode, TicketRefundServiceRequestModel data)
        {
            // The base channel accepts every ticket; subclasses narrow this.
            return true;
        }

        /// <summary>
        /// 获取
        /// </summary>
        private IComparer<IPayment> GetComparer()
        {
            return new PaymentRefundSortRule();
        }

        /// <summary>
        /// 执行
        /// </summary>
        public virtual bool Execute(TicketRefundServiceMode mode, TicketRefundServiceRequestModel data, Action<ProgressStep> callBack)
        {
            IPaymentServices paymentServices = ObjectsContainer.GetObject<IPaymentServices>();
            IEnumerable<IPayment> configuredPayments = paymentServices.GetPayments(PaymentEntrance.Default);
            List<IPayment> payments = new List<IPayment>();

            //注入退款支付方式金额
            foreach (TicketPayment p in data.Payments)
            {
                // A ticket payment whose code matches no configured payment is skipped and never
                // refunded.
                var payment = configuredPayments.FirstOrDefault(prop => p.PayMethodCode == prop.GetPaymentCode());
                if (payment != null)
                {
                    payment.InitWithTicketPayment(p);
                    payments.Add(payment);
                }
            }

            //排序-以规则为主
            payments.Sort(GetComparer());

            bool isRefunded = false;//是否已退款
            bool hasErrorInRefund = false;//是否存在错误
            string errorMessage = LocalizeExtensions.Localize("Key_RefundPaymentPartialFailure", "Full", defaultText: "发生部分退款失败，请手动处理这部分退款！由于部分金额已退款，我们将正常生成单据记录。");
            string failSuccessMessage = string.Empty;
            string succuessMessage = string.Empty;
            foreach (IPayment payment in payments)
            {
                var callable = payment as IPaymentCallable;
                // Payments that do not implement IPaymentCallable are not refunded here, and they
                // do not affect the success flags.
                if (callable != null)
                {
                    if (!callable.DoRefund(callBack))
                    {
                        //记录
                        if (isRefunded)
                        {
                            hasErrorInRefund = true;
                            continue;
                        }

                        failSuccessMessage += string.Format(LocalizeExtensions.Localize("Key_支付方式退款失败", "Full", defaultText: "{0}退款失败，应退{1:0.##}元；"), payment.PaymentName, payment.PayAmount) + Environment.NewLine;
                        return false;
                    }

                    succuessMessage += string.Format(LocalizeExtensions.Localize("Key_支付方式已成功退款", "Full", defaultText: "{0}已成功退款{1:0.##}元；"), payment.PaymentName, payment.PayAmount) + Environment.NewLine;
                    //记录
                    isRefunded = true;
                }
            }

            // Only a partial failure is reported here; a refund aborted above returns false
            // without this message.
            if (hasErrorInRefund)
            {
                //失败内容上传
                callBack?.Invoke(new ProgressStep { MessageSource = "ErrorMessage", Message = errorMessage + Environment.NewLine + failSuccessMessage + succuessMessage });
            }

            return true;
        }
    }
}
