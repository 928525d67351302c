/*
 * Narrows a set of print adapters to those fitting an action and model.
 */
using System.Collections.Generic;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    public interface IPrinterFilter
    {
        IEnumerable<IPrintAdapter> Filter(IEnumerable<IPrintAdapter> printers,PrintAction action, object model);
    }
}
