/*
 * Looks up PrintAdapterSettings for one pair of adapter type and print action.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    public interface IPrintSettingsConfiguration
    {
        PrintAdapterSettings GetSettings(PrintAdapterType printAdapterType,PrintAction printAction);
    }
}
