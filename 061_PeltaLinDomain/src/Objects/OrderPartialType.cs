namespace PeltaLin.Domain.Objects
{
    //客户协助订单的类型
    public enum OrderPartialType
    {
        //购物卡
        Shoppingcard = 0,
        //优惠券
        PeltaLinCopoun = 1
    }
}
