using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 获取vip用户状态
    /// </summary>
    [Serializable]
    public class VipUserResponse : ApiResult
    {
        /// <summary>
        /// 状态数据
        /// </summary>
        public VipUserStatus data { get; set; }
    }
}
