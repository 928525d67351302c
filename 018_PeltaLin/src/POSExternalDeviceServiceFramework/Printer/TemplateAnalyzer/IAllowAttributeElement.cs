/*
 * Internal contract for template elements that expose a TemplateAttributeList.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    internal interface IAllowAttributeElement
    {
        TemplateAttributeList AttributeList { get; }
    }
}
