/*
 * Pairs one label's data model with its cached rows; rows stays null until the JSON processor
 * fills it.
 */
using System.Collections.Generic;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Rows;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    public class TemplatePrintModelStruct
    {
        public object model;//单张标签模板数据
        public List<TemplateRow> rows;//渲染行模型
    }
}
