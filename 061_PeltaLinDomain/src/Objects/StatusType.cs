namespace PeltaLin.Domain.Objects
{
    //网络订单状态
    public enum StatusType
    {
        /// <summary>
        /// Values are not ordered by progress. Kitchen and hang states are negative (-100, -99),
        /// and 6 and 7 are unused.
        /// </summary>
        NULL = 0,

        //网络订单刚创建(代发货订单)
        SYNCED = 1,

        //已发货
        SHIPPED = 2,

        //已退款(订单取消)
        CANCELED = 3,

        //已成交
        COMPLETED = 4,

        //新订单确认
        NEW_ORDER_CONFIRMED = 5,

        //物流已推送
        LOGISTICS_PUSH = 8,

        //已收货
        USER_RECEIVED = 9,

        //制作中
        MEALPREPARATION = 100,

        //后厨制作
        KITCHENED = -100,

        //挂单
        HANGORDERED = -99
    }
}
