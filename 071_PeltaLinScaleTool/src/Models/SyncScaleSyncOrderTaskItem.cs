namespace PeltaLin.ScaleTool.Models
{
    using cn.dalrerio.peltalin.sync.entity;
    using System;

    /// <summary>
    /// 计划任务单同步的明细
    /// </summary>
    public class SyncScaleSyncOrderTaskItem : Entity
    {
        /// <summary>
        /// ID
        /// </summary>
        public int id { get; set; }
        /// <summary>
        /// 用户号
        /// </summary>
        public int orderUserId { get; set; }
        /// <summary>
        /// 单据UID
        /// </summary>
        public long orderUid { get; set; }
        /// <summary>
        /// 商品UID
        /// </summary>
        public long productUid { get; set; }
        /// <summary>
        /// 秤上价格，与进销价类型相对应
        /// </summary>
        public decimal scalePrice { get; set; }
        /// <summary>
        /// 创建日期
        /// </summary>
        public DateTime datetime { get; set; }
    }
}
