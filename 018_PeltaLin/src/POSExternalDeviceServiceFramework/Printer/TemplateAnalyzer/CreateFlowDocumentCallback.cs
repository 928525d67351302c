/*
 * Delegate that builds WPF FlowDocuments from an untyped state object.
 */
using System.Collections.Generic;
using System.Windows.Documents;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    public delegate IEnumerable<FlowDocument> CreateFlowDocumentCallback(object state);
}
