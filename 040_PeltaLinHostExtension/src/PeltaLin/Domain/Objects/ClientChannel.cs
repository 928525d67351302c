/*
 * Codes for the channel a client request comes from, numbered explicitly from 0 (unknown) through
 * 10 (web).
 */
namespace PeltaLin.Domain.Objects
{
    public enum ClientChannel
    {
        UNKNOW = 0,
        PC =1,
        ANDROID_PAD =2,
        ANDROID_PHONE =3,
        IOS_PAD =4,
        IOS_PHONE =5,
        MINI_APP = 6,//微信hit小程序
        WECHAT_STORE = 7,//微信商城
        SELF_HELP = 8,//自助
        CRM = 9,//CRM
        WEB = 10, //WEB端
    }
}
