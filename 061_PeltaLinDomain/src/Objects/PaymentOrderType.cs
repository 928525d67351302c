/*
 * Payment document kinds start at 1, so zero, the default, names none of them.
 */
namespace PeltaLin.Domain.Objects
{
    //支付单据类型
    public enum PaymentOrderType
    {
        StoreTicket = 1,
        WebOrder_Cashed = 2,//线上已支付
        WebOrder_NotCashed = 3//线上未支付
    }
}
