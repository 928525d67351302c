using System;
using Newtonsoft.Json;
using PeltaLin.Infrastructure.Data.Json;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 激活权益卡请求模型
    /// </summary>
    [Serializable]
    public class ActivatePrivilegeCardRequestModel : BaseApiModel
    {
        /// <summary>
        /// 权益卡主键
        /// </summary>
        public long privilegeCardUid { get; set; }

        /// <summary>
        /// 收银员
        /// </summary>
        public long cashierUid{ get; set; }
        

    }
}
