using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 服务到期时间记录
    /// </summary>
    [Serializable]
    public class ServiceExpirationLog
    {
        /// <summary>
        /// 服务编号
        /// </summary>
        public Int64 vipTypeNumber { get; set; }
        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime startDatetime { get; set; }
        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime endDatetime { get; set; }
        /// <summary>
        /// 名称
        /// </summary>
        public string name { get; set; }
        /// <summary>
        /// 是否显示
        /// </summary>
        public int isShow { get; set; }
    }
}
