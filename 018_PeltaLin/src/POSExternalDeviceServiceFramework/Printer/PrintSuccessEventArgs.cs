using System;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer
{
    /// <summary>
    /// 打印成功事件模型
    /// </summary>
    public class PrintSuccessEventArgs : EventArgs
    {
        /// <summary>
        /// 打印任务对象
        /// </summary>
        public PrintTask PrintTask { get; set; }

        /// <summary>
        /// 打印适配器
        /// </summary>
        public IPrintAdapter PrintAdapter { get; set; }
    }
}
