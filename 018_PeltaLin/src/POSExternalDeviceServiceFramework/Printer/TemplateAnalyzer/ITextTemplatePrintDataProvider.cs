using System.Collections;
using System.Collections.Generic;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    /// <summary>
    /// 文本模板打印数据提供者
    /// </summary>
    public interface ITextTemplatePrintDataProvider : IPrinterFilter, IPrintTaskDescription
    {
        /// <summary>
        /// 获取某个字段的值
        /// </summary>
        /// <param name="model"></param>
        /// <param name="field"></param>
        /// <param name="format"></param>
        /// <param name="source"></param>
        /// <param name="sourceCollection"></param>
        string Read(
            object model,
            string field,
            string format = null,
            object source = null,
            IEnumerable sourceCollection = null);

        /// <summary>
        /// 读取某个列表的内容
        /// </summary>
        /// <param name="model"></param>
        /// <param name="collectionName"></param>
        IEnumerable ReadCollection(object model, string collectionName);

        /// <summary>
        /// 预处理模板
        /// </summary>
        /// <param name="model"></param>
        /// <param name="tpl"></param>
        /// <param name="source"></param>
        /// <param name="sourceCollection"></param>
        string Pretreatment(object model,
            string tpl,
            object source = null,
            IEnumerable sourceCollection = null);

        /// <summary>
        /// 获取模板
        /// </summary>
        string GetTemplate();

        /// <summary>
        /// Returns null when the model gives no quantity.
        /// </summary>
        int? GetPrintQuantity(object model);

        /// <summary>
        /// categoryCount and printPageSum are totals for the whole print run.
        /// </summary>
        void SetPrintTotalQuantity(int categoryCount, int printPageSum);
        List<string> GetSpecArrayRead();
        TemplateInfo GetTemplateInfo(IEnumerable<IPrintAdapter> printAdapters);
    }
}
