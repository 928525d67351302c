using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 发送手机验证码请求模型
    /// </summary>
    [Serializable]
    public class SendPhoneVerificationRequestModel : BaseApiModel
    {
        /// <summary>
        /// 本次消费的欠账金额
        /// </summary>
        public decimal debtMoney { get; set; }

        /// <summary>
        /// 从属欠账主体uid 用于获取其关联主体的手机号
        /// </summary>
        public string subSubjectUid { get; set; }
    }
}
