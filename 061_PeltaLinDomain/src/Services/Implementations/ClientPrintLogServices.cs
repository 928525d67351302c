/*
 * Turns a print-error event into one failure log entry and uploads it to the server. The public
 * handler reads the task's document and normalizes its line breaks. It builds a printer label from
 * the device id, the adapter kind and the print action, then passes a one-entry request to the
 * private upload overload. Events without a task, and tasks whose action has no label, are dropped
 * without any logging.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters;
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Services.Implementations
{
    public class ClientPrintLogServices : IClientPrintLogServices, IBaseServices
    {
        public void AddClientPrintLogs(PrintErrorEventArgs args)
        {
            if (args == null|| args.PrintTask == null)
                return;

            var printAdapter = args.PrintAdapter;
            var printTask = args.PrintTask;

            // The template text becomes the logged content; a missing document or template falls
            // back to a localized "no print content" message.
            var printContent = printTask.GetPrintDocument()?.CurrentTemplate;
            if (!string.IsNullOrEmpty(printContent))
                printContent = printContent.Replace("\n", Environment.NewLine).Replace("\r\r", "\r");
            else
                printContent = "无打印内容！".Localize();

            string printerInfo = GetPrinterInfo(printAdapter, printTask);
            // Only ticket, kitchen ticket and delivery ticket tasks get a label; for any other
            // action nothing is uploaded.
            if (string.IsNullOrEmpty(printerInfo))
                return;

            List<PrintLog> printLogs = new List<PrintLog>();

            // printDatetime is the time the task was queued, not when it failed. Status is always
            // Fail because only error events reach this method.
            printLogs.Add(new PrintLog
            {
                uid = UIdGenerator.CreateNew(),
                printContent = printContent,
                printDatetime = printTask.AddQueueTime,
                printerInfo = printerInfo,
                printErrorInfo = args.Message,
                printStatus = (int)PrintState.Fail,
                printType = (int)printTask.PrintAction
            });

            var requestModel = new AddClientPrintLogsRequestModel();
            requestModel.printLogs = printLogs;

            var loggerService = ObjectsContainer.GetObject<IClientPrintLogServices>(false);
            string msg = string.Empty;

            AddClientPrintLogs(requestModel, out msg);
        }

        /// <summary>
        /// Builds "deviceId_typeNumber_name"; any action other than the three handled cases leaves
        /// the string empty.
        /// </summary>
        private string GetPrinterInfo(IPrintAdapter printAdapter, PrintTask printTask)
        {
            string printerInfo = string.Empty;
            if (printTask == null)
                return printerInfo;

            switch (printTask.PrintAction)
            {
                case PrintAction.Ticket:
                    printerInfo = $"{PosClientContext.DeviceId}_{GetPrintTypeInt(printAdapter)}_{"收银小票机"}";
                    break;
                case PrintAction.KitchenTicket:
                    // Kitchen tickets use the document's device name and fall back to a fixed
                    // default label when it is absent.
                    var deviceName = printTask.GetPrintDocument()?.CommonProperty?.DeviceName ?? "厨打总控";
                    printerInfo = $"{PosClientContext.DeviceId}_{GetPrintTypeInt(printAdapter)}_{deviceName}";
                    break;
                case PrintAction.ShipTicket:
                    printerInfo = $"{PosClientContext.DeviceId}_{GetPrintTypeInt(printAdapter)}_{"配送小票机"}";
                    break;
            }

            return printerInfo;
        }

        private int GetPrintTypeInt(IPrintAdapter printAdapter)
        {
            return (int)GetPrintType(printAdapter);
        }

        /// <summary>
        /// The first matching type check wins, and null or unrecognized adapters map to the generic
        /// Printer type.
        /// </summary>
        private DeviceType GetPrintType(IPrintAdapter printAdapter)
        {
            if (printAdapter == null)
                return DeviceType.Printer;

            if (printAdapter is NetPrinter)
                return DeviceType.NetworkPrinter;
            else if (printAdapter is RawPrinter)
                return DeviceType.DrivePrinter;
            else if (printAdapter is UsbPrinter)
                return DeviceType.USBPrinter;
            else if (printAdapter is CloudPrinter)
                return DeviceType.CloudPrinter;
            else
                return DeviceType.Printer;
        }

        /// <summary>
        /// 上传打印日志
        /// </summary>
        /// <param name="requestModel"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        private bool AddClientPrintLogs(AddClientPrintLogsRequestModel requestModel, out string msg)
        {
            // Posts with a 30-second timeout and returns true only on a Success status. Exceptions
            // are logged and swallowed, so the method returns false instead of throwing.
            msg = string.Empty;
            bool result = false;
            try
            {
                ApiResult data = this.DoJavaApiRequest<AddClientPrintLogsRequestModel, ApiResult>("/peltalin-api2/pos/v1/clientPrintLog/addClientPrintLogs", requestModel, 30 * 1000);
                result = data.Status == ResponseStatus.Success;
                msg = data.GetMessage();

                // Any non-empty server message is logged as an error, even when the status is
                // Success.
                if (!string.IsNullOrEmpty(msg))
                {
                    LoggerFactory.GetLogger().Error(msg);
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().Error(msg, ex);
            }
            return result;
        }
    }
}
