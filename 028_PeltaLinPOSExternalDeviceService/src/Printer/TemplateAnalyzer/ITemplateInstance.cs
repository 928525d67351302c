using System.Collections;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    /// <summary>
    /// List fields and scalar fields are read through separate methods.
    /// </summary>
    public interface ITemplateInstance
    {
        /// <summary>
        /// 获取集合类型的值
        /// </summary>
        /// <param name="args"></param>
        /// <param name="field"></param>
        /// <returns></returns>
        IEnumerable GetListValue(TemplateBuildArgs args, string field);

        /// <summary>
        /// 获取非列表类型的字段值
        /// </summary>
        /// <param name="args"></param>
        /// <param name="field"></param>
        /// <returns></returns>
        string GetFieldValue(TemplateBuildArgs args, string field);

        ITemplateElementFilter GetListFilter(TemplateBuildArgs args, string field);
    }
}
