using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 又拍云AITool请求
    /// </summary>
    [System.Serializable]
    public class RenvarixAIToolRequestModel : BaseApiModel
    {
        /// <summary>
        /// 又拍云userId
        /// </summary>
        public string userId { get; set; }
        /// <summary>
        /// posPal后台Id
        /// </summary>
        public long uid { get; set; }
        /// <summary>
        /// 压缩包处理状态（3.初始化中；4.初始化成功；5.初始化失败）
        /// </summary>
        public int status { get; set; }
        /// <summary>
        /// 模型压缩包处理情况备注信息（操作失败时)
        /// </summary>
        public string message { get; set; }
    }
}
