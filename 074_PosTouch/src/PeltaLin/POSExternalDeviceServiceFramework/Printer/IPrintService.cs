using System.Collections.Generic;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer
{
    /// <summary>
    /// 打印服务入口。
    /// </summary>
    public interface IPrintService
    {
        /// <summary>
        /// Opens the cash drawer through the print service.
        /// </summary>
        void OpenCashBox();
        /// <summary>
        /// 获取要打印的打印适配器
        /// </summary>
        /// <param name="printAction"></param>
        /// <param name="isCashBox"></param>
        /// <returns></returns>
        List<IPrintAdapter> PrecheckPrinterAdapter(PrintAction printAction, bool isCashBox = false);

        /// <summary>
        /// 获取要打印的打印适配器
        /// </summary>
        IEnumerable<IPrintAdapter> GetPrintAdapters(PrintAction printAction, object printModel, IPrintDataReader modelReader);

        /// <summary>
        /// 退换单打印不适应该方法
        /// </summary>
        /// <param name="printAction"></param>
        /// <param name="printModel"></param>
        /// <param name="modelReader"></param>
        /// <returns></returns>
        PrintTask CreatePrintTask(PrintAction printAction, object printModel, IPrintDataReader modelReader);

        /// <summary>
        /// 添加打印任务
        /// </summary>
        void AddPrintTask(PrintTask printTask, IEnumerable<IPrintAdapter> printers);

        /// <summary>
        /// Convenience form: builds the task and chooses the printers from the action, model and
        /// reader in a single call.
        /// </summary>
        void AddPrintTask(PrintAction printAction, object printModel, IPrintDataReader modelReader);
    }
}
