/*
 * Adds to printer filtering and task description a way to render a model as one or more WPF
 * FlowDocuments.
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
