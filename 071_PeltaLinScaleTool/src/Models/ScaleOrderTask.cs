namespace PeltaLin.ScaleTool.Models
{
    /// <summary>
    /// 计划任务详情
    /// </summary>
    public class ScaleOrderTask : SyncScaleSyncOrderTask
    {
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
    }
}
