/*
 * Combines printer filtering and page description with the data a text template needs. That data
 * covers the template itself, field values read from a model, named collections, preprocessing of
 * template text and print quantities.
 */
using System.Collections;
using System.Collections.Generic;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    /// 获取某个数据源的指定数据
    /// 供打印单元通过请求某个栏位的数据的接口。

    //1．返回读取的某个栏位中的具体值；
    //2. 返回读取的某个数组，返回值为一个List，然后每个子模块对应一个模板中的元素．
    //3. 是否允许打印
    //4．总打印页数
    //5．总小票大小

    /// <summary>
    /// 文本数据提供者
    /// </summary>
    public interface ITextTemplatePrintDataProvider : IPrinterFilter, IPrintTaskDescription
    {
        /// <summary>
        /// format, source and sourceCollection are optional, so a field can be read from the model
        /// alone.
        /// </summary>
        string Read(object model, string field,
            string format = null, object source = null, IEnumerable sourceCollection = null);

        IEnumerable ReadCollection(object model, string collectionName);

        string Pretreatment(object model, string tpl, object source = null, IEnumerable sourceCollection = null);
        string GetTemplate();
        int? GetPrintQuantity(object model);
        void SetPrintTotalQuantity(int categoryCount, int printPageSum);

        List<string> GetSpecArrayRead();
        TemplateInfo GetTemplateInfo();
    }
}
