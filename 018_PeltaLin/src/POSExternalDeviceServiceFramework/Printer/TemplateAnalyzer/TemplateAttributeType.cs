/*
 * Template attribute kinds: size is 0 and alignment is 1.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    public enum TemplateAttributeType
    {
        Size = 0,
        Align = 1
    }
}
