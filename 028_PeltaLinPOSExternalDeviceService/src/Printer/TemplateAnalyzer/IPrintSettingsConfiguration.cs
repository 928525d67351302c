/*
 * Supplies adapter settings keyed by both adapter type and print action.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    public interface IPrintSettingsConfiguration
    {
        PrintAdapterSettings GetSettings(PrintAdapterType printAdapterType, PrintAction printAction);
    }
}
