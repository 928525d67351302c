namespace PeltaLin.ScaleTool.Models
{
    using cn.dalrerio.peltalin.sync.entity;
    using System;

    /// <summary>
    /// 秤标签
    /// </summary>
    public class SyncScaleRule : Entity
    {
        /// <summary>
        /// UID
        /// </summary>
        public long uid { get; set; }
        /// <summary>
        /// ID
        /// </summary>
        public int id { get; set; }
        /// <summary>
        /// 所属用户的编号
        /// </summary>
        public int userId { get; set; }
        /// <summary>
        /// 秤编号
        /// </summary>
        public string scaleNumber { get; set; }
        /// <summary>
        /// 秤名称
        /// </summary>
        public string scaleName { get; set; }
        /// <summary>
        /// 秤品牌
        /// </summary>
        public string brandName { get; set; }
        /// <summary>
        /// 秤型号
        /// </summary>
        public string modelName { get; set; }
        /// <summary>
        /// IP地址
        /// </summary>
        public string ipAddress { get; set; }
        /// <summary>
        /// 端口号
        /// </summary>
        public string portNumber { get; set; }
        /// <summary>
        /// 操作员编号
        /// </summary>
        public int operateUserId { get; set; }
        /// <summary>
        /// 是否启用
        /// </summary>
        public int enable { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string remark { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime? createDatetime { get; set; }
        /// <summary>
        /// SYS_UUPDATE_DATETIME
        /// </summary>
        public DateTime? sysUpdateDatetime { get; set; }
    }
}
