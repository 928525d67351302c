/*
 * Address states of web orders. Deleted is -1, so the zero default is Unconfirmed.
 */
namespace PeltaLin.Domain.Objects
{
    //网上订单收货地址状态枚举
    public enum OrderAddressStatus
    {
        //删除
        Deleted = -1,

        //未确认
        Unconfirmed = 0,

        //已确认
        Confirmed = 1,

        //待发货
        ToBeShipped = 2,

        //已发货
        Shipped = 3,

        //发货失败
        ShippingFailed = 4,
        /// <summary>
        /// The values 5 through 10 follow ShippingFailed with no gaps.
        /// </summary>
        Abort = 5,
        DaiTiJiao = 6,
        DaiZhiFu = 7,
        DaiQianShou = 8,
        YiQianShou = 9,
        YiQuXiao = 10,
    }
}
