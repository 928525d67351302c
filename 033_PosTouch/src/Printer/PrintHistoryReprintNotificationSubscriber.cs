/*
 * Handles a cloud reprint notification by reloading a stored print task, rebuilding its content
 * and queuing it again on one printer. Process first checks that the content is JSON carrying both
 * a taskId and a deviceId, and drops any notification whose deviceId is not this client's. It then
 * calls RetryTask, which reports failure through its bool result and an out message that Process
 * only logs. Every exception from deserializing or retrying is caught and logged, so none leaves
 * Process. Logging goes through LogInfo and LogError, which add a fixed tag and call the async
 * logger methods without awaiting them.
 */
using System;
using System.Linq;
using cn.dalrerio.peltalin.sync.entity;
using Newtonsoft.Json;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Formatters;
using PosTouch.Printer.PrintDataReader;

namespace PosTouch.Printer
{
    public class PrintHistoryReprintNotificationSubscriber : PeltaLin.Domain.Objects.ISystemNotificationSubscriber
    {
        public int TypeNumber
        {
            get { return 650; }
        }

        public void Process(SyncSystemNotification notification)
        {
            // A null notification or empty content is logged and dropped without throwing.
            if (notification == null || string.IsNullOrEmpty(notification.content))
            {
                LogInfo("接收到的补打通知内容为空");
                return;
            }
            PrintHistoryReprintSync syncValue = null;
            // Malformed JSON is caught here, so a bad payload only logs its raw content.
            try
            {
                syncValue = JsonConvert.DeserializeObject<PrintHistoryReprintSync>(notification.content);
            }
            catch (Exception ex)
            {
                LogError(ex, "补打通知内容无法反序列化：" + notification.content);
                return;
            }
            // DeserializeObject can return null, for example for the JSON literal null, so this
            // check handles that case along with missing ids.
            if (syncValue == null || string.IsNullOrEmpty(syncValue.taskId) || string.IsNullOrEmpty(syncValue.deviceId))
            {
                LogInfo("补打通知内容不完整：" + notification.content);
                return;
            }
            // The comparison ignores case, so "ABC" matches "abc"; notifications for other devices
            // return without logging anything.
            if (!string.Equals(syncValue.deviceId, PosClientContext.DeviceId, StringComparison.OrdinalIgnoreCase))
            {
                return;
            }
            try
            {
                string message;
                if (RetryTask(syncValue.taskId, out message))
                {
                    LogInfo("补打任务已加入打印队列，taskId：" + syncValue.taskId);
                }
                else
                {
                    LogInfo("补打任务加入打印队列失败，taskId：{0}，原因：{1}", syncValue.taskId, message);
                }
            }
            catch (Exception ex)
            {
                LogError(ex, "补打任务处理异常，taskId：" + syncValue.taskId);
            }
        }

        /// <summary>
        /// Each step can reject the task: it looks up the task, resolves the target printer,
        /// regenerates the rows or a drive document, resets the task's state and queues it. It
        /// returns false with msg set at the first failing step; on success msg stays empty.
        /// </summary>
        private bool RetryTask(string taskId, out string msg)
        {
            msg = string.Empty;
            var printHistoryRepository = ObjectsContainer.GetObject<IPrintHistoryRepository>(false);
            var task = printHistoryRepository.GetPrintTask(taskId);
            // A task with an empty Id is treated the same as a missing task.
            if (task == null || string.IsNullOrEmpty(task.Id))
            {
                msg = "打印任务不存在，请检查";
                return false;
            }
            var printService = PrintServiceFactory.Create();
            // Asks the print service which adapters serve the task's PrintAction; a null list and
            // an empty list give the same message.
            var printers = printService.PrecheckPrinterAdapter(task.PrintAction, false);
            if (printers == null)
            {
                msg = "未设置打印设备，请检查";
                return false;
            }
            if (printers.Count == 0)
            {
                msg = "未设置打印设备，请检查";
                return false;
            }
            // First choice is the adapter whose id equals the PrintAdapterId stored on the task.
            var retryPrinter = printers.Find(o => o.GetPrintAdapterId() == task.PrintAdapterId);
            // Fallback for template prints only: the device uid in CommonProperty is looked up as
            // a user printer, and a NetPrinter with the same Address is chosen, so adapters of
            // other kinds never match here.
            if (retryPrinter == null &&
                task.PrintAction == PrintAction.TemplatePrint &&
                task.PrintDocument != null &&
                task.PrintDocument.CommonProperty != null)
            {
                if (task.PrintDocument.CommonProperty.DeviceId.HasValue)
                {
                    var printerRepository = ObjectsContainer.GetObject<IUserPrinterRepository>(false);
                    var userPrinter = printerRepository.GetUserPrinterByUid(task.PrintDocument.CommonProperty.DeviceId.Value);
                    if (userPrinter != null)
                    {
                        retryPrinter = printers
                            .Where(T => T is NetPrinter)
                            .FirstOrDefault(o => (o as NetPrinter).Address == userPrinter.Address);
                    }
                }
            }
            if (retryPrinter == null)
            {
                msg = "未能找到指定打印机";
                return false;
            }
            // This check runs after printer resolution, so a task with neither printer nor
            // document reports the printer message.
            if (task.PrintDocument == null)
            {
                msg = "打印内容不存在，请检查";
                return false;
            }
            // Set when the whole document is replaced through TemplateDriveProcessor; such
            // documents skip the empty-rows check further down.
            bool isDrivePrint = false;
            // With a TagProviderName, content is rebuilt from the stored TagModel. If the provider
            // type cannot be resolved, nothing is rebuilt and the stored Rows are checked as they
            // are.
            if (task.PrintDocument.TagProviderName != null)
            {
                var processor = new TemplateTagProcessor();
                Type type = TagTicketDataReader.GetTypeFromName(task.PrintDocument.TagProviderName);
                if (type != null)
                {
                    // The cast throws if the created type is not an
                    // ITextTemplatePrintDataProvider; Process catches and logs that exception.
                    var provider = (ITextTemplatePrintDataProvider)Activator.CreateInstance(type);
                    var dsModel = PrinterRetryUtils.DeserializeModel(task.PrintDocument.TagModel);
                    if (dsModel == null)
                    {
                        msg = "打印内容为空，无法补打";
                        return false;
                    }
                    // Only models deriving from BaseTemp are flagged as a retry; other models pass
                    // through unchanged.
                    var baseTemp = dsModel as PosTouch.P.BaseTemp;
                    if (baseTemp != null)
                    {
                        baseTemp.IsRetryPrint = true;
                    }
                    task.PrintDataSource = dsModel;
                    var kitchenModel = dsModel as PosTouch._Common.Printer.PrintDataReader.KitchenTicket.KictchenTicketPrintModel;
                    var kitchenProvider = provider as PosTouch.Printer.PrintDataReader.KitchenTicket.TagKitchenTicketDataReader;
                    // The kitchen path needs a TemplatePrint action plus both the kitchen model
                    // and the kitchen provider. The print size is set first. DrivePrint mode
                    // replaces the whole document; any other mode re-parses rows from
                    // InputTemplate.
                    if (task.PrintAction == PrintAction.TemplatePrint && kitchenModel != null && kitchenProvider != null)
                    {
                        kitchenProvider.SetPrintSize(kitchenModel.PrintSize);
                        if (kitchenModel.PrintMode == PrintModeEnum.DrivePrint)
                        {
                            kitchenProvider.UseDrivePrint = true;
                            task.PrintDocument = new TemplateDriveProcessor().GetPeltalinPrintDocument(
                                retryPrinter,
                                kitchenModel,
                                kitchenProvider);
                            isDrivePrint = true;
                        }
                        else
                        {
                            task.PrintDocument.Rows = processor.ParseRows(
                                retryPrinter,
                                task.PrintDocument.InputTemplate,
                                kitchenModel,
                                kitchenProvider);
                        }
                    }
                    else if (retryPrinter.PrintAdapterType == PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapterType.QJMotherBoard
                        || retryPrinter.PrintAdapterType == PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapterType.TcpIpRawPort9100)
                    {
                        task.PrintDocument = new TemplateDriveProcessor().GetPeltalinPrintDocument(
                            retryPrinter,
                            dsModel,
                            provider);
                        isDrivePrint = true;
                    }
                    else
                    {
                        task.PrintDocument.Rows = processor.ParseRows(
                            retryPrinter,
                            task.PrintDocument.InputTemplate,
                            dsModel,
                            provider);
                    }
                }
            }
            else
            {
                // Without a provider name, rows are re-formatted from Node; when Node is null the
                // stored Rows are kept.
                var templateFormatter = new TemplateFormatter();
                if (task.PrintDocument.Node != null)
                {
                    task.PrintDocument.Rows = templateFormatter.RowFormat(task.PrintDocument.Node, true);
                }
            }
            if (!isDrivePrint)
            {
                // Null or empty rows reject the task, so nothing blank is queued.
                if (task.PrintDocument.Rows == null || task.PrintDocument.Rows.Count() == 0)
                {
                    msg = "打印内容为空，无法补打";
                    return false;
                }
            }
            // Resets the task so the queue sees it as new: waiting state, zero retries and main
            // data not yet sent.
            task.State = PrintState.WaitingToPrint;
            task.RetryTimes = 0;
            task.IsMainDataSent = false;
            // The task is queued only to the resolved printer; a result of zero or less counts as
            // failure.
            if (printService.AddPrintTask(task, new[] { retryPrinter }) <= 0)
            {
                msg = "添加打印任务到打印机队列失败，请检查";
                return false;
            }
            return true;
        }

        /// <summary>
        /// string.Format runs only when arguments are given, so text containing braces but no
        /// arguments is logged as is. For example, two arguments fill {0} and {1}.
        /// </summary>
        private void LogInfo(string message, params object[] messageArgs)
        {
            if (messageArgs != null && messageArgs.Length > 0)
            {
                message = string.Format(message, messageArgs);
            }
            LoggerFactory.GetLogger().InfoAsync("【云端补打】" + message);
        }

        private void LogError(Exception error, string title)
        {
            LoggerFactory.GetLogger().ErrorAsync("【云端补打】" + title, error);
        }

        /// <summary>
        /// The JSON fields taskId and deviceId bind to these properties.
        /// </summary>
        private class PrintHistoryReprintSync
        {
            public string taskId { get; set; }
            public string deviceId { get; set; }
        }
    }
}
