/*
 * The base for USB printer adapters. A subclass supplies the bytes for a task, and this class
 * checks that the configured device path is among the enumerated USB print interfaces. It then
 * writes the bytes to that path. The adapter id combines the concrete type name with the device
 * path. Usb_TPLPrinterHelper supplies the interface class GUIDs used for enumeration.
 */
using PeltaLin.Infrastructure;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TaskQueue;
using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters
{
    /// <summary>
    /// USB打印适配器基类
    /// </summary>
    public abstract class UsbPrinter : BasePrinter, IPrintAdapter
    {
        /// <summary>
        /// USB设备固有路径
        /// </summary>
        public string DevicePath { get; protected internal set; }

        /// <summary>
        /// 构造USB打印适配器的指令数据类型
        /// </summary>
        /// <param name="printTask">打印任务</param>
        /// <returns>指令数据</returns>
        protected abstract byte[] GetPrintData(PrintTask printTask);

        /// <summary>
        /// 构造USB打印适配器
        /// </summary>
        /// <param name="adapterType">打印适配器类型</param>
        public UsbPrinter(PrintAdapterType adapterType)
            : base(adapterType)
        {
        }
        
        /// <summary>
        /// 检查USB打印适配器的工作环境是否齐备
        /// </summary>
        /// <param name="printAction">打印动作</param>
        /// <returns>如果USB打印适配器的工作环境齐备返回<see cref="true">true</see>，否则返回<see cref="false">false</see>。</returns>
        public virtual bool Premise(PrintAction printAction)
        {
            // Without a device path there is nothing to open, so the adapter reports itself
            // unavailable.
            if (string.IsNullOrEmpty(this.DevicePath))
            {
                return false;
            }
            // Enumerates the paths of present devices that expose the USB print interface class.
            // The configured path must match one of them exactly, including case.
            string[] devicePaths = Usb_TPLPrinterHelper.GetDevicePath(Guid.Empty, Usb_TPLPrinterHelper.UsbPrintInterfaceClassGuid, null);
            if (devicePaths == null || !devicePaths.Contains(this.DevicePath))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 打印打印任务
        /// </summary>
        /// <param name="queue">打印任务队列</param>
        /// <param name="printTask">打印任务</param>
        /// <param name="msg">输出参数，打印失败原因</param>
        /// <returns>如果打印成功返回<see cref="true">true</see>，否则返回<see cref="false">false</see>。</returns>
        public virtual bool Print(IPrintTaskQueue queue, PrintTask printTask, out string msg)
        {
            msg = "";
            // A null payload from the subclass fails the print with an empty msg.
            byte[] printData = this.GetPrintData(printTask);
            if (printData == null)
            {
                return false;
            }
            // The outcome comes only from SendBytesToPrinter; msg stays empty even on failure.
            bool printResult = SetupAPINativeMethods.SendBytesToPrinter(this.DevicePath, printData);
            return printResult;
        }

        public override string GetPrintAdapterId()
        {
            // Appending DevicePath gives each physical device its own id, even when several
            // devices use the same adapter type.
            return this.GetType().FullName + DevicePath;
        }
    }

    /// <summary>
    /// 实现属性在POS机上获取USB打印机列表
    /// </summary>
    public class Usb_TPLPrinterHelper : Infrastructure.SetupAPINativeMethods
    {
        /// <summary>
        /// USB打印机接口Id，用于建立管道的GUID
        /// http://msdn.microsoft.com/en-us/library/ff546134(VS.85).aspx
        /// </summary>
        public static readonly Guid UsbPrintInterfaceClassGuid = new Guid("28d78fad-5a12-11d1-ae5b-0000f803a8c2");

        public static readonly Guid UsbDeviceInterfaceClassGuid = new Guid("A5DCBF10-6530-11D2-901F-00C04FB951ED");
    }
}
