/*
 * Narrows a set of print adapters for a given action and model, returning the adapters to print
 * on.
 */
using System.Collections.Generic;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    /// <summary>
    /// 打印机过滤器
    /// </summary>
    public interface IPrinterFilter
    {
        IEnumerable<IPrintAdapter> Filter(IEnumerable<IPrintAdapter> printers, PrintAction action, object model);
    }
}
