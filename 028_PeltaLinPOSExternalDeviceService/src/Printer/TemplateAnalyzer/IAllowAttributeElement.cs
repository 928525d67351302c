/*
 * Marks template elements that carry attributes and exposes their TemplateAttributeList through a
 * read-only property.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    internal interface IAllowAttributeElement
    {
        /// <summary>
        /// 获取属性列表
        /// </summary>
        TemplateAttributeList AttributeList { get; }
    }
}
