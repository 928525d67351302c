namespace PeltaLin.Domain.Objects
{
    //订单搜索类型
    public enum TicketSearchType
    {
        //无
        None = 0,

        //订单编码
        LocalOrderNo = 1,

        //客户编码
        CustomerNumber = 2,

        //预付卡编号
        PrepaidCardNo = 3,

        //商品卡券兑换码
        PayMethodCode = 4,

        //排队号
        LineUp = 5,

        //应付
        Receivable = 6,
    }
}
