using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 时间
    /// </summary>
    [Serializable]
    public class ServerTime : ApiResult
    {
        /// <summary>
        /// 系统时间
        /// </summary>
        public DateTime systeTime { get; set; }
    }
}
