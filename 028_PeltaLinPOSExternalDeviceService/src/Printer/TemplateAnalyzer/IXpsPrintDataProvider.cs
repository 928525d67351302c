/*
 * Adds to filtering and page description a method that turns a model into FlowDocument objects.
 */
using System.Collections.Generic;
using System.Windows.Documents;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    public interface IXpsPrintDataProvider : IPrinterFilter, IPrintTaskDescription
    {
        IEnumerable<FlowDocument> GetDocument(object model);
    }
}
