/*
 * Payment window kinds; zero is Default, so an unset field reads Default.
 */
namespace PeltaLin.Domain.Objects
{
    //支付界面窗口类型
    public enum PaymentWindowTypes
    {
        Default = 0,

        //超市便利
        Supermarket = 1,
    }
}
