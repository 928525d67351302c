using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 获取又拍云授权成功响应
    /// </summary>
    [System.Serializable]
    public class RenvarixAuthSuccessResponseModel 
    {
        /// <summary>
        /// 同步又拍云请求授权
        /// </summary>
        public string Authorization { get; set; }
        /// <summary>
        /// 又拍云访问地址
        /// </summary>
        public string PublicUrl { get; set; }
        /// <summary>
        /// 文件在又拍云的完整路径
        /// </summary>
        public string fileFullPath { get; set; }
        /// <summary>
        /// 请求日期
        /// </summary>
        public string GmtDate { get; set; }
        /// <summary>
        /// 请求地址
        /// </summary>
        public string UploadUrl { get; set; }
    }
}
