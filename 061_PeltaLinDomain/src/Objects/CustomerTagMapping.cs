using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 标签映射
    /// </summary>
    [Serializable]
    public class CustomerTagMapping
    {
        /// <summary>
        /// 用户ID
        /// </summary>
        public int userId { get; set; }

        /// <summary>
        /// 客户UID
        /// </summary>
        public long customerUid { get; set; }

        /// <summary>
        /// 标签UID
        /// </summary>
        public long customerTagUid { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime createdDateTime { get; set; }
    }
}
