using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 下载请求回报状态
    /// </summary>
    public class DownloadResponseModel
    {
        /// <summary>
        /// 回调响应状态
        /// </summary>
        public string Msg { get; set; }

        /// <summary>
        /// Null when the remote file's modification time is not known.
        /// </summary>
        public DateTime? RemoteFileLastModifyTime { get; set; }
    }
}
