/*
 * Picks a print task's document for the failure notice: the single document first, else the first
 * of the document list, else null. A null task also gives null.
 */
using System.Linq;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;

namespace PeltaLin.Common.Extensions
{
    /// <summary>
    /// 打印任务扩展：PrintFailedNotice 取失败任务的打印文档（设备名称、区域、操作员、商品）
    /// </summary>
    public static class PrintTaskExtensions
    {
        /// <summary>
        /// 单次打印内容优先，否则取多次打印内容的第一份（与打印适配器取文档的方式相同）；都没有时为 null
        /// </summary>
        public static PeltalinPrintDocument GetPrintDocument(this PrintTask task)
        {
            if (task == null) return null;
            return task.PrintDocument ?? task.PrintDocuments?.FirstOrDefault();
        }
    }
}
