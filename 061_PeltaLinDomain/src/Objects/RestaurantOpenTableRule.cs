namespace PeltaLin.Domain.Objects
{
    using System;

    /// <summary>
    /// 添菜规则
    /// </summary>
    [Serializable]
    public class RestaurantOpenTableRule
    {
        /// <summary>
        /// userId
        /// </summary>
        public long UserID { get; set; }

        /// <summary>
        /// 规则Id
        /// </summary>
        public long Uid { get; set; }

        /// <summary>
        /// 添菜类型：1.区域，2.商品
        /// </summary>
        public int OpenTableType { get; set; }

        /// <summary>
        /// 规则类型：1.不限制，2，允许，3.禁止
        /// </summary>
        public int RuleType { get; set; }

        /// <summary>
        /// 启用状态： 1.启用，0不启用
        /// </summary>
        public int Enable { get; set; }

        /// <summary>
        /// createDateTime
        /// </summary>
        public DateTime CreatedDateTime { get; set; }

        /// <summary>
        /// UpdatedDatetime
        /// </summary>
        public DateTime UpdatedDatetime { get; set; }
    }
}
