/*
 * Contract for a store that supplies print adapter settings per adapter type and action, and
 * records print tasks.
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
