/*
 * Records which template processor type label printing uses, defaulting to the line text template.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    /// <summary>
    /// 模板类型
    /// </summary>
     
    public  class TemplateInfo
    {
        public TemplateProcessorType LabelPrintingTemplateType { get; set; } = TemplateProcessorType.LineTextTemplate;
    }
}
