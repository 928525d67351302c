/*
 * Declares one void call that takes printer error event arguments and records them as client print
 * logs.
 */
using PeltaLin.POSExternalDeviceServiceFramework.Printer;

namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// 打印日志 service 
    /// </summary>
    public interface IClientPrintLogServices : IBaseServices
    {
        void AddClientPrintLogs(PrintErrorEventArgs args);
    }
}
