using System;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer
{
    /// <summary>
    /// Carries a status message together with the task and adapter it refers to.
    /// </summary>
    public class PrintStatusEventArgs : EventArgs
    {
        /// <summary>
        /// 消息
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// 打印任务
        /// </summary>
        public PrintTask PrintTask { get; set; }

        /// <summary>
        /// 打印适配器
        /// </summary>
        public IPrintAdapter PrintAdapter { get; set; }
    }
}
