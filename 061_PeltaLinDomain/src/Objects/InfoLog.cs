using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 日志
    /// </summary>	
    [Serializable]
    public class InfoLog
    {
        /// <summary>
        /// Id
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// 错误等级
        /// </summary>
        public LogLevel Level { get; set; }

        /// <summary>
        /// 异常内容
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// 异常Id
        /// </summary>
        public long EventId { get; set; }

        /// <summary>
        /// 异常来源
        /// </summary>
        public string Source { get; set; }

        /// <summary>
        /// Set by whoever creates the entry; this class gives no default, so an entry saved without
        /// setting it carries DateTime.MinValue.
        /// </summary>
        public DateTime CreateTime { get; set; }
    }
}
