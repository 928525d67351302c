/*
 * Trade kinds are Refund 1 and Reverse 2; the zero default matches neither.
 */
namespace PeltaLin.Domain.Objects
{
    //支付交易类型
    public enum PaymentTradeType
    {
        Refund = 1,
        Reverse = 2,
    }
}
