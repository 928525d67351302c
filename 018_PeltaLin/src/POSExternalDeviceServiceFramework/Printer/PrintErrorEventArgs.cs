/*
 * Carries the description of a failed print together with the PrintTask that was passed in and the
 * IPrintAdapter that tried to print it, for print-error handlers.
 */
using PeltaLin.Data;
using System;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer
{
    public class PrintErrorEventArgs:EventArgs
    {
        /// <summary>
        /// 打印失败描述
        /// </summary>
        public string Message { get; set; }
        /// <summary>
        /// 回调传入打印任务
        /// </summary>
        public PrintTask PrintTask { get; set; }
        /// <summary>
        /// 打印机信息
        /// </summary>
        public IPrintAdapter PrintAdapter { get; set; }
    }
}
