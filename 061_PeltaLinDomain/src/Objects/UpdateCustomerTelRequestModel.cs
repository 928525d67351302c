using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 修改会员注册手机号请求对象
    /// </summary>
    [Serializable]
    public class UpdateCustomerTelRequestModel:BaseApiModel
    {
        /// <summary>
        /// 会员卡uid
        /// </summary>
        public long customerUid { get; set; }
        /// <summary>
        /// 要修改的会员卡注册手机号
        /// </summary>
        public string newTel { get; set; }
    }
}
