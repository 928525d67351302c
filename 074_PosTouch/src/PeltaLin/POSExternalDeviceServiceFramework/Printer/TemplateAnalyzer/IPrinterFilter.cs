/*
 * Narrows a set of printer adapters to those used for an action and model.
 */
using System.Collections.Generic;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    public interface IPrinterFilter
    {
        IEnumerable<IPrintAdapter> Filter(IEnumerable<IPrintAdapter> printers, PrintAction action, object model);
    }
}
