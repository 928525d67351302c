/*
 * Saves KdsHistory records and updates their status, each returning a success flag.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.Kds
{
    public interface IKdsHistoryRepository
    {
        bool SaveHistory(KdsHistory history);

        bool UpdateHistoryStatus(KdsHistory history);
    }
}
