namespace PeltaLin.Domain.Objects
{
    //订单类型
    public enum TicketType
    {
        //门店单据
        StoreTicket = 0,

        //网络订单
        WebOrder = 1
    }
}
