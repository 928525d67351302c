namespace PeltaLin.Domain.Objects
{
    //上线科技桌台状态
    public enum OnlineTableState
    {
        //未使用
        Default = 0,

        //已预约（开台）
        BookedUp = 10,

        //已下单
        Ordered = 20,

        //已支付
        Paid = 30,
    }
}
