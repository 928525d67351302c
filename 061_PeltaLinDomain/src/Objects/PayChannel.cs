/*
 * Payment channels. MicropayV2 and ChinaUmsMicropay take the implicit values 8 and 9, following
 * eRMB.
 */
namespace PeltaLin.Domain.Objects
{
    //支付渠道
    public enum PayChannel
    {
        None = 0,//用现金支付；用银行卡支付；用储值卡支付；用代金券支付；用微信支付；用支付宝支付
        Alipay = 1,
        Wxpay = 2,
        Jdpay = 3,
        Yizhifu = 4,
        Unpay = 5,
        Anypay = 6,
        eRMB = 7,
        MicropayV2,
        ChinaUmsMicropay,
    }
}
