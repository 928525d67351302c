/*
 * Declares automatic pay-amount calculation from a PaymentCaculateContext, returning the amount
 * through out, plus a settable IsManualChecked flag.
 */
using System;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Services
{
    public interface IAutoCostPayable
    {
        /// <summary>
        /// 自动计算当前可支付金额大小
        /// </summary>
        bool GetAutoCostPayAmount(PaymentCaculateContext context,out Decimal payAmount);

        bool IsManualChecked { get; set; }

    }
}
