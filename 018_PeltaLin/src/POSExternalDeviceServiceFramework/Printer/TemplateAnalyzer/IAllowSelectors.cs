/*
 * Internal contract for template elements that accept added SelectorElement instances.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    internal interface IAllowSelectors
    {
        void AddSelectorElement(SelectorElement elem);
    }
}
