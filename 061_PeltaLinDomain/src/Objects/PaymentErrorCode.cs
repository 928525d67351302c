namespace PeltaLin.Domain.Objects
{
    //支付错误代码
    public enum PaymentErrorCode
    {
        //正常
        Normal = 0,

        //会员卡余额查询失败
        CustomerNoBalance = 1,

        //会员余额不足
        CustomerInsufficientBalance = 2,

        //需求需会员额度大于信用额度
        CustomerCreditAmountLimitExceeded = 3,

        //需要手动输入付款额度
        RequestCustomerCreditAmount = 4,
    }
}
