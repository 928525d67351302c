/*
 * Pairs a model to print with an optional list of rows, which the JSON processor fills on first
 * use and reuses afterwards.
 */
using System.Collections.Generic;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    public class TemplatePrintModelStruct
    {
        /// <summary>
        /// 需要打印的数据模型
        /// </summary>
        public object model;
        /// <summary>
        /// 行集合模型（主要用在特殊规格菜品的打印上，如规格菜、套餐菜、称重菜等等）
        /// </summary>
        public List<Rows.TemplateRow> rows;
    }
}
