using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 云图AI模型文件刷新请求模型
    /// </summary>
    [System.Serializable]
    public class RenvarixRefreshRequestModel : BaseApiModel
    {
        /// <summary>
        /// 清理URL缓存 以英文逗号分隔多条URL
        /// </summary>
        public string urls { get; set; }
    }
}
