using System;

namespace PeltaLin.POSExternalDeviceServiceFramework
{
    /// <summary>
    /// 日志
    /// </summary>
    public interface ILogger
    {
        /// <summary>
        /// 记录错误日志
        /// </summary>
        /// <param name="title"></param>
        /// <param name="ex"></param>
        void Error(string title, Exception ex);
        /// <summary>
        /// 记录错误日志
        /// </summary>
        /// <param name="title"></param>
        void Error(string title);
    }
}
