using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 获取又拍云授权请求参数
    /// </summary>
    [System.Serializable]
    public class RenvarixAuthRequestModel : BaseApiModel
    {
        /// <summary>
        /// 文件授权方式 PUT-上传
        /// </summary>
        public string Method { get; set; }
        /// <summary>
        /// 保存在又拍云的文件路径（不带文件名，空间中的路径）
        /// </summary>
        public string FilePath { get; set; }
        /// <summary>
        /// 附件名称。键入附件名称。该名称不能包含“/”符号，且文件名称不能为空。文件名称建议以“英文字母 +数字”形式命名。
        /// </summary>
        public string FileName { get; set; }
        /// <summary>
        /// 文件Content-MD5（可选）
        /// </summary>
        public string ContentMd5 { get; set; }
    }
}
