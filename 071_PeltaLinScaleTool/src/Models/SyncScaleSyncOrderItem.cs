namespace PeltaLin.ScaleTool.Models
{
    using cn.dalrerio.peltalin.sync.entity;
    using System;

    /// <summary>
    /// 传秤数据
    /// </summary>
    public class SyncScaleSyncOrderItem : Entity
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
        /// 创建日期
        /// </summary>
        public DateTime? datetime { get; set; }
    }
}
