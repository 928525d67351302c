namespace PeltaLin.ScaleTool.Models
{
    using cn.dalrerio.peltalin.sync.entity;
    using System;

    /// <summary>
    /// 传秤任务
    /// </summary>
    public class SyncScaleSyncOrder : Entity
    {
        /// <summary>
        /// 单据UID
        /// </summary>
        public long uid { get; set; }
        /// <summary>
        /// 用户号
        /// </summary>
        public int userId { get; set; }
        /// <summary>
        /// 单号
        /// </summary>
        public string orderNumber { get; set; }
        /// <summary>
        /// 作业类型0-创建商品 2-广告词
        /// </summary>
        public int operateType { get; set; }
        /// <summary>
        /// 商品价格类型:1-零售价 7-市场价
        /// </summary>
        public int priceType { get; set; }
        /// <summary>
        /// 商品数量
        /// </summary>
        public int productNum { get; set; }
        /// <summary>
        /// 执行状态
        /// </summary>
        public int status { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string remark { get; set; }
        /// <summary>
        /// 计划执行时间
        /// </summary>
        public DateTime? scheduleDatetime { get; set; }
        /// <summary>
        /// 创建日期
        /// </summary>
        public DateTime? createDatetime { get; set; }
        /// <summary>
        /// 系统更新日期
        /// </summary>
        public DateTime? sysUpdateDatetime { get; set; }
    }
}
