using System.Collections.Generic;
using System.Windows.Documents;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    /// <summary>
    /// 创建流式文档的回调函数
    /// </summary>
    /// <returns>返回要建立的FlowDocument对象的集合</returns>
    public delegate IEnumerable<FlowDocument> CreateFlowDocumentCallback(object state);
}
