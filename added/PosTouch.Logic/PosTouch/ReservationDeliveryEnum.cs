namespace PosTouch
{
    /// <summary>
    /// How a reserved order reaches the customer (a ticket's ReservationDeliveryType): 1 picked up,
    /// 2 delivered, as the receipt template prints them (DataTemp: 1 自提, 2 配送).
    /// </summary>
    public enum ReservationDeliveryEnum
    {
        货到即提 = 1,
        已下单并且配送时间按经度纬度计算 = 2
    }
}
