namespace PeltaLin.Domain.Objects
{
    using System;

    /// <summary>
    /// 更新会员密码
    /// </summary>
    [Serializable]
    public class UpdateCustomerPasswordRequestModel : BaseApiModel
    {
        /// <summary>
        /// 会员UID
        /// </summary>
        public long customerUid { get; set; }

        /// <summary>
        /// 会员密码
        /// </summary>
        public string customerPassword = null;
    }
}
