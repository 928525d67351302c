using System.Collections.Generic;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    /// <summary>
    /// 使用一个模板读取模型之后返回模板类型的处理器
    /// 客户端只要知道此接口，而不用知道细节实现
    /// </summary>
    public interface ITemplateProcessor
    {
        /// <summary>
        /// 获取单个打印实体
        /// </summary>
        /// <param name="model">打印实体模型</param>
        /// <param name="reader">数据读取器</param>
        PeltalinPrintDocument GetPeltalinPrintDocument(object model, ITextTemplatePrintDataProvider reader);
        /// <summary>
        /// 获取多个打印实体
        /// </summary>
        /// <param name="modelStructs">打印数据模型，每个单元对应模板最外层没有数组的模型集合</param>
        /// <param name="reader">数据读取器</param>
        IEnumerable<PeltalinPrintDocument> GetPeltalinPrintDocuments(IEnumerable<TemplatePrintModelStruct> modelStructs, ITextTemplatePrintDataProvider reader);
    }

}
