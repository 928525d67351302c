/*
 * Answers whether a given name is a known selector.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    public interface ISelectorSource
    {
        bool IsSelector(string selectorName);
    }
}
