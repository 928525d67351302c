using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 客户标签
    /// </summary>
    [Serializable]
    public class CustomerTag
    {
        /// <summary>
        /// 标签UID
        /// </summary>
        public long Uid { get; set;}

        /// <summary>
        /// 用户ID
        /// </summary>
        public int UserId { get; set; }

        /// <summary>
        /// 标签名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 显示顺序
        /// </summary>
        public int? OrderIndex { get; set; }
        /// <summary>
        /// 分组UID
        /// </summary>
        public long groupUid { get; set; }
    }
}
