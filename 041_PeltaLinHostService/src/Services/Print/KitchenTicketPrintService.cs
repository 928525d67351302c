/*
 * Accepts kitchen ticket print requests and queues them to the print engine on a separate thread,
 * then reports the outcome to the requester and to data reporting. BuildAndSend returns at once,
 * registers a PrintSRContext for the request, and then either re-queues a stored print task
 * (DoRetry, when the request carries a PrintTaskId) or builds kitchen print models
 * (DoKitchenPrint). DoKitchenPrint works from uploaded ticket data or from pending orders, and can
 * also forward orders to kitchen display devices. Each queued document carries the context's Uid
 * as text, so the engine's success and failure callbacks can find the context again to log, notify
 * and report. Overrides supply the kitchen paper size and template, and AssignPrintTask with
 * CheckPrinterEnable splits receipt items across the configured printers.
 */
using MainWindowViewModel = PeltaLin.HostService.ViewModels.MainWindowViewModel;
using Newtonsoft.Json;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Objects.DataReport;
using PeltaLin.Domain.Repositories;
using static PeltaLin.Domain.Services.DataReportServicesFactory;
using PeltaLin.HostExtension;
using Newtonsoft.Json;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.HostExtension.Communication.Extension;
using PeltaLin.HostExtension.Objects;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Formatters;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Rows;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.TemplateConverter;
using PosTouch;
using PosTouch.P;
using PosTouch.Printer;
using PosTouch.Printer.PrintDataReader;
using PosTouch.Printer.PrintDataReader.KitchenTicket;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Printing;
using System.Linq;
using System.Text;
using Ticket = PeltaLin.Domain.Objects.Ticket;
using KitchenTicketController = PosTouch.P.KitchenTicketController;
using UserOption = PeltaLin.Domain.Objects.UserOption;
using PendingOrderExtend = PeltaLin.Domain.Objects.PendingOrderExtend;
using PendingOrderItem = PeltaLin.Domain.Objects.PendingOrderItem;
using NetPrinter = PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters.NetPrinter;
using DataReportKey = PeltaLin.Domain.Objects.DataReportKey;
using NormalTemplateConverter = PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.TemplateConverter.NormalTemplateConverter;
using System.Threading;
using PosTouch._Common.Printer.PrintDataReader.KitchenTicket;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace PeltaLin.HostService.Services.Print
{
    public class KitchenTicketPrintService : OfflinePrintReceiptService
    {
        /// <summary>
        /// Resolved once when the service is constructed and used only by GetPrintSize; GetTemplate
        /// resolves its own repository on every call.
        /// </summary>
        private IUserOptionRepository userOptionRepository = ObjectsContainer.GetObject<IUserOptionRepository>();
        public KitchenTicketPrintService() : base()
        {
            // Every construction calls N_DoKitchenTicketPrint(false) on the shared AppPrinter
            // instance, before any request is handled.
            AppPrinter appPrinter = AppPrinter.getAppPrinter();
            appPrinter.N_DoKitchenTicketPrint(false);
        }

        /// <summary>
        /// The returned code 0 only means the request was handed to a worker thread. Whether it was
        /// accepted is known later, through BuildPrintLog and the print engine callbacks.
        /// </summary>
        public override ActionResponse BuildAndSend(PrintReceiptRequestModel model)
        {            
            //此方法会由socket与http分别调用，不要因为多线程导致trace上下文丢失，因此使用Wrapp方式处理
            var traceId = CallStackContext.current?.GetTraceIdWithInit();
            // The trace id is read on the caller's thread and captured by the lambda. Inside the
            // thread, CallStackContext.Open starts a new context and SetTraceId puts the same id
            // back, so the worker's log lines share the caller's trace.
            var thread = new Thread(() =>
            {
                try
                {
                    CallStackContext.Open(() =>
                    {
                        CallStackContext.current?.SetTraceId(traceId);
                        var msg = (string)null;

                        // The context is created and registered before any printing starts. The
                        // engine callbacks look it up by Uid, and a callback that fires before
                        // registration would find nothing and skip its notification.
                        var printContext = new PrintSRContext(model);
                        AddPrintSRContext(printContext);
                        try
                        {
                            // Runs before both the retry and the new-print branch, so both see
                            // refreshed combo product data on the main window view model.
                            MainWindowViewModel.Current.RefreshProductForComboGro();
                            //处理失败重打
                            if (!string.IsNullOrEmpty(model.PrintTaskId))
                            {
                                // A non-empty PrintTaskId marks a retry of a task already stored
                                // in print history. That id is the one sent back to the requester
                                // in a failure notification from PrintFailedNotify.
                                printContext.ReceiveSuc = DoRetry(printContext, out msg);
                            }
                            else
                            {
                                // A request without a task id is a new kitchen print. The bool
                                // result only says whether the jobs were queued, not whether
                                // anything was printed.
                                printContext.ReceiveSuc = DoKitchenPrint(printContext, out msg);
                            }
                        }
                        finally
                        {
                            // The finally block means the log and any callback still run when
                            // DoRetry or DoKitchenPrint throws. In that case ReceiveSuc keeps
                            // whatever value it held before, and msg is still null.
                            BuildPrintLog(printContext, msg);
                        }
                    });
                }
                catch (Exception ex)
                {
                    // Errors that reach this catch are only logged, together with the request
                    // serialized as JSON. The caller already received code 0, so it learns nothing
                    // from this path.
                    LoggerFactory.GetLogger().Error(string.Format("【主分机】打印请求:{0},异常.", PeltaLin.HostExtension.Common.JsonHelper.ToJson(model)), ex);
                }
            });
            thread.Start();
            return ActionResponse.Create(0);                                           
        }

        /// <summary>
        /// On success, the elapsed time is whole milliseconds since the context was created, for
        /// example 10:00:00.000 to 10:00:01.250 gives 1250. Only reprint requests get a success
        /// callback here; other requests wait for PrintSuccessCallBack for each task. NotifyData
        /// stays on the context while a callback is undelivered and is cleared once it is sent.
        /// </summary>
        private void BuildPrintLog(PrintSRContext printContext, string msg)
        {
            if (printContext.ReceiveSuc == true)
            {
                LoggerFactory.GetLogger().Info(string.Format("【主分机】deviceId:{0},打印模块接收请求成功,请求时间:{1},耗时:{2},请求内容:{3}", 
                    printContext.DeviceId, printContext.CreateDateTime, (int)(DateTime.Now- printContext.CreateDateTime).TotalMilliseconds, PeltaLin.HostExtension.Common.JsonHelper.ToJson(printContext.ReqDto)));
                if (printContext.ReqDto.IsRePrint)
                {
                    var notifyData = BuildPrintCallback(printContext, true, null, "发送打印数据成功");
                    printContext.NotifyData = notifyData;
                    if (TrySendPrintCallback(printContext.ReqDto, notifyData))
                    {
                        printContext.NotifyData = null;
                    }
                }
            }
            else
            {
                LoggerFactory.GetLogger().Error(string.Format("【主分机】deviceId:{0},打印模块接收请求失败:{1},请求时间:{2},耗时:{3},请求内容:{4}", 
                    printContext.DeviceId, msg, printContext.CreateDateTime, (int)(DateTime.Now - printContext.CreateDateTime).TotalMilliseconds, PeltaLin.HostExtension.Common.JsonHelper.ToJson(printContext.ReqDto)));
                // The failure callback carries the request's own PrintTaskId, which is null for
                // new prints. The context is removed only after the callback is delivered;
                // otherwise it remains registered with its NotifyData.
                var notifyData = BuildPrintCallback(printContext, false, printContext.ReqDto.PrintTaskId, msg);
                printContext.NotifyData = notifyData;
                if (TrySendPrintCallback(printContext.ReqDto, notifyData))
                {
                    RemovePrintSRContext(printContext.Uid);
                }
            }
        }

        /// <summary>
        /// Code is 0 for success and 300 for failure, and NotifyType is always 1. For a failed host
        /// request, the message gets this host's device key appended in parentheses, e.g.
        /// "msg(线下主机:KEY)"; successful or non-host messages are left unchanged.
        /// </summary>
        private NewNotifyResponse BuildPrintCallback(PrintSRContext printContext, bool result, string taskId, string msg)
        {
            var response = new NewNotifyResponse();
            response.Code = result ? 0 : 300;
            response.TaskId = taskId;
            response.Message = msg;
            response.NotifyType = 1;
            if (printContext.ReqDto.IsHostRequest && result == false)
            {
                response.Message = response.Message + "(" + string.Format("线下主机:{0}",HostClient.GetInstance().GetDeviceKey()) + ")";
            }
            return response;
        }



        /// <summary>
        /// Loads the stored task and looks for its original adapter by id. For tag prints it falls
        /// back to a network printer with the same address, then rebuilds the document rows, resets
        /// the task's counters and re-queues it to that single adapter. Any failure returns false
        /// with a message in msg.
        /// </summary>
        public bool DoRetry(PrintSRContext printContext, out string msg)
        {            
            var taskId = printContext.ReqDto.PrintTaskId;
            msg = string.Empty;
            var printHistoryRepository = ObjectsContainer.GetObject<IPrintHistoryRepository>();
            PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintTask task = printHistoryRepository.GetPrintTask(taskId);
            if (task == null)
            {
                msg = string.Format("打印任务:{0}不存在，请检查",taskId);              
                return false;
            }            
            //取出打印服务
            var printService = PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintServiceFactory.Create();
            // Only adapters the print service reports for the task's PrintAction are considered. A
            // null or empty result fails the retry before any lookup.
            var printAdapters = printService.PrecheckPrinterAdapter(task.PrintAction, false);            
            if (printAdapters == null || printAdapters.Count == 0)
            {
                msg = "没有可用的打印机，请检查";
                return false;
            }            
            // The task remembers the adapter id it was first sent to. If that adapter no longer
            // exists among the candidates, the fallback below applies.
            var defIPringtAdapter = printAdapters.Find((o) => o.GetPrintAdapterId() == task.PrintAdapterId);
            //如果设备重新生成了，会导致打印适配器不存在，从数据库获取数据重新创建适配器
            if (defIPringtAdapter == null)
            {
                if (task.PrintAction == PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAction.PrintTag)
                {
                    // The fallback applies only to PrintTag tasks whose document still records a
                    // DeviceId. That id is cast to long and used to load the stored user printer.
                    if(task.PrintDocument != null && task.PrintDocument.CommonProperty != null && task.PrintDocument.CommonProperty.DeviceId != null)
                    {
                        var userPrinterRepository = ObjectsContainer.GetObject<IUserPrinterRepository>();
                        var userPrinter = userPrinterRepository.GetUserPrinterByUid((long)task.PrintDocument.CommonProperty.DeviceId);
                        if (userPrinter != null)
                        {
                            // Only NetPrinter adapters are searched, and a match needs an exact
                            // Address equality with the stored printer. Other adapter kinds never
                            // satisfy the fallback.
                            defIPringtAdapter = printAdapters.Where(T => T is NetPrinter).FirstOrDefault(o=> ((NetPrinter)o).Address == userPrinter.Address);
                        }
                    }
                }
            }
            if(defIPringtAdapter == null)
            {
                msg = "没有可用的打印机，请检查";
                return false;
            }
            // A TagProviderName means the document is produced from a serialized model and a data
            // reader, so it is regenerated. Otherwise the stored template Node is reformatted into
            // rows.
            if (task.PrintDocument.TagProviderName != null)
            {
                // When the provider name resolves to no type, nothing is regenerated. The stored
                // Rows then decide the empty-document check below.
                var sourceType = PosTouch.Printer.PrintDataReader.TagTicketDataReader.GetTypeFromName(task.PrintDocument.TagProviderName);
                if (sourceType != null)
                {
                    // Activator.CreateInstance needs the resolved reader type to have a public
                    // parameterless constructor.
                    var sourceDataReader = (ITextTemplatePrintDataProvider)Activator.CreateInstance(sourceType);

                    //读取源数据
                    var sourceData = PrinterRetryUtils.DeserializeModel(task.PrintDocument.TagModel) as KictchenTicketPrintModel;
                    //赋值为新的PrintContext，便于重试匹配问题
                    sourceData.PrintContext = printContext.Uid.ToString();

                    // Drive-print models leave this method early. The document is regenerated
                    // through TemplateDriveProcessor, and a new task is queued from the model and
                    // reader. The stored task's State, RetryTimes and IsMainDataSent are not reset
                    // on this path, and the empty-rows check does not run.
                    if (sourceData.PrintMode == PrintModeEnum.DrivePrint)
                    {
                        var t = new TemplateDriveProcessor();
                        if (task.PrintAction == PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAction.PrintTag)
                        {
                            // For tag prints, the reader is used as a TagKitchenTicketDataReader
                            // switched to drive printing and given the model's paper size before
                            // the document is generated.
                            var provider = (ITextTemplatePrintDataProvider)sourceDataReader as TagKitchenTicketDataReader;
                            provider.UseDrivePrint = true;
                            provider.SetPrintSize(sourceData.PrintSize);
                            task.PrintDocument = t.GetPeltalinPrintDocument(defIPringtAdapter, sourceData, provider );
                        }
                        else
                        {
                            task.PrintDocument = t.GetPeltalinPrintDocument(defIPringtAdapter, sourceData, sourceDataReader);
                        }
                        // AddPrintTask returning a count above zero is taken as success. Zero or
                        // less gives the queue error message.
                        var isSuccess = printService.AddPrintTask(task.PrintAction, sourceData, sourceDataReader) > 0;
                        if (!isSuccess)
                        {
                            msg = "无法添加打印任务到打印机队列，请检查";
                        }
                        return isSuccess;
                    }

                    // Non-drive models get their rows parsed from the stored InputTemplate against
                    // the chosen adapter, the model and the reader.
                    var tg = new TemplateTagProcessor();
                    task.PrintDocument.Rows = tg.ParseRows(defIPringtAdapter, task.PrintDocument.InputTemplate, sourceData, sourceDataReader);                    
                }
            }
            else
            {
                //文本立即转换为文档行
                var formatter = new TemplateFormatter();
                // When Node is null, the rows stored with the task are kept unchanged.
                if (task.PrintDocument.Node != null)
                    task.PrintDocument.Rows = formatter.RowFormat(task.PrintDocument.Node, true);
            }

            // Both non-drive branches end here, and a null or empty row list fails the retry
            // instead of queuing a blank ticket.
            if (task.PrintDocument.Rows == null || task.PrintDocument.Rows.Count() == 0)
            {
                msg = "打印文档为空，请检查";
                return false;
            }

            // The task is reset to Retry with RetryTimes 0 and IsMainDataSent false before it is
            // queued again, so this attempt starts its counters from zero.
            task.State = PrintState.Retry;
            task.RetryTimes = 0;
            task.IsMainDataSent = false;
            // The task is queued only to the resolved adapter, even when other adapters were
            // available for the same action.
            var result = printService.AddPrintTask(task, new IPrintAdapter[] { defIPringtAdapter }) > 0; //添加打印任务 

            if (!result)
            {
                msg = "添加打印任务到打印机队列失败，请检查";
            }
            return result;
        }

        /// <summary>
        /// Takes one of two inputs. Ticket data uploaded by the client is queued directly and
        /// always returns true. Otherwise pending orders are used, either uploaded or loaded from
        /// storage, and one kitchen model is built per order. The result is false when input is
        /// missing or any order's controller reports a message.
        /// </summary>
        public bool DoKitchenPrint(PrintSRContext printContext, out string msg)
        {
            var model = printContext.ReqDto;
            msg = string.Empty;
            if (model == null)
            {
                msg = LocalizeExtensions.Localize("打印请求对象为空");
                HostKitchenPrintLogger.Info(msg);
                return false;
            }
            if (model.ClientPrintData == null || model.ClientPrintData.KitchenPrintData == null)
            {
                msg = LocalizeExtensions.Localize("打印请求数据为空");
                HostKitchenPrintLogger.Info(msg);
                return false;
            }
            // The user printer cache is cleared before either path routes items to printers.
            ProductPrinterManager.ClearUserPrinterCache(true);

            // When TicketPrintData is present, only it is used, and any pending order fields in
            // the request are ignored.
            if (model.ClientPrintData.KitchenPrintData.TicketPrintData != null)
            {
                HostKitchenPrintLogger.Info(LocalizeExtensions.Localize("使用分机上传单据数据打印"));
                var ticketPrintData = model.ClientPrintData.KitchenPrintData.TicketPrintData;
                var ticketController = new KitchenTicketController();
                var productRepository = ObjectsContainer.GetObject<IProductRepository>();
                // Products for all items are fetched in one query. A null result becomes an empty
                // list, so unmatched items get a null SdkProduct instead of causing an error.
                var products = productRepository.GetSimpleProductListByUids(ticketPrintData.Items.Select(T => T.ProductUId)) ?? new List<PeltaLin.Domain.Objects.Product>();
                foreach (var ticketItem in ticketPrintData.Items)
                {
                    ticketItem.SdkProduct = products.FirstOrDefault(T => T.uId == ticketItem.ProductUId);
                }
                var ticketPrintModel = new KictchenTicketPrintModel();
                ticketPrintModel.SetDataAdapter(ticketPrintData.Ticket);
                // The context Uid travels as a string in the model. PrintFailedNotify and
                // PrintSuccessNotify parse it back with long.TryParse to find this context.
                ticketPrintModel.PrintContext = printContext.Uid.ToString();
                // Only for RePrint, and only when both the ticket and the socket order exist, the
                // ticket's Datetime is replaced by the socket order's Datetime.
                if (ticketPrintData.Flag == (int)KitchenPrintFlag.RePrint && ticketPrintData.Ticket != null && ticketPrintData.SocketOrder != null)
                    ticketPrintData.Ticket.Datetime = ticketPrintData.SocketOrder.Datetime;
                // This instance's PrintFailedCallBack and PrintSuccessCallBack are handed to the
                // controller, which is how per-task outcomes reach the requester.
                ticketController.AddToHostKitchenPrint(ticketPrintModel, ticketPrintData.Ticket, ticketPrintData.Items, ticketPrintData.WechatIdentify, ticketPrintData.Flag,
                    ticketPrintData.LineUp, ticketPrintData.DeliveryType, null, ticketPrintData.SocketOrder, PrintFailedCallBack, PrintSuccessCallBack);
                // The display is updated only when a KDS exists. The Delete flag maps to the
                // Delete state and every other flag maps to Normal, and the controller is disposed
                // right after the send.
                if (ProductPrinterManager.IsExistKDS)
                {
                    using (var displayController = new KitchenDisplayController())
                    {
                        displayController.AddToKitchenPrint(ticketPrintData.Ticket, ticketPrintData.Items,
                            ticketPrintData.Flag == (int)KitchenPrintFlag.Delete ? KitchenOrderState.Delete : KitchenOrderState.Normal, ticketPrintData.SocketOrder);
                    }
                }
                HostKitchenPrintLogger.Info(LocalizeExtensions.Localize("使用分机上传单据数据打印结束"));
                return true;
            }

            // This check fails only when all four sources are null. Past it, only
            // PendingOrderExtends chooses the source; every other case goes to the storage lookup
            // by UserId and PendingOrderUids.
            if (model.PendingOrders == null && model.PendingOrderUids == null && model.Model == null && model.PendingOrderExtends == null)
            {
                msg = LocalizeExtensions.Localize("打印单据信息为空");
                HostKitchenPrintLogger.Info(msg);
                return false;
            }
            // Uploaded pending orders take precedence. An uploaded empty list passes through and
            // simply prints nothing, while an empty storage result is an error.
            IEnumerable<PendingOrderExtend> pendingOrderExtends = new List<PendingOrderExtend>();
            if (model.PendingOrderExtends != null)
            {
     
                HostKitchenPrintLogger.Info(LocalizeExtensions.Localize("使用分机上传挂单数据打印"));
                pendingOrderExtends = model.PendingOrderExtends;
            }
            else
            {
     
                HostKitchenPrintLogger.Info(LocalizeExtensions.Localize("落库获取挂单数据打印"));
                var pendingOrderService = new PendingOrderService();
                pendingOrderExtends = pendingOrderService.GetOrders(model.UserId, model.PendingOrderUids);
                if (pendingOrderExtends == null || pendingOrderExtends.Count() == 0)
                {
                    msg = LocalizeExtensions.Localize("获取挂单数据失败");
                    HostKitchenPrintLogger.Info(msg);
                    return false;
                }
            }
            // result starts true and turns false on any order's error. msg keeps only the last
            // error, so with two failing orders only the second message is returned.
            var result = true;
            var printData = model.ClientPrintData.KitchenPrintData;
            foreach (var pendingOrderExtend in pendingOrderExtends)
            {
                var pendingOrder = pendingOrderExtend.Order;
                HostKitchenPrintLogger.Info(string.Format("{0} 开始执行厨打打印", pendingOrder.Uid));
                // When the print data carries ProductItems, that same list replaces the items of
                // every pending order in the loop.
                if (printData.ProductItems != null)
                    pendingOrderExtend.Items = printData.ProductItems;
                var items = pendingOrderExtend.Items;
                var cashier = Cashier.Current;
                var kictchenPrintModel = new KictchenTicketPrintModel();
                kictchenPrintModel.SetDataAdapter(pendingOrder);
                kictchenPrintModel.OpenTableCashierUid = printData.OpenTableCashierUid;
                kictchenPrintModel.CashierName = printData.CashierName;
                kictchenPrintModel.GuiderName = printData.GuiderName;
                kictchenPrintModel.PeopleQuantity = pendingOrder.PeopleCount;
                kictchenPrintModel.TabletNumber = printData.TableInfo;
                // TabletNumber and NewTabletNumber both receive the request's TableInfo, not
                // values taken from the order.
                kictchenPrintModel.NewTabletNumber = printData.TableInfo;
                kictchenPrintModel.Remark = pendingOrder.Remark;
                kictchenPrintModel.SystemNotice = printData.SystemNotice;
                kictchenPrintModel.IsNotPrintItems = printData.IsNotPrintItems;
                kictchenPrintModel.AreaUid = pendingOrder.RegionUid.ToString();
                // CustomerTel is copied only when CustomerName is present.
                if (printData.CustomerName != null)
                {
                    kictchenPrintModel.CustomerName = printData.CustomerName;
                    kictchenPrintModel.CustomerTel = printData.CustomerTel;
                }
                kictchenPrintModel.Flag = printData.Flag;
                // For Default, Quick, DelayedProduction, NormalProduction and RePrint, the ticket
                // time is the order's creation time. Every other flag uses the DateTime sent with
                // the print data.
                if (kictchenPrintModel.Flag == (int)KitchenPrintFlag.Default || kictchenPrintModel.Flag == (int)KitchenPrintFlag.RePrint ||
                    kictchenPrintModel.Flag == (int)KitchenPrintFlag.Quick || kictchenPrintModel.Flag == (int)KitchenPrintFlag.DelayedProduction ||
                    kictchenPrintModel.Flag == (int)KitchenPrintFlag.NormalProduction)
                {
                    kictchenPrintModel.DateTime = pendingOrder.CreatedDateTime;
                }
                else
                {
                    kictchenPrintModel.DateTime = printData.DateTime;
                }
                //订单序号
                if (pendingOrder.OrderNo > 0)
                    kictchenPrintModel.OrderIdx = pendingOrder.OrderNo.ToString();
                // The same context Uid is set on every order's model, so callbacks from all of
                // this request's tasks find one context.
                kictchenPrintModel.PrintContext = printContext.Uid.ToString();
                kictchenPrintModel.OrderOperationName = printData.OrderOperationName;
                kictchenPrintModel.IsHotpotBase = pendingOrder.IsHotpotBase;
                kictchenPrintModel.RefundRemark = printData.RefundRemark;

                // Category-only printing and the category names come from AdditionalInfo only when
                // it exists; otherwise the model keeps its defaults.
                if (pendingOrder.AdditionalInfo != null)
                {
                    kictchenPrintModel.IsPrintOnlyCategory = pendingOrder.AdditionalInfo.IsPrintOnlyCategory;
                    kictchenPrintModel.PrintCategoryNamesWithDishesStatus = pendingOrder.AdditionalInfo.CategoryNamesWithDishesStatus; //待下厨、已下厨分类打
                }

                //记录PendingOrderUid
                kictchenPrintModel.KDSUid = pendingOrder.Uid;

                // A new controller is created for each order, and msgInner is reset for each one.
                var controller = new KitchenTicketController();
                var msgInner = "";

                HostKitchenPrintLogger.Info(string.Format("{0} 厨打数据准备完成", pendingOrder.Uid));
                controller.AddToHostKitchenPrint(kictchenPrintModel, items, out msgInner, PrintFailedCallBack, PrintSuccessCallBack);
                //没有找到打印机时会添加错误信息
                if (msgInner != null && msgInner != string.Empty)
                {
                    msg = msgInner;
                    result = false;
                }
            }

            //发送KDS数据
            if (printData.IsNoticeKDS)
            {
                //仅在换台清台时使用changeTableInfo
                var changeTableInfo = printData.ChangeTableInfo;
                // The KDS loop runs once per pending order even when changeTableInfo is set. In
                // that case the old and new tables are sent once per order, for example twice for
                // two orders.
                foreach (var pendingOrderExtend in pendingOrderExtends)
                {
                    KDSLogger.Info("开始发送KDS");
                    // For a table change with isCleanPreOrder, the old order is sent as Delete.
                    // The request's ProductItems are used only when the old order has no items;
                    // otherwise it uses its own items. Without isCleanPreOrder, the old order is
                    // sent as ChangeTable with ModifyItems. In both cases the new order is then
                    // sent as Normal with the request's ProductItems.
                    if (changeTableInfo != null)
                    {
                        //1、更换
                        if (changeTableInfo.isCleanPreOrder)
                            DoKitchenDisplay(changeTableInfo.OldPendingOrderExtend, KitchenOrderState.Delete, "",
                                             (changeTableInfo.OldPendingOrderExtend.Items == null || changeTableInfo.OldPendingOrderExtend.Items.Count() == 0) ? printData.ProductItems : null);
                        else
                            DoKitchenDisplay(changeTableInfo.OldPendingOrderExtend, KitchenOrderState.ChangeTable, "",
                                             changeTableInfo.ModifyItems);
                        //2、修改目标台
                        DoKitchenDisplay(changeTableInfo.NewPendingOrderExtend, KitchenOrderState.Normal, "",
                                         printData.ProductItems);
                    }
                    else
                        DoKitchenDisplay(pendingOrderExtend, printData.KitchenOrderState, printData.TableInfo, printData.ProductItems, true);
                }
            }
            // The method ends after the display sends, which do not affect result or msg.
            return result;
        }

        /// <summary>
        /// Sends nothing unless both a kitchen ticket device and a KDS exist and the order is
        /// present. A supplied items list overrides the order's own items. When
        /// isNeedUpdateDelayedState is set, the delayed dishes are sent again in a second call, so
        /// three items with one delayed give one send of three and one send of one.
        /// </summary>
        public void DoKitchenDisplay(PendingOrderExtend pendingOrderExtend, KitchenOrderState orderState, string tableInfo, IEnumerable<PendingOrderItem> items = null, bool isNeedUpdateDelayedState = false)
        {
            if (ProductPrinterManager.IsExistsKitchenTicket == false || ProductPrinterManager.IsExistKDS == false)
            {
                KDSLogger.Info("未找到对应KDS设备，取消发送KDS");
                return;
            }
            if (pendingOrderExtend == null || pendingOrderExtend.Order == null)
            {
                KDSLogger.Info("pendingOrderExtend数据异常，取消发送KDS");
                return;
            }
            // A non-null but empty items argument is used as it is and then rejected by the check
            // below; it does not fall back to the order's items.
            var pendingItems = items ?? pendingOrderExtend.Items?.ToList();
            if (pendingItems == null || pendingItems.Count() == 0)
            {
                KDSLogger.Info(pendingOrderExtend.Order.Uid, "pendingOrderExtend.Items数据异常，取消发送KDS");
                return;
            }
            // Both sends share one controller, which is disposed after the second one.
            using (var kController = new KitchenDisplayController())
            {
                KDSLogger.Info(pendingOrderExtend.Order.Uid, "发送KDS数据");
                kController.AddToKitchenPrint(pendingOrderExtend.Order, pendingItems.ToList(), orderState, tableInfo);
                if (isNeedUpdateDelayedState)
                {
                    //延后制作是KDS单独发送处理
                    var delayItems = pendingItems.Where(T => T.DishesStatus == DishesStatus.DelayedProduction);
                    // Where never returns null, so only the count decides whether the
                    // DelayedProduction send happens.
                    if (delayItems != null && delayItems.Count() > 0)
                    {
                        kController.AddToKitchenPrint(pendingOrderExtend.Order, delayItems.ToList(), KitchenOrderState.DelayedProduction, tableInfo);
                    }
                }
                KDSLogger.Info(pendingOrderExtend.Order.Uid, "发送KDS数据结束");
            }
        }

        /// <summary>
        /// 打印失败的回掉函数
        /// </summary>
        public void PrintFailedCallBack(string msg, PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintTask task, PeltaLin.POSExternalDeviceServiceFramework.Printer.IPrintAdapter printAdapter)
        {
            // A null task is ignored. Otherwise the notification runs first and the data report
            // second.
            if (task == null) return;
            PrintFailedNotify(msg, task);
            ReportPrintFailedCallBack(msg, task);
        }

        private void PrintFailedNotify(string msg, PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintTask task)
        {            
            // A missing or non-numeric PrintContext parses to 0 and is looked up like any other
            // uid. When no registered context matches, nothing is logged or sent.
            long.TryParse(task.PrintDocument.CommonProperty.PrintContext, out long contextUid);
            var printContext = GetPrintSRContext(contextUid);
            if (printContext == null)
            {
                return;
            }
            LoggerFactory.GetLogger().Error(string.Format("【主分机】deviceId:{0},发送打印请求失败:{1},请求时间:{2},耗时:{3},请求内容:{4}",
                    printContext.DeviceId,msg, printContext.CreateDateTime, (int)(DateTime.Now - printContext.CreateDateTime).TotalMilliseconds, PeltaLin.HostExtension.Common.JsonHelper.ToJson(printContext.ReqDto)));
            // The failure notification carries task.Id, which a requester can send back as
            // PrintTaskId to have DoRetry re-queue this same task.
            var notifyMsg = BuildPrintFailedNotifyMsg(msg, task);

            var notifyData = BuildPrintCallback(printContext, false, task.Id, notifyMsg);
            var isSent = TrySendPrintCallback(printContext.ReqDto, notifyData);
            if (isSent)
            {
                // A delivered notification counts the task as finished on the context. An
                // undelivered one is stored on the context as a failed PrintSRTask together with
                // its payload.
                DecreaseTaskTimes(printContext);
            }
            else
            {
                printContext.addTask(new PrintSRTask(task.Id, false, notifyData));
            }
        }

        /// <summary>
        /// Builds a multi-line message: queue time in yyyy/MM/dd HH:mm:ss, the reason when present,
        /// a blank line, then device name, area and products, each only when non-empty. Example:
        /// time 2 lines plus reason, blank, then "设备名称： Bar".
        /// </summary>
        private string BuildPrintFailedNotifyMsg(string msg, PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintTask task)
        {
            StringBuilder notifyMsg = new StringBuilder();
            notifyMsg.AppendLine(string.Format("打印时间： {0}", task.AddQueueTime.ToString("yyyy/MM/dd HH:mm:ss")));
            if (!string.IsNullOrEmpty(msg))
                notifyMsg.AppendLine(string.Format("失败原因： {0}", msg));
            notifyMsg.AppendLine();
            if (task.PrintDocument != null && task.PrintDocument.CommonProperty != null)
            {
                if (!string.IsNullOrEmpty(task.PrintDocument.CommonProperty.DeviceName))
                    notifyMsg.AppendLine(string.Format("设备名称： {0}", task.PrintDocument.CommonProperty.DeviceName));
                if (!string.IsNullOrEmpty(task.PrintDocument.CommonProperty.TableInfo))
                    notifyMsg.AppendLine(string.Format("区域： {0}", task.PrintDocument.CommonProperty.TableInfo));
                if (!string.IsNullOrEmpty(task.PrintDocument.CommonProperty.ProductInfo))
                    notifyMsg.AppendLine(string.Format("具体商品： {0}", task.PrintDocument.CommonProperty.ProductInfo));
            }
            return notifyMsg.ToString();
        }

        /// <summary>
        /// Sends the failed task's id, action, retry count, queue time and reason, plus printer and
        /// table details when the document has them, as JSON under the PrintTaskFailed report key.
        /// </summary>
        private void ReportPrintFailedCallBack(string msg, PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintTask task)
        {
            PrintTaskDataReportModel model = new PrintTaskDataReportModel()
            {
                Id = task.Id,
                PrintAction = task.PrintAction.ToString(),
                RetryTimes = task.RetryTimes,
                AddQueueTime = task.AddQueueTime,
                Msg = msg
            };
            if (task.PrintDocument != null && task.PrintDocument.CommonProperty != null)
            {
                model.TableInfo = task.PrintDocument.CommonProperty.TableInfo;
                model.ProductInfo = task.PrintDocument.CommonProperty.ProductInfo;
                model.DeviceName = task.PrintDocument.CommonProperty.DeviceName;
                model.Address = task.PrintDocument.CommonProperty.Address;
                model.DriverName = task.PrintDocument.CommonProperty.DriverName;
            }
            DataReportService.ReportValue(DataReportKey.PrintTaskFailed, JsonHelper.ToJson(model));
        }

        /// <summary>
        /// Success notification runs before the success data report, mirroring the failure order.
        /// </summary>
        public void PrintSuccessCallBack(PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintTask task, PeltaLin.POSExternalDeviceServiceFramework.Printer.IPrintAdapter printAdapter)
        {
            PrintSuccessNotify(task);
            ReportPrintSuccessCallBack(task);
        }
        private void PrintSuccessNotify(PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintTask task)
        {
            // The context is found the same way as for failures. An unparsable uid becomes 0, and
            // with no match nothing is logged.
            long.TryParse(task.PrintDocument.CommonProperty.PrintContext, out long contextUid);
            var printContext = GetPrintSRContext(contextUid);
            if (printContext == null)
            {
                return;
            }
            LoggerFactory.GetLogger().Info(string.Format("【主分机】deviceId:{0},发送打印请求成功,请求时间:{1},耗时:{2},请求内容:{3}", 
                printContext.DeviceId, printContext.CreateDateTime, (int)(DateTime.Now - printContext.CreateDateTime).TotalMilliseconds, PeltaLin.HostExtension.Common.JsonHelper.ToJson(printContext.ReqDto)));
            // Success sends no callback per task. It only counts the task as finished on the
            // context.
            DecreaseTaskTimes(printContext);
        }

        /// <summary>
        /// The same payload as the failure report, minus Msg, sent under the PrintTaskSuccessed
        /// key.
        /// </summary>
        private void ReportPrintSuccessCallBack(PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintTask task)
        {
            PrintTaskDataReportModel model = new PrintTaskDataReportModel()
            {
                Id = task.Id,
                PrintAction = task.PrintAction.ToString(),
                RetryTimes = task.RetryTimes,
                AddQueueTime = task.AddQueueTime
            };
            if (task.PrintDocument != null && task.PrintDocument.CommonProperty != null)
            {
                model.TableInfo = task.PrintDocument.CommonProperty.TableInfo;
                model.ProductInfo = task.PrintDocument.CommonProperty.ProductInfo;
                model.DeviceName = task.PrintDocument.CommonProperty.DeviceName;
                model.Address = task.PrintDocument.CommonProperty.Address;
                model.DriverName = task.PrintDocument.CommonProperty.DriverName;
            }
            DataReportService.ReportValue(DataReportKey.PrintTaskSuccessed, JsonHelper.ToJson(model));
        }

        /// <summary>
        /// Reads the stored kitchen template width: 58 gives D58, 110 gives Z110, and any other
        /// value, 80 included, gives D80.
        /// </summary>
        public override SimplePrintTicketSize GetPrintSize()
        {
            var userOption = userOptionRepository.GetInDB();
            int printSize = userOption.SelectedKitchenPrinterTemplate;
            var piSize = SimplePrintTicketSize.D80;

            if (printSize == 58)
                piSize = SimplePrintTicketSize.D58;
            else if (printSize == 110)
                piSize = SimplePrintTicketSize.Z110;

            return piSize;
        }

        /// <summary>
        /// Prefers the newer command-printer kitchen template for the printer's paper size,
        /// converted from its JSON. Otherwise it uses the kitchen template from the stored user
        /// option. A non-empty template gets a large-font notification-type header and a trailing
        /// large-font system-message row; an empty one is returned as it is.
        /// </summary>
        public override string GetTemplate(PrintContent model)
        {
            string template = "";

            var userOptionRepository = ObjectsContainer.GetObject<IUserOptionRepository>();
            var printTemplateConvert = userOptionRepository.GetNewTemplate(PrintPrinterType.Command, PrintTemplateType.KitchenTicket, GetTemplateSize(model.UserPrinter.GetPrintSize()));
            if (printTemplateConvert != null)
            {
                template = NormalTemplateConverter.ConvertTemplate(printTemplateConvert.JsonData);
            }
            else
            {
                // 处理更新配置转换
                var userOptionRepository2 = ObjectsContainer.GetObject<IUserOptionRepository>();
                var userOption = userOptionRepository2.GetInDB();

                template = userOption.GetKitchenTemplate();
            }


            if (!string.IsNullOrEmpty(template))
                return "#{通知类型}-font<large>\r\n\r\n" + template + "\r\n[?注：#{系统消息}?]-font<large>";

            return template;
        }
        /// <summary>
        /// Maps the printer's size index, not a width in millimetres: 0 gives Ticket58, 1 gives
        /// Ticket80, 2 gives Ticket110, and anything else gives Ticket80.
        /// </summary>
        private PrintTemplateSize GetTemplateSize(int printerSize)
        {
            switch (printerSize)
            {
                case 0:
                    return PrintTemplateSize.Ticket58;
                case 1:
                    return PrintTemplateSize.Ticket80;
                case 2:
                    return PrintTemplateSize.Ticket110;
                default:
                    return PrintTemplateSize.Ticket80;
            }
        }


        /// <summary>
        /// For each receipt and each configured printer, takes the items flagged for that printer,
        /// skipping printers with none. Printers passing CheckPrinterEnable get one content per
        /// item under OneItemOneTicket, or one indexed content otherwise. With a summary IP set,
        /// each printer that had items also adds a copy to the summary printer, whether or not that
        /// printer itself passed the check.
        /// </summary>
        private List<PrintContent> AssignPrintTask(List<PrintReceiptModel> printReceiptModels)
        {
            List<PrintContent> printContents = new List<PrintContent>();
            if (printReceiptModels == null || printReceiptModels.Count() == 0)
                return printContents;
            var userPrinterRepository = ObjectsContainer.GetObject<IUserPrinterRepository>();
            var userPrinters = userPrinterRepository.GetAll(true);

            var systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();
            var summaryPrintIpAddress = systemSettingRepository.GetValue(SystemSettingKey.KitchenTotalPrinterIP, "");
            // Returns null, not an empty list, when there is neither a summary printer IP nor any
            // stored printer; an empty input returns an empty list.
            if (string.IsNullOrEmpty(summaryPrintIpAddress) && userPrinters == null)
                return null;
            var canTotalPrint = !string.IsNullOrEmpty(summaryPrintIpAddress);
 
            foreach (var printReceiptModel in printReceiptModels)
            {
                foreach (var userPrint in userPrinters)
                {

                    //过滤单据内没有的打印类型
                    var printItems = printReceiptModel.Items.Where(T => T.IsSetPrinter(userPrint.UId));
                    if (printItems == null || printItems.Count()==0)
                    {
                        continue;
                    }
                    int? printType = null;
                    // Order type 0 selects the restaurant rules, which never set printType, so the
                    // printer's own PrintType is used here.
                    if (CheckPrinterEnable(userPrint, 0, printReceiptModel.AreaUid, out printType))
                    {
                        if (!printType.HasValue)
                            printType = userPrint.PrintType;
                        if (printType == (int)WaiMaiPreCheckoutPrintType.OneItemOneTicket)
                        {
                            foreach (var item in printItems)
                            {
                                PrintContent printContent = new PrintContent();
                                printContent.UserPrinter = userPrint;
                                printContent.PrintReceiptModel = printReceiptModel;
                                printContent.PrintReceiptModel.DeviceName = userPrint.Name;
                                printContent.PrintReceiptModel.DeviceId = userPrint.UId;
                                printContent.Items = new List<PrintReceiptItemModel>() { item };
                                printContents.Add(printContent);
                            }
                        }
                        else
                        {
                            PrintContent printContent = new PrintContent();
                            printContent.UserPrinter = userPrint;
                            printContent.PrintReceiptModel = printReceiptModel;
                            printContent.PrintReceiptModel.DeviceName = userPrint.Name;
                            printContent.PrintReceiptModel.DeviceId = userPrint.UId;
                            printContent.Items = printItems;
                            SetItemIndex(printContent);
                            printContents.Add(printContent);
                        }
                    }
                    
                    //总控打印机
                    if (canTotalPrint)
                    {
                        PrintContent printContent = new PrintContent();
                        printContent.UserPrinter = BuildTotalPrinter(summaryPrintIpAddress);
                        printContent.PrintReceiptModel = printReceiptModel;
                        printContent.PrintReceiptModel.DeviceName = userPrint.Name;
                        printContent.PrintReceiptModel.DeviceId = userPrint.UId;
                        printContent.Items = printItems;
                        SetItemIndex(printContent);
                        printContents.Add(printContent);
                    }
                }
            }
            return printContents;
        }

        /// <summary>
        /// Numbers items from 0 in enumeration order and sets the receipt's TotalQuantity to their
        /// sum. Quantities 2, 1, 3 get indexes 0, 1, 2 and a total of 6.
        /// </summary>
        private void SetItemIndex(PrintContent printContent)
        {
            if (printContent == null || (printContent.Items == null && !printContent.Items.Any())) return;
            int index = 0;
            foreach (var receiptItem in printContent.Items)
            {
                receiptItem.Index = index++;
            }
            printContent.PrintReceiptModel.TotalQuantity = printContent.Items.Sum(item => item.Quantity);
        }

        /// <summary>
        /// Builds an in-memory printer for the summary IP with a fixed name, the print-all-types
        /// mode and the size from user config.
        /// </summary>
        private UserPrinter BuildTotalPrinter(string ipAddress)
        {
            var result = new UserPrinter();
            result.Name = "厨打总控";
            result.Address = ipAddress;
            result.PrintType = (int)ObjectsEnums.PrintType.PrintMethodAllType;
            result.PrintSize = GetSummaryPrinterSize();
            return result;
        }


        /// <summary>
        /// The stored value defaults to "1" when absent, and int.Parse throws when the stored text
        /// is not a whole number.
        /// </summary>
        private int GetSummaryPrinterSize()
        {
            var userConfigRepository = ObjectsContainer.GetObject<IUserConfigRepository>();
            var result = userConfigRepository.GetValue(UserConfigKeys.VKPrintPaper_new, "1");
            return int.Parse(result);
        }

        /// <summary>
        ///  判断当前打印机是否有权限打印该订单
        /// </summary>
        ///<param name="orderType">0餐厅，其他快餐</param>
        ///<param name="areaUid">餐厅打印参数，当前餐桌id</param>
        /// <returns></returns>
        private bool CheckPrinterEnable(UserPrinter userPrinter, int orderType, string areaUid, out int? printType)
        {
            // Returns whether this printer may print the order, and for non-restaurant orders it
            // may output the printer's configured print type for that order type. A null printer
            // or an order type of -1 is always rejected.
            printType = null;
            if (userPrinter == null)
                return false;

            if (orderType == -1)
                return false;

            if (orderType == 0)
            {
                // 餐厅
                // 1.验证餐厅打印机是否可打印
                long areaUidValue = 0;
                long.TryParse(areaUid, out areaUidValue);
                // The restaurant area rule applies only when the printer lists areas and the area
                // parses to a non-zero number. An empty list, or an area of 0 or unparsable text,
                // is allowed.
                if (!string.IsNullOrEmpty(userPrinter.RestaurantArea) && areaUidValue != 0)
                {
                    // A RestaurantArea of "0" blocks the printer for every area.
                    if (userPrinter.RestaurantArea == "0")
                        return false;
                    // 2.验证餐桌是否对应
                    var list = userPrinter.RestaurantArea.Split(',');
                    // The match is exact on comma-split text: "12,15" admits "15", but "12, 15"
                    // yields " 15" and rejects "15".
                    if (!list.Contains(areaUid))
                        return false;
                }
            }
            else
            {
                //非餐厅
                // 1.验证餐厅打印机是否可打印
                if (!string.IsNullOrEmpty(userPrinter.OrderPrintTypeRule))
                {
                    // With no rule text at all, a non-restaurant order is allowed and printType
                    // stays null.
                    var data = JsonHelper.ToObject<List<PrintTypeRule>>(userPrinter.OrderPrintTypeRule);
                    // Rule text that parses to an empty list rejects every order. Otherwise the
                    // first rule with a matching OrderType supplies printType, and no matching
                    // rule rejects the order.
                    if (data != null && data.Count > 0)
                    {
                        //根据信息单据类型获取对应的打印类型
                        var rule = data.FirstOrDefault(T => T.OrderType == orderType);
                        if (rule == null)
                            return false;
                        printType = rule.PrintType;
                    }
                    else
                    {
                        //没有配置单据范围的情况下，不打印
                        return false;
                    }
                }
            }

            return true;
        }


        /// <summary>
        /// Pairs one printer with one receipt and the subset of that receipt's items that this
        /// printer should print.
        /// </summary>
        public class PrintContent
        {
            public UserPrinter UserPrinter { get; set; }
            public PrintReceiptModel PrintReceiptModel { get; set; }

            /// <summary>
            /// 工单
            /// </summary>
            public IEnumerable<PrintReceiptItemModel> Items { get; set; }

            /// <summary>
            /// Returns an empty CommonProperty when the printer or receipt is missing. Items are
            /// listed as "name x qty" joined by full-width commas, with the trailing comma trimmed,
            /// so A×2 and B×1 give "A x 2，B x 1". Nameless items still count toward the total in
            /// "共N个商品" but are left out of the list.
            /// </summary>
            public CommonProperty GetCommonProperty()
            {
                CommonProperty commonProperty = new CommonProperty();

                if (UserPrinter == null || PrintReceiptModel == null)
                    return commonProperty;
                string desc = string.Empty;
                if (Items != null && Items.Count() > 0)
                {
                    desc = "共" + Items.Count() + "个商品";
                    string productInfo = "";
                    foreach (var item in Items)
                    {
                        if (item.Product != null && !string.IsNullOrEmpty(item.Product.name))
                        {
                            productInfo += string.Format("{0} x {1}，", item.Product.name, item.Quantity);
                        }
                    }
                    productInfo = productInfo.TrimEnd('，');
                    commonProperty.ProductInfo = productInfo;
                }
                commonProperty.OrderSN = PrintReceiptModel.SN;
                // The description is the table number, a newline and the item count text, which is
                // empty when there are no items.
                commonProperty.Description = PrintReceiptModel.TabletNumber + Environment.NewLine + desc;
                commonProperty.DeviceName = UserPrinter.Name;
                commonProperty.DeviceId = UserPrinter.UId;
                commonProperty.Address = UserPrinter.Address;
                commonProperty.TableInfo = PrintReceiptModel.TabletNumber;
                commonProperty.CashierInfo = PrintReceiptModel.CashierName;
                // Printer state checking is on for any value other than "0", including null or
                // empty.
                commonProperty.IsCheckPrinterState = PrintReceiptModel.IsCheckPrinterState != "0";
                return commonProperty;
            }
        }
        /// <summary>
        /// The values run from Default 0 through ItemsChangeTable 10 in declaration order: Delete
        /// 1, Quick 2, Modify 3, Append 4, DelayedProduction 5, NormalProduction 6, RePrint 7,
        /// ChangeTable 8, ServeOfFood 9. Flags are compared as int against request data, so
        /// reordering members changes what incoming numbers mean.
        /// </summary>
        public enum KitchenPrintFlag
        {
            Default = 0,
            Delete,//退菜单
            Quick,//叫起单
            Modify,//催菜单
            Append,//加菜单
            DelayedProduction,//延后制作
            NormalProduction,//出品
            RePrint,//打印最后一单厨打
            ChangeTable,//餐厅换台
            ServeOfFood,//退菜部分上菜
            ItemsChangeTable,//商品更换
        }
    }
}
