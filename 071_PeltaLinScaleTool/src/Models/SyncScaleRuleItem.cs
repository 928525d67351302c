namespace PeltaLin.ScaleTool.Models
{
    using cn.dalrerio.peltalin.sync.entity;
    
    /// <summary>
    /// 秤标签Item
    /// </summary>
    public class SyncScaleRuleItem : Entity
    {
        /// <summary>
        /// ID
        /// </summary>
        public int id { get; set; }
        /// <summary>
        /// 标签所属用户编号
        /// </summary>
        public int ruleUserId { get; set; }
        /// <summary>
        /// 标签uid
        /// </summary>
        public long ruleUid { get; set; }
        /// <summary>
        /// 实体类型
        /// </summary>
        public string entityType { get; set; }
        /// <summary>
        /// 与实体相关的Key值，如果类型为Category，则存为category的uid 值
        /// </summary>
        public long entityKey { get; set; }
        /// <summary>
        /// 包含类型:0-不包含，1-包含
        /// </summary>
        public int includeType { get; set; }
    }
}
