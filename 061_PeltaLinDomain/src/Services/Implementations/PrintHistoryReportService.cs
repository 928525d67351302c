/*
 * Reports print tasks to a store API in the background. Start registers two callbacks on
 * PrintHistoryReportQueueBridge. When a task is created or changes state, a callback checks that
 * the task comes from an IPrintTaskSource, builds a create or status-update request on the calling
 * thread, and puts it on a shared bounded queue. One thread-pool worker at a time drains the
 * queue, sending each item with up to five attempts and growing pauses, and drops it after the
 * last failure. Locking the queue object guards both the queue and the isProcessing flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using PeltaLin.Domain.Repositories;

namespace PeltaLin.Domain.Services.Implementations
{
    /// <summary>
    /// 打印历史上报服务。
    /// </summary>
    public class PrintHistoryReportService
    {
        /// <summary>
        /// When the queue holds 1000 items, the oldest is discarded to make room, so a long outage
        /// loses the earliest reports first.
        /// </summary>
        private const int MaxQueueCount = 1000;
        /// <summary>
        /// This is the total number of attempts per item, not retries after a first try.
        /// </summary>
        private const int MaxRetryTimes = 5;
        private static readonly object initLock = new object();
        private static readonly Queue<ReportItem> queue = new Queue<ReportItem>();
        private static bool isStarted;
        /// <summary>
        /// True while a worker owns the queue. It is set and cleared only under the queue lock, so
        /// at most one worker runs at a time.
        /// </summary>
        private static volatile bool isProcessing;

        public static void Start()
        {
            // Lock-free fast path. The second check inside the lock stops two racing callers from
            // both registering.
            if (isStarted)
            {
                return;
            }

            lock (initLock)
            {
                if (isStarted)
                {
                    return;
                }
                // Until Start runs, nothing is wired to the bridge and no print task is reported.
                PrintHistoryReportQueueBridge.EnqueueCreate = EnqueueCreate;
                PrintHistoryReportQueueBridge.EnqueueStatus = EnqueueStatus;
                isStarted = true;
            }
        }

        private static IPrintTaskSource GetTaskSource(PrintTask printTask)
        {
            // Prefers the live PrintDataSource. When that is null, it rebuilds the source object
            // from the document's serialized TagModel. It returns null when neither yields an
            // IPrintTaskSource, which makes EnqueueCreate skip the task.
            if (printTask == null)
            {
                return null;
            }

            object source = printTask.PrintDataSource;

            if (source == null)
            {
                PeltalinPrintDocument document = printTask.GetPrintDocument();
                if (document != null && document.TagModel != null)
                {
                    source = PrinterRetryUtils.DeserializeModel(document.TagModel);
                }
            }

            return source as IPrintTaskSource;
        }

        /// <summary>
        /// 任务是否为被管控的来源类型
        /// </summary>
        private static bool IsTaskSource(PrintTask printTask)
        {
            if (printTask == null)
            {
                return false;
            }

            object source = printTask.PrintDataSource;
            if (source != null)
            {
                // A non-null PrintDataSource decides on its own; the document is not consulted
                // even when the source is of another type.
                return source is IPrintTaskSource;
            }

            // Reads only the model type recorded in TagModel instead of deserializing it. That is
            // enough here because BuildUpdateRequest uses no source fields.
            PeltalinPrintDocument document = printTask.GetPrintDocument();
            if (document != null && document.TagModel != null)
            {
                Type modelType = PrinterRetryUtils.ReadModelType(document.TagModel);
                return typeof(IPrintTaskSource).IsAssignableFrom(modelType);
            }

            return false;
        }

        /// <summary>
        /// 接收任务管理新增回调并加入上报队列。
        /// </summary>
        private static void EnqueueCreate(PrintTask printTask, IPrintAdapter printAdapter)
        {
            IPrintTaskSource taskSource = GetTaskSource(printTask);
            if (taskSource == null)
            {
                return;
            }

            // The request is built now, on the caller's thread, so it captures the task's fields
            // as they are at this callback rather than when the worker sends it.
            Enqueue(new ReportItem
            {
                IsCreate = true,
                CreateRequest = BuildCreateRequest(printTask, taskSource, printAdapter)
            });
        }

        /// <summary>
        /// 接收任务管理状态回调并加入上报队列。
        /// </summary>
        private static void EnqueueStatus(PrintTask printTask, IPrintAdapter printAdapter, string message)
        {
            if (!IsTaskSource(printTask))
            {
                return;
            }

            Enqueue(new ReportItem
            {
                IsCreate = false,
                UpdateRequest = BuildUpdateRequest(printTask, printAdapter, message)
            });
        }

        private static void Enqueue(ReportItem item)
        {
            lock (queue)
            {
                // Dropping and adding happen under one lock, so the count never goes above 1000.
                if (queue.Count >= MaxQueueCount)
                {
                    queue.Dequeue();
                }

                queue.Enqueue(item);
                // A worker is started only when none is running. Otherwise the running worker
                // picks up the item before it clears the flag.
                if (!isProcessing)
                {
                    isProcessing = true;
                    ThreadPool.QueueUserWorkItem(ProcessQueue);
                }
            }
        }

        private static void ProcessQueue(object state)
        {
            bool hasMore;
            do
            {
                hasMore = false;
                try
                {
                    // Items are taken one at a time under the lock but sent outside it, so
                    // producers are not blocked while a request and its retry pauses run.
                    while (true)
                    {
                        ReportItem item = null;
                        lock (queue)
                        {
                            if (queue.Count == 0)
                            {
                                break;
                            }

                            item = queue.Dequeue();
                        }

                        SendWithRetry(item);
                    }
                }
                catch (Exception ex)
                {
                    // An unexpected exception ends the inner loop. The finally block then decides
                    // whether to go on, so remaining items are not stranded.
                    LoggerFactory.GetLogger().ErrorAsync("处理打印任务上报队列异常", ex);
                }
                finally
                {
                    lock (queue)
                    {
                        // Checking the count and clearing isProcessing under the same lock as
                        // Enqueue means an item added after the inner loop found the queue empty
                        // is still picked up.
                        hasMore = queue.Count > 0;
                        if (!hasMore)
                        {
                            isProcessing = false;
                        }
                    }
                }
            } while (hasMore);
        }

        private static void SendWithRetry(ReportItem item)
        {
            for (int i = 0; i < MaxRetryTimes; i++)
            {
                try
                {
                    var service = ObjectsContainer.GetObject<IStoreApiServices>();
                    Delegate cancelKey = null;
                    ApiResult result;
                    if (item.IsCreate)
                    {
                        result = service.DoStoreApiRequest<PrintHistoryCreateRequestModel, ApiResult>("/pos/v1/PrintHistory/Create", item.CreateRequest, 5000, ref cancelKey, 5120, 2, false);
                    }
                    else
                    {
                        result = service.DoStoreApiRequest<PrintHistoryStatusUpdateRequestModel, ApiResult>("/pos/v1/PrintHistory/UpdateStatus", item.UpdateRequest, 5000, ref cancelKey, 5120, 2, false);
                    }

                    // Only a non-null result with Success status counts. Any other result is
                    // logged and retried, the same as an exception.
                    if (result != null && result.Status == ResponseStatus.Success)
                    {
                        return;
                    }
                    LoggerFactory.GetLogger().WarnAsync("上报打印任务失败：" + (result == null ? string.Empty : result.GetMessage()));
                }
                catch (Exception ex)
                {
                    LoggerFactory.GetLogger().WarnAsync("上报打印任务异常", ex);
                }

                // The pause grows with the square of the attempt number: 1, 4, 9, 16 and 25
                // seconds, so the 60-second cap is never reached. A pause also follows the last
                // attempt, so one failed item holds the worker for 55 seconds of sleeping in
                // total.
                Thread.Sleep(Math.Min(60000, (i + 1) * (i + 1) * 1000));
            }
        }

        private static PrintHistoryCreateRequestModel BuildCreateRequest(PrintTask task, IPrintTaskSource source, IPrintAdapter adapter)
        {
            // A task never stamped with a queue time (DateTime.MinValue) is reported with the
            // current time.
            DateTime addTime = task.AddQueueTime == DateTime.MinValue ? DateTime.Now : task.AddQueueTime;
            string content = GetContent(task);
            string productDesc = null;
            // Product descriptions are joined with CRLF. When there are none, ProductDesc stays
            // null rather than empty.
            if (source.ProductDescs != null && source.ProductDescs.Count > 0)
            {
                StringBuilder descBuilder = new StringBuilder();
                foreach (string desc in source.ProductDescs)
                {
                    if (descBuilder.Length > 0)
                    {
                        descBuilder.Append("\r\n");
                    }

                    descBuilder.Append(desc);
                }

                productDesc = descBuilder.ToString();
            }

            // The create request carries the source details. LastPrintTime stays null here and is
            // set only by status updates.
            var model = new PrintHistoryCreateRequestModel
            {
                TaskId = task.Id,
                HangOrderUids = source.HangOrderUids,
                WebOrderNo = source.WebOrderNo,
                Sn = source.Sn,
                TableUid = source.TableUid,
                DeviceId = PosClientContext.DeviceId,
                PrintSource = GetPrintSource(task),
                PrinterUid = source.PrinterUid,
                PrintAction = (int)GetPrintAction(task, source),
                PrinterType = GetPrinterType(adapter),
                PrinterName = GetPrinterName(adapter),
                PrintContent = BuildContentSummary(content),
                ProductDesc = productDesc,
                ProductUids = source.ProductUids,
                ErrorMessage = task.PrintResultMsg,
                PrintState = (int)task.State,
                RetryTimes = task.RetryTimes,
                PrintMessage = BuildProcessInfo(task, null),
                AddQueueTime = addTime,
                LastPrintTime = null
            };

            return model;
        }

        private static PrintHistoryStatusUpdateRequestModel BuildUpdateRequest(PrintTask task, IPrintAdapter adapter, string message)
        {
            // Status updates carry only the task id and the fields that change while printing,
            // stamped with the current time.
            return new PrintHistoryStatusUpdateRequestModel
            {
                TaskId = task.Id,
                PrintState = (int)task.State,
                RetryTimes = task.RetryTimes,
                PrintMessage = BuildProcessInfo(task, message),
                ErrorMessage = task.PrintResultMsg,
                LastPrintTime = DateTime.Now
            };
        }

        private static string GetContent(PrintTask task)
        {
            if (task == null)
            {
                return string.Empty;
            }

            // A single PrintDocument takes precedence. PrintDocuments is used only when it is
            // null, with null entries skipped and documents separated by a blank line.
            PeltalinPrintDocument document = task.PrintDocument;
            if (document != null)
            {
                return document.GetPlainTextContent();
            }

            if (task.PrintDocuments != null)
            {
                StringBuilder builder = new StringBuilder();
                foreach (PeltalinPrintDocument sourceDocument in task.PrintDocuments)
                {
                    if (sourceDocument == null)
                    {
                        continue;
                    }
                    if (builder.Length > 0)
                    {
                        builder.Append("\r\n\r\n");
                    }
                    builder.Append(sourceDocument.GetPlainTextContent());
                }
                return builder.ToString();
            }
            return string.Empty;
        }

        private static string BuildContentSummary(string content)
        {
            if (string.IsNullOrEmpty(content))
            {
                return string.Empty;
            }

            // For example, a 1500-character ticket is sent as its first 1000 characters followed
            // by a CRLF and "...".
            return content.Length > 1000 ? content.Substring(0, 1000) + "\r\n..." : content;
        }

        private static string BuildProcessInfo(PrintTask task, string message)
        {
            List<string> parts = new List<string>();
            if (!string.IsNullOrEmpty(message))
            {
                parts.Add(message);
            }

            if (task.PrintResultMsgs != null)
            {
                parts.AddRange(task.PrintResultMsgs.Where(it => !string.IsNullOrEmpty(it)));
            }

            // The caller's message comes first, then the task's non-empty result messages, joined
            // with " | ". With neither, the result is an empty string.
            return Normalize(string.Join(" | ", parts.ToArray()));
        }

        private static int GetPrintSource(PrintTask task)
        {
            // Returns 0 when running as the host service or host settings process and 1 otherwise;
            // the task itself is not inspected.
            if (PosClientContext.IsHostService || PosClientContext.IsHostSetting)
            {
                return 0;
            }

            return 1;
        }

        private static PrintAction GetPrintAction(PrintTask task, IPrintTaskSource source)
        {
            if (source == null)
            {
                return task == null ? PrintAction.None : task.PrintAction;
            }

            // A source that leaves DefaultPrintAction at the enum default defers to the task's own
            // action.
            return source.DefaultPrintAction == default(PrintAction) ? task.PrintAction : source.DefaultPrintAction;
        }

        private static int GetPrinterType(IPrintAdapter adapter)
        {
            // A null adapter, and any class not matched below, reports 4, the same code as the
            // Raw, GDI and XPS printers.
            if (adapter == null)
            {
                return 4;
            }

            if (adapter is AutoSerialParallelPrinter)
            {
                return 0;
            }
            if (adapter is SerialPrinter || adapter is SerialPortPrinter)
            {
                return 0;
            }
            if (adapter is ParallelPrinter)
            {
                return 1;
            }
            if (adapter is UsbPrinter || adapter is TPLPrinter)
            {
                return 2;
            }
            if (adapter is NetPrinter)
            {
                return 3;
            }
            if (adapter is RawPrinter || adapter is GDIPrinter || adapter is XpsPrinter)
            {
                return 4;
            }
            if (adapter is CloudPrinter)
            {
                return 5;
            }

            return 4;
        }

        private static string GetPrinterName(IPrintAdapter adapter)
        {
            if (adapter == null)
            {
                return string.Empty;
            }

            // Each cast picks the identifying field that adapter class exposes: address, printer
            // name, device path or device id. Classes matched by none of the casts fall back to
            // the adapter id.
            NetPrinter netPrinter = adapter as NetPrinter;
            if (netPrinter != null)
            {
                return netPrinter.Address;
            }

            RawPrinter rawPrinter = adapter as RawPrinter;
            if (rawPrinter != null)
            {
                return rawPrinter.PrinterName;
            }

            GDIPrinter gdiPrinter = adapter as GDIPrinter;
            if (gdiPrinter != null)
            {
                return gdiPrinter.PrinterName;
            }

            XpsPrinter xpsPrinter = adapter as XpsPrinter;
            if (xpsPrinter != null)
            {
                return xpsPrinter.PrinterName;
            }

            UsbPrinter usbPrinter = adapter as UsbPrinter;
            if (usbPrinter != null)
            {
                return usbPrinter.DevicePath;
            }

            SerialPrinter serialPrinter = adapter as SerialPrinter;
            if (serialPrinter != null)
            {
                return serialPrinter.DeviceId;
            }

            ParallelPrinter parallelPrinter = adapter as ParallelPrinter;
            if (parallelPrinter != null)
            {
                return parallelPrinter.DeviceId;
            }

            return adapter.GetPrintAdapterId();
        }

        private static string Normalize(string value)
        {
            // Collapses doubled carriage returns in a single pass, so "a\r\r\nb" becomes "a\r\nb"
            // while "\r\r\r" becomes "\r\r".
            return string.IsNullOrEmpty(value) ? string.Empty : value.Replace("\r\r", "\r");
        }

        /// <summary>
        /// The shown builders always fill exactly one of the two requests, chosen by IsCreate, and
        /// SendWithRetry reads the matching one.
        /// </summary>
        private class ReportItem
        {
            public bool IsCreate { get; set; }

            public PrintHistoryCreateRequestModel CreateRequest { get; set; }

            public PrintHistoryStatusUpdateRequestModel UpdateRequest { get; set; }
        }
    }
}
