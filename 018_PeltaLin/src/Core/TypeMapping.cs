namespace PeltaLin.Core
{
    using System;
    using PeltaLin.Infrastructure;
    using PeltaLin.Domain.Repositories.Implementations;
    using PeltaLin.Domain.Repositories;
    using PeltaLin.Domain.Services.Implementations;
    using PeltaLin.Domain.Services;
    using PeltaLin.POSExternalDeviceServiceFramework.Printer;

    public class DataErrorException : Exception
    {
        public DataErrorException(string message)
            : base(message) { }

        /// <summary>
        /// Format is applied only when arguments are passed, so a message with braces and no args
        /// is not parsed.
        /// </summary>
        public static void Throw(string message, params object[] args)
        {
            if (args != null && args.Length > 0)
                message = string.Format(message, args);
            throw new DataErrorException(message);
        }
    }

    public static class ObjectInitializer
    {
        /// <summary>
        /// Registers interface-to-implementation mappings; both print task and history interfaces
        /// resolve to PrintHistoryRepository.
        /// </summary>
        public static void Initialize()
        {
            ObjectsContainer.Map<ISystemSettingRepository, SystemSettingRepository>();
            ObjectsContainer.Map<IPeltaLinImageDownloadService, PeltaLinImageDownloadService>();
            ObjectsContainer.Map<IUSBPrintServices, USBPrintServices>();
            ObjectsContainer.Map<IPrinterSettingRepository, PrinterSettingRepository>();
            ObjectsContainer.Map<IPrintTaskRepository, PrintHistoryRepository>();
            ObjectsContainer.Map<IPrintHistoryRepository, PrintHistoryRepository>();
        }
    }
}
