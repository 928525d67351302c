using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 会员归属信息
    /// </summary>
    [Serializable]
    public class BelongerInfo
    {
        /// <summary>
        /// 是否是代理商用户
        /// </summary>
        public bool isAgentUser { get; set; }
        /// <summary>
        /// 代理商名称
        /// </summary>
        public string agentName { get; set; }
        /// <summary>
        /// 代理商联系电话
        /// </summary>
        public string agentTel { get; set; }
    }
}
