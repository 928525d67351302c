namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 验证消费短信验证码请求
    /// </summary>
    public class CheckConsumeSmsValidateCodeRequest : BaseApiModel
    {
        /// <summary>
        /// 收银员UID
        /// </summary>
        public long cashierUid { get; set; }

        /// <summary>
        /// 客户端输入验证码
        /// </summary>
        public string clientInputValidateCode { get; set; }

        /// <summary>
        /// 发送短息事件UID
        /// </summary>
        public long sendValidateCodeEventUid { get; set; }
    }
}
