/*
 * Interface for loading an existing OrderPayment; returns a bool.
 */
using PeltaLin.Domain.Objects;

namespace PeltaLin.PaymentModule.Implementations
{
    /// <summary>
    /// 加载支付信息
    /// </summary>
    interface IOrderPayment
    {
        bool LoadOrderPaymentInfo(OrderPayment orderPayment);
    }
}
