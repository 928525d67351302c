/*
 * Refund condition that applies to every ticket. It rejects the refund when the ticket was paid
 * with more than one third-party payment line, and it takes the list of third-party methods from
 * the payment repository.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.Domain.Services.Implementations
{
    /// <summary>
    /// 多个第三方支付限制
    /// </summary>
    public class MultiThirdPayCondition : ITicketRefundCondition
    {
        /// <summary>
        /// 是否满足当前验证
        /// </summary>
        public bool CanExecute(TicketRefundServiceMode mode, TicketRefundServiceRequestModel data)
        {
            return true;
        }

        /// <summary>
        /// 验证
        /// </summary>
        public bool Verify(TicketRefundServiceRequestModel data, Action<ProgressStep> callBack)
        {
            //支付方式信息
            IPaymentRepository paymentRepository = ObjectsContainer.GetObject<IPaymentRepository>();
            // Fetched anew on every Verify call; the comparison below uses only PayMethodCode.
            IEnumerable<PayMethodSwitch> thirdPayMethods = paymentRepository.GetThirdPayments();

            //本单中使用多个第三方支付
            List<TicketPayment> thirdPayMethodsInTicket = data.TicketSourcePayments.Where(o => thirdPayMethods.Any(p => o.PayMethodCode == p.PayMethodCode)).ToList();

            //不支持多个第三方支付
            if (thirdPayMethodsInTicket.Count > 1)
            {
                callBack?.Invoke(new ProgressStep { MessageSource = "ErrorMessage", Message = LocalizeExtensions.Localize("Key_多个第三方支付限定退款", "Full", defaultText: "本单据使用多个第三方支付，暂不支持退货！") });
                return false;
            }

            return true;
        }
    }
}
