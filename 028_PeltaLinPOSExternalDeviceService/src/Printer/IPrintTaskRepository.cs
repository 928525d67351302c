/*
 * Stores print tasks and updates them; both calls report success as a bool.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer
{
    public interface IPrintTaskRepository
    {
        bool AddPrintTask(PrintTask printTask);
        bool UpdatePrintTask(PrintTask printTask);

    }
}
