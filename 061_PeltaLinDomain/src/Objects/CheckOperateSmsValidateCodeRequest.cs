/*
 * Serializable request body for checking an operation SMS code. It pairs the cashier UID and the
 * send-event UID with the code the client typed.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class CheckOperateSmsValidateCodeRequest : BaseApiModel
    {
        /// <summary>
        /// 收银员Uid
        /// </summary>
        public long cashierUid { get; set; }

        /// <summary>
        /// 发送验证码事件ID
        /// </summary>
        public long sendValidateCodeEventUid { get; set; }

        /// <summary>
        /// 客户端输入短信验证码
        /// </summary>
        public string clientInputValidateCode { get; set; }

    }
}
