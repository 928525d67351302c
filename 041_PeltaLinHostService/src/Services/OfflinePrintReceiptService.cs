/*
 * Tracks print contexts, serves print-history queries and builds kitchen print models from pending
 * orders. The constructor starts a loop that, every 20 seconds, takes a snapshot of the contexts
 * in a locked dictionary. Contexts older than three minutes are dropped and logged. For the
 * others, the loop retries the pending result notifications on the context and on each of its
 * tasks, and clears each notification once it is delivered. A delivered task notification lowers
 * TaskTimes, and the context is removed at zero. TrySendPrintCallback picks the route from
 * IsHostRequest: through HostClient to the host, or directly to the matching device connected to
 * HostServer.
 */
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PosTouch;
using PeltaLin.HostService.Services.Print;
using PeltaLin.HostExtension;
using PeltaLin.HostExtension.Objects;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.HostExtension.Common;
using PeltaLin.HostExtension.Communication;
using PeltaLin.HostExtension.Communication.Extension;
using PeltaLin.HostExtension.Communication.Host;

namespace PeltaLin.HostService.Services
{
    public class OfflinePrintReceiptService : PrintReceiptService
    {
        /// <summary>
        /// Keyed by context Uid. All access locks the dictionary itself, because the polling thread
        /// and outside callers use it at the same time.
        /// </summary>
        private Dictionary<long, PrintSRContext> PrintSRContexts = new Dictionary<long, PrintSRContext>();

        public OfflinePrintReceiptService()
        {
            // Each instance starts its own polling loop, which runs until the host stop event is
            // signalled.
            StartNotifyPrintFailed();
        }
        private void StartNotifyPrintFailed()
        {
            Task.Factory.StartNew(() =>
            {
                while (true)
                {
                    // This one pass-start time acts as "now" for every age check in the pass.
                    var stopWatch = DateTime.Now;
                    try
                    {

                        //获取打印信息上下文
                        var printContexts = GetPrintSRContexts();
                        // The list is a copy, so removing contexts from the dictionary during the
                        // pass does not disturb this iteration.
                        for (int i = printContexts.Count - 1; i >= 0; i--)
                        {
                            PrintSRContext printContext = printContexts[i];
                            //超过3分钟移除
                            if (printContext.CreateDateTime.AddMinutes(3) <= stopWatch)
                            {
                                // Example: a context created at 10:00:00 and checked at 10:03:05
                                // is removed and logged. None of its notifications are tried
                                // again.
                                RemovePrintSRContext(printContext.Uid);
                                LoggerFactory.GetLogger().Error(string.Format("【主分机】deviceId:{0},发送打印请求或通知打印结果失败(超过3分钟),请求时间:{1},内容:{2}",
                                    printContext.DeviceId, printContext.CreateDateTime, JsonHelper.ToJson(printContext)));
                                continue;
                            }
                            //发送通知
                            if (printContext.NotifyData != null)
                                if (TrySendPrintCallback(printContext.ReqDto, printContext.NotifyData as NewNotifyResponse))
                                    printContext.NotifyData = null;

                            // A delivered context-level notification is cleared so it is not
                            // resent, but it does not change TaskTimes. Tasks are read as a copy
                            // taken under the context lock.
                            var tasks = printContext.GetTasks();
                            foreach (var task in tasks)
                            {
                                // Only task notifications that are delivered lower TaskTimes. One
                                // that fails stays set and is retried on the next pass until the
                                // context times out.
                                if (task.NotifyData != null)
                                    if (TrySendPrintCallback(printContext.ReqDto, task.NotifyData as NewNotifyResponse))
                                    {
                                        task.NotifyData = null;
                                        DecreaseTaskTimes(printContext);
                                    }

                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // An exception ends only the current pass. The loop still waits and tries
                        // again.
                        LoggerFactory.GetLogger().Error("通知上游打印失败--轮询异常", ex);
                    }
                    // Passes run 20 seconds apart. The wait returns early and ends the loop when
                    // the stop event is signalled.
                    if (HostService.s_StopEvent.WaitOne(20000))
                        break;
                }
            }, TaskCreationOptions.LongRunning);
        }

        public void AddPrintSRContext(PrintSRContext context)
        {
            lock (PrintSRContexts)
            {
                // The indexer replaces any existing context with the same Uid instead of throwing.
                PrintSRContexts[context.Uid] = context;
            }
        }

        public void RemovePrintSRContext(long uid)
        {
            lock (PrintSRContexts)
            {
                // Removing a uid that is not present does nothing.
                PrintSRContexts.Remove(uid);
            }
        }

        public PrintSRContext GetPrintSRContext(long uid)
        {
            lock (PrintSRContexts)
            {
                PrintSRContext context = null;
                // Returns null when no context has this uid.
                PrintSRContexts.TryGetValue(uid, out context);
                return context;
            }
        }

        public List<PrintSRContext> GetPrintSRContexts()
        {
            lock (PrintSRContexts)
            {
                // The caller gets a copy of the values, so it can iterate without holding the
                // dictionary lock.
                return PrintSRContexts.Values.ToList();
            }
        }

        public void DecreaseTaskTimes(PrintSRContext printContext)
        {
            // This takes the context lock and then, through RemovePrintSRContext, the dictionary
            // lock. Code that needs both locks should take them in the same order. Example:
            // TaskTimes starts at 1, so the first delivered task notification brings it to 0 and
            // removes the context.
            lock (printContext)
            {
                printContext.TaskTimes--;
                if (printContext.TaskTimes <= 0)
                {
                    RemovePrintSRContext(printContext.Uid);
                }
            }
        }

        public override ActionResponse GetPrintHistorys(QueryPrintLogRequestModel req)
        {
            // QueryList returns one page of tasks plus the total count. QueryTaskAndFailCount
            // returns one task with its data model plus a count of failures.
            if (req.RequestType == QueryPrintLogRequestType.QueryList)
            {
                var repository = ObjectsContainer.GetObject<IPrintHistoryRepository>();

                int totalCount = 0;
                // The repository fills totalCount through the out parameter, so the page can
                // report the full number of matches while holding only PageSize items.
                var tasks = repository.GetTasks(req.BeginDateTime, req.EndDateTime, req.State, req.PageNum, req.PageSize, out totalCount);

                List<PrintHistoryDto> items = new List<PrintHistoryDto>();
                foreach (PrintTask task in tasks)
                {
                    // List entries carry only the common property and the template, without
                    // DataModel, which keeps the page small. The single-task query adds DataModel.
                    var doc = new PrintHistoryDocumentDto()
                    {
                        CommonProperty = task.PrintDocument.CommonProperty,
                        CurrentTemplate = task.PrintDocument.CurrentTemplate
                    };

                    PrintHistoryDto item = new PrintHistoryDto()
                    {
                        Id = task.Id,
                        PrintAction = (int)task.PrintAction,
                        RetryTimes = task.RetryTimes,
                        State = (int)task.State,
                        AddQueueTime = task.AddQueueTime,
                        PrintAdapterId = task.PrintAdapterId,
                        PrintDocument = doc
                    };
                    items.Add(item);
                }

                PrintHistoryPageDto pageInfo = new PrintHistoryPageDto();
                pageInfo.Count = totalCount;
                pageInfo.Items = items;
                return ActionResponse.SuccessWithoutNotifyClient(pageInfo);

            }
            else if (req.RequestType == QueryPrintLogRequestType.QueryTaskAndFailCount)
            {
                // Without QueryTaskAndFailCountData there is no task id to look up, so the request
                // is rejected as an argument error.
                if (req.QueryTaskAndFailCountData == null)
                    return ActionResponse.Create(ActionResponse.ERROR_CODE_ARGUMENT_ERROR, "缺少查询条件", false, ActionType.PRINT_HISTRYE);

                string taskId = req.QueryTaskAndFailCountData.TaskId;

                var repository = ObjectsContainer.GetObject<IPrintHistoryRepository>();

                PrintTask task = repository.GetPrintTask(taskId);
                if (task != null)
                {
                    List<PrintHistoryDto> items = new List<PrintHistoryDto>();

                    // When GetPrintDocument returns null, the document DTO is sent with no fields
                    // filled.
                    var doc = task.GetPrintDocument();
                    var docDto = new PrintHistoryDocumentDto();
                    if (doc != null)
                    {
                        docDto.CommonProperty = doc.CommonProperty;
                        docDto.CurrentTemplate = doc.CurrentTemplate;
                        docDto.DataModel = PrinterRetryUtils.GetModelDataString(doc.TagModel);
                    }

                    PrintHistoryDto item = new PrintHistoryDto()
                    {
                        Id = task.Id,
                        PrintAction = (int)task.PrintAction,
                        RetryTimes = task.RetryTimes,
                        State = (int)task.State,
                        AddQueueTime = task.AddQueueTime,
                        PrintAdapterId = task.PrintAdapterId,
                        PrintDocument = docDto
                    };
                    items.Add(item);


                    // The failed-count window runs from 24 hours before now to one hour after now.
                    // For example, at 12:00 it covers yesterday 12:00 to today 13:00.
                    var stopWatch = DateTime.Now;
                    var endWatch = stopWatch.AddDays(-1);
                    var endWatch2 = stopWatch.AddHours(1);
                    int failedCount = repository.GetFailedTaskCount(endWatch, endWatch2);

                    PrintHistoryPageDto pageInfo = new PrintHistoryPageDto();
                    pageInfo.FailedCount = failedCount;
                    pageInfo.Items = items;
                    return ActionResponse.SuccessWithoutNotifyClient(pageInfo);
                }
                else
                {
                    return ActionResponse.Create(ActionResponse.ERROR_CODE_ARGUMENT_ERROR, "未找到对应的打印任务：" + taskId, false, ActionType.PRINT_HISTRYE);
                }
            }

            // This is reached for any request type other than the two handled above.
            return ActionResponse.Create(ActionResponse.ERROR_CODE_ARGUMENT_ERROR, "请求类型错误", false, ActionType.PRINT_HISTRYE);
        }

        public override ActionResponse BuildAndSend(PrintReceiptRequestModel model)
        {
            return ActionResponse.Success();
        }

        public virtual SimplePrintTicketSize GetPrintSize()
        {
            return SimplePrintTicketSize.PrintSizeNormal;
        }

        public virtual string GetTemplate(KitchenTicketPrintService.PrintContent model)
        {
            return string.Empty;
        }


        public virtual void ClearPrintSettingCache()
        {
            // Both the settings cache and the product-printer cache are cleared, so later print
            // settings are read again.
            var systemSettingRepo = ObjectsContainer.GetObject<ISystemSettingRepository>();
            systemSettingRepo.RefreshCache("");
            ProductPrinterManager.ClearProductPrinterCache();
        }

        public override List<PrintReceiptModel> BuildPrintData(PrintReceiptRequestModel dto)
        {
            var result = new List<PrintReceiptModel>();
            // A null request, missing kitchen print data, or all three order sources being null
            // gives an empty list. Orders are fetched only by PendingOrderUids.
            if (dto == null) return result;
            if (dto.ClientPrintData == null || dto.ClientPrintData.KitchenPrintData == null) return result;
            if (dto.PendingOrders == null && dto.PendingOrderUids == null && dto.Model == null) return result;

            var printData = dto.ClientPrintData.KitchenPrintData;

            // The thread connection scope covers every repository call made while building the
            // models.
            using (DBThreadConnection.GetThreadConnection())
            {
                var productRepo = ObjectsContainer.GetObject<IProductRepository>();
                var categoryRepo = ObjectsContainer.GetObject<ICategoryRepository>();
                var cateRepo = ObjectsContainer.GetObject<ICateRepository>();

                var pendingOrderService = new PendingOrderService();
                var orders = pendingOrderService.GetOrders(dto.UserId, dto.PendingOrderUids);
                foreach (var order in orders)
                {
                    // When the client sends ProductItems, every fetched order gets that same item
                    // list in place of its own items.
                    if (printData.ProductItems != null)
                        order.Items = printData.ProductItems;

                    // An order without an order header or with no items produces no model.
                    if (order.Order == null || order.Items == null || order.Items.Count() == 0) continue;

                    var model = new PrintReceiptModel();
                    model.DateTime = printData.DateTime;
                    model.Flag = printData.Flag;
                    model.SystemNotice = printData.SystemNotice;
                    model.IsNotPrintItems = printData.IsNotPrintItems;
                    model.CashierName = printData.CashierName;
                    model.GuiderName = printData.GuiderName;
                    model.CustomerName = printData.CustomerName;
                    model.CustomerTel = printData.CustomerTel;
                    model.TabletNumber = printData.TableInfo;
                    model.DaySeq = printData.DaySeq;
                    model.TicketOrderIndex = printData.TicketOrderIndex;
                    model.Remark = order.Order.Remark;
                    model.PeopleQuantity = order.Order.PeopleCount;

                    // Products, categories and product cates are looked up once per order. Null
                    // product or category results become empty lists.
                    var products = productRepo.GetSimpleProductListByUids(order.Items.Select(T => T.ProductUid))
                        ?? new List<Product>();
                    var cates = categoryRepo.GetCategoriesWithOrderByUids(products.Select(T => T.categoryUId).ToArray())
                        ?? new List<Category>();
                    var productCates = cateRepo.GetCateByProductUIds(products.Select(T => T.uId).ToArray());

                    model.Items = new List<PrintReceiptItemModel>();
                    foreach (var item in order.Items)
                    {
                        // An item whose product is not found is left out of the printed items
                        // without any log.
                        var product = products.FirstOrDefault(T => T.uId == item.ProductUid);
                        if (product == null) continue;

                        var itemModel = new PrintReceiptItemModel(item, product, cates.FirstOrDefault(T => T.uid == product.categoryUId), productCates.FirstOrDefault(T => T.ProductUId == product.uId));
                        // Package fields are filled only when the item belongs to a promotion
                        // combo group, meaning a group uid above 0.
                        if (item.PromotionComboGroupUid > 0)
                        {
                            itemModel.PackageName = item.PromotionComboGroupName;
                            itemModel.PackageUid = item.PromotionComboGroupRuleUid;
                            itemModel.PackageQuantity = item.PromotionComboGroupQuantity;
                        }
                        model.Items.Add(itemModel);
                    }

                    result.Add(model);
                }
            }

            return result;
        }

        /// <summary>
        /// 尝试发送消息
        /// </summary>
        /// <param name="reqModel"></param>
        /// <param name="notifyData"></param>
        public bool TrySendPrintCallback(PrintReceiptRequestModel reqModel, NewNotifyResponse notifyData)
        {
            // The result is true only when the notification was handed off. A false result leaves
            // the notification set, so the polling loop retries it.
            bool success = true;
            if (reqModel.IsHostRequest)
            {
                OnlineNewNotifyResponse resp = new OnlineNewNotifyResponse();
                resp.UserId = reqModel.UserId;
                resp.ExtendDeviceId = reqModel.FromDeviceId;
                resp.Resp = notifyData;

                ForHostDto dto = new ForHostDto();
                // Each forwarded notification gets a new uid and is addressed with TARGET_URL and
                // PRINTRECEIPT, wrapping the user, the origin device and the notification.
                dto.uid = UIdGenerator.CreateNew();
                dto.mode = 1;
                dto.notifyType = NotifyType.TARGET_URL;
                dto.actionType = ActionType.PRINTRECEIPT;
                dto.request = PeltaLin.HostExtension.Common.JsonHelper.ToJson(resp);
                if (!HostClient.GetInstance().SendForHostRequest(dto, out string resp2))
                {
                    LoggerFactory.GetLogger().Error($"【主分机】(打印失败)通知上游失败，请求内容:{JsonHelper.ToJson(dto)}");
                    return false;
                }
                return success;
            }
            else
            {
                var hostServer = HostServer.GetInstance();
                // The origin device is found by user id first and then by device id. If it is no
                // longer connected, the result is false and the send is retried on a later pass.
                var allToken = hostServer.FindClientByUserId(reqModel.UserId);
                var token = allToken.FirstOrDefault(i => i.DeviceId == reqModel.FromDeviceId);
                if (token != null)
                {
                    success = HostServer.GetInstance().SendBaseData(token, NotifyType.TARGET_URL, 0, notifyData);
                    if (!success)
                    {
                        LoggerFactory.GetLogger().Error($"【主分机】(打印失败)通知上游失败，请求内容:{JsonHelper.ToJson(notifyData)}");
                    }
                    return success;
                }
                else
                {
                    LoggerFactory.GetLogger().Error($"【主分机】(打印失败)通知上游失败，找不到对应上游，请求内容:{JsonHelper.ToJson(notifyData)}");
                    return false;
                }
            }
        }
    }
}
