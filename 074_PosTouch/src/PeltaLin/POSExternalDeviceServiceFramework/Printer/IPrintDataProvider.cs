/*
 * Supplies adapter settings for a printer type and action, and adds or updates print tasks.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer
{
    public interface IPrintDataProvider
    {
        PrintAdapterSettings GetSettings(PrintAdapterType printAdapterType, PrintAction printAction);

        void AddPrintTask(PrintTask printTask);

        void UpdatePrintTask(PrintTask printTask);
    }
}
