/*
 * Sends touch-POS requests to the host service through the extension client held by
 * ChineseFoodSpaceManageViewModel, returning success as a bool and any message through an out
 * string. Send checks the client and the request and can show loading on two view models. It then
 * runs BeforeSend, which stamps business times, clears the pre-order ticket print flag, fills
 * audit descriptions and starts pending-order traces, before handing the request to the client.
 * SendAndWaitResponse and SendAndCheckResponse add a wait for the response and then call
 * AfterSend. Trace contexts built before sending sit in a locked static dictionary keyed by the
 * callback's ActionId until AfterSend removes them and logs the result with timing. Printing,
 * print history, forwarding and route methods call the client directly, without those pre-send
 * steps.
 */
using System;
using PeltaLin;
using PeltaLin.HostExtension.DataServices.Client;
using PeltaLin.HostExtension.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PeltaLin.HostExtension.Communication.Common;
using PeltaLin.HostExtension.Services;
using PosTouch.ViewModels.ChineseFoodPage;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Events;
using PeltaLin.Core.Platform;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.TraceLog.Models;
using PeltaLin.Infrastructure.TraceLog.Services;
using TableStatus = PeltaLin.Domain.Objects.TableStatus;
using PendingOrder = PeltaLin.Domain.Objects.PendingOrder;
using PendingOrderItem = PeltaLin.Domain.Objects.PendingOrderItem;
using PendingOrderExtend = PeltaLin.Domain.Objects.PendingOrderExtend;

namespace PosTouch
{
    /// <summary>
    /// Most members are static and share the static ExtensionClient. Print and CommonPrint are
    /// instance methods, and HostPrint reaches Print by creating a new instance, since the class
    /// holds no instance state.
    /// </summary>
    public class BaseClientAction : IBaseClientAction
    {
        /// <summary>
        /// Returned in msg by each entry point that finds ExtensionClient null; UpdateConnMode logs
        /// it instead, because it has no msg to return.
        /// </summary>
        const string HostDisableMessage = "主机服务尚未启动，请前往系统设置-副屏与主分机-主机服务，点击注册主机服务进行设置。";
        /// <summary>
        /// Every read and write of pendingOrderTraceContexts happens under this lock.
        /// </summary>
        private static readonly object pendingOrderTraceContextLock = new object();
        /// <summary>
        /// Maps a callback ActionId to the trace contexts started for it. BeforeSendTraceLog adds
        /// an entry, and the entry stays until AfterSend is called with a callback carrying the
        /// same ActionId.
        /// </summary>
        private static readonly Dictionary<Guid, List<PendingOrderClientActionTraceContext>> pendingOrderTraceContexts = new Dictionary<Guid, List<PendingOrderClientActionTraceContext>>();

        /// <summary>
        /// Returns false with msg set when there is no client or no request data; otherwise the
        /// bool and msg come from client.SendActionRequest. Send neither waits for a response nor
        /// calls AfterSend, so a caller using it directly must call AfterSend with the same
        /// callback to close any trace that BeforeSend opened.
        /// </summary>
        public static bool Send(int actionCode, object requestData, out string msg, ActionRequestCallbackData callback = null)
        {
            msg = string.Empty;
            var flag = false;
            var client = ChineseFoodSpaceManageViewModel.ExtensionClient;
            if (client == null)
            {
                msg = HostDisableMessage;
                return flag;
            }
            if (requestData == null)
            {
                msg = "请求数据异常，请确认！";
                return flag;
            }

            // Runs before BeforeSend, so any description built here is already in place when
            // SetActionDescription stamps the action code on ActionDetailItems.
            if (requestData is IClientActionDescription description)
            {
                description.BuildDescription();
            }
            // The loading check, BeforeSend and SendActionRequest all use a callback. A callback
            // created here is not visible to the caller, so its response cannot be read
            // afterwards.
            if (callback == null)
            {
                callback = new ActionRequestCallbackData();
            }

            //主屏UI操作loading
            if (callback.IsSetLoadingState&& ObjectsContainer.GetObject<ISystemSettingRepository>().GetValue(SystemSettingKey.DebugMode) != "1")
            {
                // Loading is shown on both the space and the order view model, tagged with the
                // ActionId, only when the callback asks for it and the DebugMode setting is not
                // "1".
                ChineseFoodSpaceManageViewModel.Current.SetLoading(callback.ActionId);
                ChineseFoodOrderViewModel.Current.SetLoading(callback.ActionId);
            }
            // BeforeSend runs after the null checks but before the request leaves, so the stamps
            // and the trace Start entry exist even when SendActionRequest then fails.
            BeforeSend(actionCode, requestData, callback);
            flag = client.SendActionRequest(actionCode, requestData, callback, out msg);
            return flag;
        }

        /// <summary>
        /// Blocks in WaitResponseData for the response. The bool comes from Send when sending fails
        /// and from WaitResponseData otherwise, and AfterSend runs on both paths.
        /// </summary>
        public static bool SendAndWaitResponse(int actionCode, object requestData, out string msg, ActionRequestCallbackData callback = null)
        {
            msg = string.Empty;

            bool result = false;
            // The callback is created here rather than left to Send, so that WaitResponseData and
            // AfterSend use the same object whose ActionId keyed the trace context.
            if (callback == null)
            {
                callback = new ActionRequestCallbackData();
            }

            // When Send fails, no response is awaited, but AfterSend still runs with false to
            // close a trace started in BeforeSend. If Send failed at its null checks, BeforeSend
            // never ran, so there is no stored context and AfterSend logs nothing.
            if (!Send(actionCode, requestData, out msg, callback))
            {
                AfterSend(actionCode, requestData, callback, false, msg);
                return result;
            }

            // msg still holds the text from Send here; the response outcome does not change it.
            result = callback.WaitResponseData();
            AfterSend(actionCode, requestData, callback, result, msg);
            return result;
        }

        /// <summary>
        /// 主分机交互，是否返回成功状态
        /// </summary>
        /// <param name="actionCode"></param>
        /// <param name="requestData"></param>
        /// <param name="msg"></param>
        /// <param name="callback"></param>
        public static bool SendAndCheckResponse(int actionCode, object requestData, out string msg, ActionRequestCallbackData callback = null)
        {
            // Follows the same flow as SendAndWaitResponse except that the result comes from
            // CheckResponseData. AfterSend still receives the msg that Send produced.
            msg = string.Empty;
            bool result = false;
            if (callback == null)
            {
                callback = new ActionRequestCallbackData();
            }

            if (!Send(actionCode, requestData, out msg, callback))
            {
                AfterSend(actionCode, requestData, callback, false, msg);
                return result;
            }

            result = callback.CheckResponseData();
            AfterSend(actionCode, requestData, callback, result, msg);

            return result;
        }

        /// <summary>
        /// Order matters: times are stamped and the pre-order ticket flag is cleared on the request
        /// objects first, so the description and the trace contexts built next are taken from the
        /// already modified request.
        /// </summary>
        private static void BeforeSend(int actionCode, object requestData, ActionRequestCallbackData actionRequestCallbackData)
        {
            SetBusiCreateDateTime(actionCode, requestData);
            RevertPrintPreOrderTicketState(actionCode, requestData);
            SetActionDescription(actionCode, requestData, actionRequestCallbackData);
            BeforeSendTraceLog(actionCode, requestData, actionRequestCallbackData);
        }

        /// <summary>
        /// 上报时间的统一赋值（SendRequest前）
        /// </summary>
        /// <param name="actionCode"></param>
        /// <param name="requestData"></param>
        private static void SetBusiCreateDateTime(int actionCode, object requestData)
        {
            // DateTime.Now is read once per call, so every table status and order touched in one
            // request gets the same time. Codes with no case here, and models that fail a case's
            // type test, are left unchanged.
            if (requestData == null)
            {
                return;
            }

            var busiTime = DateTime.Now;
            switch (actionCode)
            {
                // Raw codes such as this one sit beside named ActionCode constants. Each case acts
                // only when requestData is the model type it tests for.
                case 1001:
                    if (requestData is KaiTaiRequestModel kaiTaiReq && kaiTaiReq.Status != null)
                    {
                        kaiTaiReq.Status.BusiCreateDateTime = busiTime;
                    }
                    break;

                // Each table in EmptyTables receives the stamp.
                case ActionCode.LorroDorKaiTai:
                    if (requestData is LorroDorRequestModel lorroDorReq && lorroDorReq.EmptyTables != null)
                    {
                        foreach (var t in lorroDorReq.EmptyTables)
                        {
                            t.BusiCreateDateTime = busiTime;
                        }
                    }
                    break;

                case 2104:
                    // Each model may carry a table status and an order, and each is stamped only
                    // when present.
                    if (requestData is LorroDorOrderRequestModel lorroDorOrderReq && lorroDorOrderReq.Models != null)
                    {
                        foreach (var m in lorroDorOrderReq.Models)
                        {
                            if (m.TableStatus != null)
                            {
                                m.TableStatus.BusiCreateDateTime = busiTime;
                            }
                            if (m.Order != null)
                            {
                                m.Order.BusiCreateDateTime = busiTime;
                            }
                        }
                    }
                    break;

                // Both codes share one model type, and only the order is stamped here, not
                // TableStatus.
                case ActionCode.AddPendingOrder:
                case ActionCode.TryAddPendingOrder:
                    if (requestData is AddPendingOrderRequestModel addPendingOrderReq && addPendingOrderReq.Order != null)
                    {
                        addPendingOrderReq.Order.BusiCreateDateTime = busiTime;
                    }
                    break;

                // These four codes stamp both the table status and the order of an
                // AddPendingOrderRequestModel, each only when non-null.
                case ActionCode.KaiTaiAndAddPendingOrder:
                case 2020:
                case 4001:
                case 4004:
                    if (requestData is AddPendingOrderRequestModel chengGuoAddReq)
                    {
                        if (chengGuoAddReq.TableStatus != null)
                        {
                            chengGuoAddReq.TableStatus.BusiCreateDateTime = busiTime;
                        }
                        if (chengGuoAddReq.Order != null)
                        {
                            chengGuoAddReq.Order.BusiCreateDateTime = busiTime;
                        }
                    }
                    break;

                case ActionCode.AddCouponPendingOrder:
                    // Coupon orders are handled by CouponAndNormalClientActionPolicy. The as cast
                    // passes null when requestData is another type.
                    CouponAndNormalClientActionPolicy.SetBusiCreateDateTime(requestData as CouponAndNormalOrderRequestModel, busiTime);
                    break;

                case ActionCode.PendingOrderByAppointmentAdd:
                    // Appointment requests carry lists. Every table status is stamped, and so is
                    // the order inside each extend that has one.
                    if (requestData is AddPendingOrderByAppointmentRequestModel appointmentReq)
                    {
                        if (appointmentReq.TableStatuses != null)
                        {
                            foreach (var table in appointmentReq.TableStatuses)
                            {
                                table.BusiCreateDateTime = busiTime;
                            }
                        }
                        if (appointmentReq.PendingOrderExtends != null)
                        {
                            foreach (var extend in appointmentReq.PendingOrderExtends)
                            {
                                if (extend.Order != null)
                                {
                                    extend.Order.BusiCreateDateTime = busiTime;
                                }
                            }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Clears IsPrintPreOrderTicket on the table statuses of add and linked-table requests
        /// before sending. For the first two codes, the as cast yields null for other model types,
        /// and the overload below ignores null.
        /// </summary>
        private static void RevertPrintPreOrderTicketState(int actionCode, object requestData)
        {
            if (requestData == null)
            {
                return;
            }

            switch (actionCode)
            {
                case ActionCode.KaiTaiAndAddPendingOrder:
                case ActionCode.AddPendingOrder:
                    RevertPrintPreOrderTicketState((requestData as AddPendingOrderRequestModel)?.TableStatus);
                    break;

                // These four linked-table codes act only when requestData is a
                // LorroDorOrderRequestModel with Models, clearing the flag on each model's table
                // status.
                case ActionCode.LorroDorKaiTai:
                case ActionCode.LorroDorReservat:
                case ActionCode.LorroDorChange:
                case ActionCode.LorroDorAddPendingOrder:
                    if (requestData is LorroDorOrderRequestModel lorroDorOrderRequest && lorroDorOrderRequest.Models != null)
                    {
                        foreach (var model in lorroDorOrderRequest.Models)
                        {
                            RevertPrintPreOrderTicketState(model.TableStatus);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// The cleared info is written back through SetAdditionalInfo rather than left on the
        /// object that GetAdditionalInfo returned. A null table status or null additional info
        /// leaves the table status unchanged.
        /// </summary>
        private static void RevertPrintPreOrderTicketState(TableStatus tableStatus)
        {
            if (tableStatus == null)
            {
                return;
            }

            var additionalInfo = tableStatus.GetAdditionalInfo();
            if (additionalInfo != null)
            {
                additionalInfo.IsPrintPreOrderTicket = false;
                tableStatus.SetAdditionalInfo(additionalInfo);
            }
        }

        /// <summary>
        /// 设置审计日志描述
        /// </summary>
        /// <param name="actionCode"></param>
        /// <param name="requestData"></param>
        private static void SetActionDescription(int actionCode, object requestData, ActionRequestCallbackData actionRequestCallbackData)
        {
            // Stamps actionCode on the request's ActionDetailItems. For four codes it then
            // replaces those items with ones built from the ClientContextData in the callback and
            // stamps the new list again. If the context data is missing or of another type, or the
            // request model does not match, the first stamp stays.
            if (requestData == null)
            {
                return;
            }
            if (!(requestData is IClientActionDescription))
            {
                return;
            }
            var action = requestData as IClientActionDescription;
            // This first stamp applies to every IClientActionDescription request, including codes
            // with no case below.
            ClientActionDescriptionHelper.SetActionCode(action.ActionDetailItems, actionCode);
            switch (actionCode)
            {
                case ActionCode.ModifyPendingOrder:
                    // The replacement items come from LogSensitiveData.GetActionDetailItems. The
                    // new list is stamped again because it replaces the list stamped above.
                    if (actionRequestCallbackData != null && actionRequestCallbackData.ContextData != null && actionRequestCallbackData.ContextData is ClientContextData)
                    {
                        var requestModel = requestData as AddPendingOrderRequestModel;
                        if (requestModel == null)
                        {
                            break;
                        }
                        var contextData = actionRequestCallbackData.ContextData as ClientContextData;
                        if (contextData == null || contextData.LogSensitiveData == null)
                        {
                            break;
                        }
                        requestModel.ActionDetailItems = contextData.LogSensitiveData.GetActionDetailItems();
                        ClientActionDescriptionHelper.SetActionCode(requestModel.ActionDetailItems, actionCode);
                    }
                    break;
                // Delete follows the same pattern as Modify, using a
                // DeletePendingOrderRequestModel and the same LogSensitiveData.
                case ActionCode.DeletePendingOrder:
                    if (actionRequestCallbackData != null && actionRequestCallbackData.ContextData != null && actionRequestCallbackData.ContextData is ClientContextData)
                    {
                        var requestModel = requestData as DeletePendingOrderRequestModel;
                        if (requestModel == null)
                        {
                            break;
                        }
                        var contextData = actionRequestCallbackData.ContextData as ClientContextData;
                        if (contextData == null || contextData.LogSensitiveData == null)
                        {
                            break;
                        }
                        requestModel.ActionDetailItems = contextData.LogSensitiveData.GetActionDetailItems();
                        ClientActionDescriptionHelper.SetActionCode(requestModel.ActionDetailItems, actionCode);
                    }
                    break;
                // A table change uses HuanTaiLogSensitiveData instead and passes the request's
                // TableUid to GetActionDetailItems.
                case ActionCode.LorroDorChange:
                    if (actionRequestCallbackData != null && actionRequestCallbackData.ContextData != null && actionRequestCallbackData.ContextData is ClientContextData)
                    {
                        var requestModel = requestData as HuanTaiRequestModel;
                        if (requestModel == null)
                        {
                            break;
                        }
                        var contextData = actionRequestCallbackData.ContextData as ClientContextData;
                        if (contextData == null || contextData.HuanTaiLogSensitiveData == null)
                        {
                            break;
                        }
                        requestModel.ActionDetailItems = contextData.HuanTaiLogSensitiveData.GetActionDetailItems(requestModel.TableUid);
                        ClientActionDescriptionHelper.SetActionCode(requestModel.ActionDetailItems, actionCode);
                    }
                    break;
                // When the request has no Table, 0 is passed as the table uid.
                case ActionCode.HuanTaiAndModifyPendingOrder:
                    if (actionRequestCallbackData != null && actionRequestCallbackData.ContextData != null && actionRequestCallbackData.ContextData is ClientContextData)
                    {
                        var requestModel = requestData as HuanTaiAndModifyPendingOrderRequestModel;
                        if (requestModel == null)
                        {
                            break;
                        }
                        var contextData = actionRequestCallbackData.ContextData as ClientContextData;
                        if (contextData == null || contextData.HuanTaiLogSensitiveData == null)
                        {
                            break;
                        }
                        requestModel.ActionDetailItems = contextData.HuanTaiLogSensitiveData.GetActionDetailItems(requestModel.Table?.TableUid ?? 0);
                        ClientActionDescriptionHelper.SetActionCode(requestModel.ActionDetailItems, actionCode);
                    }
                    break;
            }
        }

        /// <summary>
        /// 检查操作是否可以进行
        /// </summary>
        /// <param name="tableStatusUid">桌台状态编号</param>
        /// <param name="markNo">座位号</param>
        /// <returns></returns>
        public static bool CheckMetadata(long tableStatusUid, string markNo)
        {
            // Asks ExtensionMetadataClientService first. It hands back pendingOrderUids through an
            // out parameter, and when it returns false those uids are queried from the host inside
            // LockForWPF.
            IEnumerable<long> pendingOrderUids = null;
            // result starts true and is cleared only when the remote query cannot be sent. The
            // lambda captures it, and it is read after the lock returns.
            var result = true;

            var worker = new ExtensionMetadataClientService();
            var lockResult = WaitingWorkerThread.LockForWPF("获取挂单详细数据，请稍等。。。", () =>
            {
                // A successful local check ends the delegate with true, so no request is sent.
                if (worker.CheckMetadata(tableStatusUid, markNo, out pendingOrderUids))
                {
                    return true;
                }

                //远程查询挂单数据
                var queryReq = new QueryPendingOrderRequestModel()
                {
                    PendingOrderUids = pendingOrderUids
                };
                // A fresh callback is used so that BeginRequest below handles this query's own
                // response.
                var callback = new ActionRequestCallbackData();
                var msg = string.Empty;

                // A failed send ends the lock with false. Otherwise BeginRequest starts handling of
                // whatever response the callback receives.
                if (!BaseClientAction.Send(ActionCode.ClientQueryPendingOrder, queryReq, out msg, callback))
                {
                    result = false;
                    return false;
                }
                callback.BeginRequest();
                return true;
            });
            if (!lockResult)
            {
                AppMessageBox.Show("获取挂单详细数据异常，请检查主分机连接！");
            }
            // This returns false only when the remote query could not be sent. Other failures are
            // signalled by the message box alone.
            return result;
        }

        /// <summary>
        /// 转发本机服务
        /// </summary>
        /// <param name="requestData"></param>
        /// <returns></returns>
        public static bool Forward(ForwardRequest requestData, out string msg)
        {
            // Skips BeforeSend, loading and tracing. It checks the client and the request, then
            // returns the result and msg of SendForwardRequest.
            msg = string.Empty;
            bool flag = false;
            var client = ChineseFoodSpaceManageViewModel.ExtensionClient;
            if (client == null)
            {
                msg = HostDisableMessage;
                return flag;
            }
            if (requestData == null)
            {
                msg = "请求数据异常，请确认！";
                return flag;
            }

            flag = client.SendForwardRequest(requestData, out msg);
            return flag;
        }

        /// <summary>
        /// 打印小票
        /// </summary>
        /// <param name="printReceiptRequestModel"></param>
        /// <returns></returns>
        public static bool HostPrint(PrintReceiptRequestModel printReceiptRequestModel, out string msg)
        {
            // Print is an instance method, so this static entry point creates a new
            // BaseClientAction to call it.
            var baseClientAction = new BaseClientAction();
            return baseClientAction.Print(printReceiptRequestModel, out msg);
        }

        /// <summary>
        /// 打印小票
        /// </summary>
        /// <param name="printReceiptCommonRequestModel"></param>
        /// <returns></returns>
        public bool CommonPrint(PrintReceiptCommonRequestModel printReceiptCommonRequestModel, out string msg)
        {
            // Sends PrintCommonRefundReceipt without waiting, and unlike Print it does not call
            // BuildDescription. The callback is not kept, so no response is read, and the bool is
            // SendActionRequest's result.
            msg = string.Empty;
            var flag = false;
            var client = ChineseFoodSpaceManageViewModel.ExtensionClient;
            if (client == null)
            {
                msg = HostDisableMessage;
                return flag;
            }

            flag = client.SendActionRequest(ActionCode.PrintCommonRefundReceipt, printReceiptCommonRequestModel, new ActionRequestCallbackData(), out msg);
            return flag;
        }
         
        /// <summary>
        /// 打印小票
        /// </summary>
        /// <param name="printReceiptRequestModel"></param>
        /// <returns></returns>
        public bool Print(PrintReceiptRequestModel printReceiptRequestModel, out string msg)
        {
            // Builds the receipt description and sends PrintReceipt without waiting. The callback
            // is discarded, so the returned bool is just SendActionRequest's result.
            msg = string.Empty;
            var flag = false;
            var client = ChineseFoodSpaceManageViewModel.ExtensionClient;
            if (client == null)
            {
                msg = HostDisableMessage;
                return flag;
            }
            printReceiptRequestModel.BuildDescription();
            flag = client.SendActionRequest(ActionCode.PrintReceipt, printReceiptRequestModel, new ActionRequestCallbackData(), out msg);
            return flag;
        }

        /// <summary>
        /// 重新打印小票
        /// </summary>
        /// <param name="printReceiptRequestModel"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public static bool RePrint(PrintReceiptRequestModel printReceiptRequestModel, out string msg)
        {
            // Uses the same send as Print, but keeps the callback so its response can be checked
            // after BeginRequest.
            bool flag = false;
            var client = ChineseFoodSpaceManageViewModel.ExtensionClient;
            if (client == null)
            {
                msg = HostDisableMessage;
                return flag;
            }
            printReceiptRequestModel.BuildDescription();
            var callback = new ActionRequestCallbackData();
            // The response is waited for. A bad response returns false, and sets msg only when
            // msg is empty.
            flag = client.SendActionRequest(ActionCode.PrintReceipt, printReceiptRequestModel, callback, out msg);
            callback.BeginRequest();
            if (callback.ResponseData == null || callback.ResponseData.code != 0)
            {
                if (string.IsNullOrEmpty(msg))
                {
                    msg = "主机返回数据异常";
                }
                return false;
            }
            return flag;
        }

        /// <summary>
        /// 获取打印历史
        /// </summary>
        /// <param name="queryPrintLogRequest"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public static bool GetPrintHistory(QueryPrintLogRequestModel queryPrintLogRequest, out IEnumerable<PrintTask> printTasks, out int recordCount, out string msg)
        {
            // Sends GetPrintHistory, runs BeginRequest, then unpacks a PrintHistoryPageDto from
            // the response's ActionResponse data. On every failure path printTasks stays null and
            // recordCount stays 0. A success with no items gives an empty list and recordCount 0.
            msg = string.Empty;
            printTasks = null;
            var flag = false;
            recordCount = 0;
            var client = ChineseFoodSpaceManageViewModel.ExtensionClient;
            if (client == null)
            {
                msg = HostDisableMessage;
                return flag;
            }
            var callback = new ActionRequestCallbackData();
            flag = client.SendActionRequest(ActionCode.GetPrintHistory, queryPrintLogRequest, callback, out msg);
            callback.BeginRequest();
            if (callback.ResponseData == null || callback.ResponseData.code != 0)
            {
                // msg is overwritten here even if SendActionRequest set it, whereas RePrint keeps
                // a message that is already set.
                msg = "主机返回数据异常";
                return false;
            }
            // flag is reset so that a zero-code response whose data is not an ActionResponse
            // returns false.
            flag = false;

            //补全请求成功的情况
            if ((callback.ResponseData.data as ActionResponse) != null)
            {
                // GetNotifyData reads the typed page out of the response, and GetPrintTasks
                // converts it and sets recordCount.
                printTasks = GetPrintTasks((callback.ResponseData.data as ActionResponse).GetNotifyData<PrintHistoryPageDto>(), out recordCount);
                flag = true;
            }
            return flag;
        }

        /// <summary>
        /// Turns page items into PrintTask objects, casting the numeric action and state to their
        /// enums. recordCount comes from pageDto.Count, not from counting Items. A null page or one
        /// with no items gives an empty list and 0.
        /// </summary>
        private static IEnumerable<PrintTask> GetPrintTasks(PrintHistoryPageDto pageDto, out int recordCount)
        {
            var printTasks = new List<PrintTask>();
            recordCount = 0;
            if (pageDto == null || pageDto.Items.Count() == 0)
            {
                return printTasks;
            }
            recordCount = pageDto.Count;
            foreach (var i in pageDto.Items)
            {
                // A new document is built instead of reusing i.PrintDocument, and only
                // CommonProperty and CurrentTemplate are carried over.
                var document = new PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.PeltalinPrintDocument();
                document.CommonProperty = i.PrintDocument.CommonProperty;
                document.CurrentTemplate = i.PrintDocument.CurrentTemplate;

                var printTask = new PrintTask()
                {
                    Id = i.Id,
                    PrintAction = (PrintAction)i.PrintAction,
                    PrintDocument = document,
                    RetryTimes = i.RetryTimes,
                    State = (PrintState)i.State,
                    AddQueueTime = i.AddQueueTime,
                    PrintAdapterId = i.PrintAdapterId
                };
                printTasks.Add(printTask);
            }

            return printTasks;
        }

        /// <summary>
        /// Returns the client's routes with true. With no client, serverRoutes is null and the
        /// result is false.
        /// </summary>
        public static bool GetRoutes(out IEnumerable<ServerRoute> serverRoutes, out string msg)
        {
            serverRoutes = null;
            msg = string.Empty;
            var client = ChineseFoodSpaceManageViewModel.ExtensionClient;
            if (client == null)
            {
                msg = HostDisableMessage;
                return false;
            }
            serverRoutes = client.GetRoutes();
            return true;
        }

        /// <summary>
        /// Once a client exists, client.SetRoute supplies both the result and msg.
        /// </summary>
        public static bool SetRoute(ServerRoute serverRoute, out string msg)
        {
            msg = string.Empty;
            var client = ChineseFoodSpaceManageViewModel.ExtensionClient;
            if (client == null)
            {
                msg = HostDisableMessage;
                return false;
            }
            return client.SetRoute(serverRoute, out msg);
        }

        /// <summary>
        /// Has no return value, so failures are logged rather than reported. With a client present
        /// it switches the route to the event's ConnMode through a SetRoute overload that takes no
        /// msg.
        /// </summary>
        public static void UpdateConnMode(HostClientEventArgs hostClientEventArgs)
        {
            string errorMsg = string.Empty;
            if (hostClientEventArgs == null)
            {
                errorMsg = "UpdateConnMode 事件参数异常".Localize();
                LoggerFactory.GetLogger().Error(errorMsg);
                return;
            }
            var client = ChineseFoodSpaceManageViewModel.ExtensionClient;
            if (client == null)
            {
                errorMsg = HostDisableMessage;
                LoggerFactory.GetLogger().Error(errorMsg);
                return;
            }
            client.SetRoute(hostClientEventArgs.ConnMode);
        }

        /// <summary>
        /// Ends the trace that BeforeSend stored under the callback's ActionId. If no context is
        /// stored for that ActionId, nothing is logged.
        /// </summary>
        public static void AfterSend(int actionCode, object requestData, ActionRequestCallbackData actionRequestCallbackData, bool result, string msg = null)
        {
            AfterSendTraceLog(actionCode, requestData, actionRequestCallbackData, result, msg);
        }

        /// <summary>
        /// Builds trace contexts for the traced pending-order codes, stores them under ActionId and
        /// logs a Start entry for each. Nothing is stored or logged when no contexts result or when
        /// the ActionId already has an entry, so a callback reused while its trace is open logs no
        /// second Start.
        /// </summary>
        private static void BeforeSendTraceLog(int actionCode, object requestData, ActionRequestCallbackData actionRequestCallbackData)
        {
            if (actionRequestCallbackData == null)
            {
                return;
            }

            var contexts = BuildPendingOrderTraceContexts(actionCode, requestData, actionRequestCallbackData);
            if (contexts == null || contexts.Count == 0)
            {
                return;
            }

            lock (pendingOrderTraceContextLock)
            {
                // The check and the insert happen under one lock, so two sends sharing an ActionId
                // cannot both store contexts.
                if (pendingOrderTraceContexts.ContainsKey(actionRequestCallbackData.ActionId))
                {
                    return;
                }

                pendingOrderTraceContexts[actionRequestCallbackData.ActionId] = contexts;
            }

            // Logging runs after the lock is released, so the lock covers only the dictionary
            // update.
            foreach (var context in contexts)
            {
                // The response and duration positions are null here because those values exist
                // only after sending.
                PendingOrderTraceHelper.LogPendingOrder(
                    TraceLogger.Current,
                    context.Action,
                    context.PendingOrderExtend,
                    context.TableStatus,
                    PendingOrderTraceResult.Start,
                    context.StartMessage,
                    actionCode,
                    null,
                    null,
                    null,
                    context.StateBefore,
                    null,
                    null,
                    context.LocalPendingOrderItems,
                    context.Event);
            }
        }

        /// <summary>
        /// Takes and removes the stored contexts, then logs each with Success or Fail, a response
        /// message and the time elapsed since its StartTime. Removing first means a repeated
        /// AfterSend for the same ActionId finds nothing and logs no second end entry.
        /// </summary>
        private static void AfterSendTraceLog(int actionCode, object requestData, ActionRequestCallbackData actionRequestCallbackData, bool result, string msg)
        {
            if (actionRequestCallbackData == null)
            {
                return;
            }

            var contexts = RemovePendingOrderTraceContexts(actionRequestCallbackData.ActionId);
            if (contexts == null || contexts.Count == 0)
            {
                return;
            }

            var resultStatus = result ? PendingOrderTraceResult.Success : PendingOrderTraceResult.Fail;
            var responseMsg = BuildPendingOrderTraceResponseMsg(actionRequestCallbackData, msg);
            foreach (var context in contexts)
            {
                // Each context's duration is measured from its own StartTime; for example, a
                // context started 1.25 seconds earlier logs 1250.
                var durationMs = Convert.ToInt64((DateTime.Now - context.StartTime).TotalMilliseconds);
                // StateAfterOnSuccess is logged only on success; on failure the after state is
                // null.
                PendingOrderTraceHelper.LogPendingOrder(
                    TraceLogger.Current,
                    context.Action,
                    context.PendingOrderExtend,
                    context.TableStatus,
                    resultStatus,
                    result ? context.SuccessMessage : context.FailMessage,
                    actionCode,
                    null,
                    responseMsg,
                    null,
                    context.StateBefore,
                    result ? context.StateAfterOnSuccess : null,
                    durationMs,
                    context.LocalPendingOrderItems,
                    context.Event);
            }
        }

        /// <summary>
        /// The get and the remove happen under one lock, so each context list is handed out once.
        /// Null means nothing was stored or the list was already taken.
        /// </summary>
        private static List<PendingOrderClientActionTraceContext> RemovePendingOrderTraceContexts(Guid actionId)
        {
            lock (pendingOrderTraceContextLock)
            {
                if (!pendingOrderTraceContexts.TryGetValue(actionId, out var contexts))
                {
                    return null;
                }

                pendingOrderTraceContexts.Remove(actionId);
                return contexts;
            }
        }

        /// <summary>
        /// Six pending-order codes produce traces. Any other code returns null, and
        /// BeforeSendTraceLog then stores nothing.
        /// </summary>
        private static List<PendingOrderClientActionTraceContext> BuildPendingOrderTraceContexts(int actionCode, object requestData, ActionRequestCallbackData actionRequestCallbackData)
        {
            switch (actionCode)
            {
                case ActionCode.AddPendingOrder:
                    return BuildAddPendingOrderTraceContexts(requestData, actionRequestCallbackData, actionCode, PendingOrderTraceAction.Add, "新增正餐挂单");
                case ActionCode.ModifyPendingOrder:
                    return BuildModifyPendingOrderTraceContexts(requestData, actionRequestCallbackData);
                case ActionCode.KaiTaiAndAddPendingOrder:
                    return BuildAddPendingOrderTraceContexts(requestData, actionRequestCallbackData, actionCode, PendingOrderTraceAction.KaiTaiAdd, "开台并新增正餐挂单");
                case ActionCode.LorroDorAddPendingOrder:
                    return BuildAddPendingOrderTraceContexts(requestData, actionRequestCallbackData, actionCode, PendingOrderTraceAction.LinkTableAdd, "联动修改正餐桌台和挂单");
                case ActionCode.DeletePendingOrder:
                    return BuildDeletePendingOrderTraceContexts(requestData, actionRequestCallbackData);
                case ActionCode.ConfirmPendingOrder:
                    return BuildConfirmPendingOrderTraceContexts(requestData, actionRequestCallbackData);
                default:
                    return null;
            }
        }

        /// <summary>
        /// KaiTaiAndAddPendingOrder, LorroDorAddPendingOrder and ModifyPendingOrder share this
        /// builder, so their requests must be AddPendingOrderRequestModel or a subclass of it.
        /// Other types produce no trace.
        /// </summary>
        private static List<PendingOrderClientActionTraceContext> BuildAddPendingOrderTraceContexts(object requestData, ActionRequestCallbackData actionRequestCallbackData, int actionCode, PendingOrderTraceAction action, string actionName)
        {
            if (!(requestData is AddPendingOrderRequestModel request))
            {
                return null;
            }

            // The KaiTai cast serves only as a fallback source of Payments when OrderPayments is
            // null. For other request types it is null, so Payments can end up null.
            var kaiTaiAndAddPendingOrderRequest = requestData as KaiTaiAndAddPendingOrderRequestModel;
            // The order and items are converted to domain records, while TableStatus is passed on
            // as the request's own object.
            var pendingOrderExtend = new PendingOrderExtend()
            {
                Order = request.Order.ToDomainRecord(),
                Items = request.OrderItems.ToDomainRecords(),
                Payments = request.OrderPayments ?? kaiTaiAndAddPendingOrderRequest?.Payments,
                ThirdCoupons = request.ThirdCoupons,
                PromotionCoupons = request.PromotionCoupons
            };

            // Each add-type request produces exactly one context.
            return new List<PendingOrderClientActionTraceContext>
            {
                CreatePendingOrderTraceContext(actionRequestCallbackData, actionCode, action, pendingOrderExtend, request.TableStatus, actionName)
            };
        }

        /// <summary>
        /// Reuses the add builder with the Modify action and an action name built from the added,
        /// removed and part-refunded items in LogSensitiveData, then attaches those items as
        /// LocalPendingOrderItems. Without ClientContextData the name is built from nulls and the
        /// local list is empty.
        /// </summary>
        private static List<PendingOrderClientActionTraceContext> BuildModifyPendingOrderTraceContexts(object requestData, ActionRequestCallbackData actionRequestCallbackData)
        {
            var contextData = GetClientContextData(actionRequestCallbackData);
            var logSensitiveData = contextData?.LogSensitiveData;
            var localItems = BuildModifyPendingOrderLocalItems(logSensitiveData);
            var actionName = PendingOrderTraceHelper.BuildModifyActionName(
                logSensitiveData?.AddItems,
                logSensitiveData?.RemoveItems,
                logSensitiveData?.PartRefundItems);
            var contexts = BuildAddPendingOrderTraceContexts(
                requestData,
                actionRequestCallbackData,
                ActionCode.ModifyPendingOrder,
                PendingOrderTraceAction.Modify,
                actionName);
            if (contexts != null)
            {
                foreach (var context in contexts)
                {
                    context.LocalPendingOrderItems = localItems;
                }
            }

            return contexts;
        }

        /// <summary>
        /// Joins added, removed and part-refunded items in that order and drops nulls. A null
        /// LogSensitiveData gives an empty list, not null.
        /// </summary>
        private static List<PendingOrderItem> BuildModifyPendingOrderLocalItems(LogSensitiveData logSensitiveData)
        {
            var items = new List<PendingOrderItem>();
            AddPendingOrderItems(items, logSensitiveData?.AddItems);
            AddPendingOrderItems(items, logSensitiveData?.RemoveItems);
            AddPendingOrderItems(items, logSensitiveData?.PartRefundItems);
            return items;
        }

        /// <summary>
        /// A null target or source is skipped, so each of the three sources is optional.
        /// </summary>
        private static void AddPendingOrderItems(List<PendingOrderItem> target, IEnumerable<PendingOrderItem> source)
        {
            if (target == null || source == null)
            {
                return;
            }

            target.AddRange(source.Where(T => T != null));
        }

        /// <summary>
        /// Uses the full order, items and table status from LogSensitiveData when present.
        /// Otherwise it builds minimal order and table status records from the uids and row
        /// versions in the request.
        /// </summary>
        private static List<PendingOrderClientActionTraceContext> BuildDeletePendingOrderTraceContexts(object requestData, ActionRequestCallbackData actionRequestCallbackData)
        {
            if (!(requestData is DeletePendingOrderRequestModel request))
            {
                return null;
            }

            var contextData = GetClientContextData(actionRequestCallbackData);
            var logSensitiveData = contextData?.LogSensitiveData;
            var pendingOrderExtend = new PendingOrderExtend()
            {
                Order = logSensitiveData?.PendingOrder,
                Items = logSensitiveData?.Items
            };
            // In this fallback Items stays as LogSensitiveData gave it, which is null when there
            // is no LogSensitiveData.
            if (pendingOrderExtend.Order == null)
            {
                pendingOrderExtend.Order = new PendingOrder()
                {
                    Uid = request.PendingOrderUid,
                    TableStatusUid = request.TableStatusUid,
                    RowVersion = request.PendingOrderRowVersion
                };
            }

            var tableStatus = logSensitiveData?.TableStatus;
            if (tableStatus == null)
            {
                tableStatus = new TableStatus()
                {
                    Uid = request.TableStatusUid,
                    PendingOrderUid = request.PendingOrderUid,
                    RowVersion = request.TableStatusRowVersion
                };
            }

            return new List<PendingOrderClientActionTraceContext>
            {
                CreatePendingOrderTraceContext(actionRequestCallbackData, ActionCode.DeletePendingOrder, PendingOrderTraceAction.Delete, pendingOrderExtend, tableStatus, "删除正餐挂单")
            };
        }

        /// <summary>
        /// Builds one Confirm context per pending order. The before state comes from the context
        /// map when it holds the uid and from the order's State otherwise, and FormalPendingOrder
        /// is the after state on success.
        /// </summary>
        private static List<PendingOrderClientActionTraceContext> BuildConfirmPendingOrderTraceContexts(object requestData, ActionRequestCallbackData actionRequestCallbackData)
        {
            if (!(requestData is ConfirmPendingOrderRequestModel request))
            {
                return null;
            }

            // Null entries are dropped. If no orders remain, bare orders are made from
            // PendingOrderUids, each carrying just its Uid; for example, PendingOrders null and
            // PendingOrderUids {5, 7} give two orders with Uid 5 and 7.
            var pendingOrders = (request.PendingOrders ?? Enumerable.Empty<PendingOrder>()).Where(T => T != null).ToList();
            if (pendingOrders.Count == 0 && request.PendingOrderUids != null)
            {
                pendingOrders.AddRange(request.PendingOrderUids.Select(T => new PendingOrder { Uid = T }));
            }
            // With no orders and no uids, the request gets no trace at all.
            if (pendingOrders.Count == 0)
            {
                return null;
            }

            var contextData = GetClientContextData(actionRequestCallbackData);
            var stateMap = contextData?.PendingOrderTraceStateBeforeByOrderUid;
            var tableRows = (request.TableStatuss ?? Enumerable.Empty<TableRowModel>()).Where(T => T != null).ToList();
            var contexts = new List<PendingOrderClientActionTraceContext>();
            foreach (var pendingOrder in pendingOrders)
            {
                PendingOrderState? stateBefore = null;
                // A map entry from ClientContextData takes priority over the order's own State.
                if (stateMap != null && stateMap.TryGetValue(pendingOrder.Uid, out var beforeState))
                {
                    stateBefore = beforeState;
                }
                else
                {
                    stateBefore = pendingOrder.State;
                }

                // Each order gets its own table status, matched against the request's table rows.
                var tableStatus = BuildConfirmPendingOrderTableStatus(pendingOrder, tableRows);
                contexts.Add(CreatePendingOrderTraceContext(
                    actionRequestCallbackData,
                    ActionCode.ConfirmPendingOrder,
                    PendingOrderTraceAction.Confirm,
                    new PendingOrderExtend { Order = pendingOrder },
                    tableStatus,
                    "确认正餐挂单",
                    stateBefore,
                    PendingOrderState.FormalPendingOrder));
            }

            return contexts;
        }

        /// <summary>
        /// Picks the row whose TableStatusUid or PendingOrderUid matches the order; if none
        /// matches, a single-row list supplies its one row anyway. Returns null only when no row
        /// was chosen and the order's TableStatusUid is not positive. Row values win over the
        /// order's, and RowVersion falls back to 0; for example, a single non-matching row A and an
        /// order with TableStatusUid 0 still yield A's uids.
        /// </summary>
        private static TableStatus BuildConfirmPendingOrderTableStatus(PendingOrder order, List<TableRowModel> tableRows)
        {
            var tableRow = tableRows?.FirstOrDefault(T =>
                T.TableStatusUid == order.TableStatusUid ||
                T.PendingOrderUid == order.Uid);

            if (tableRow == null && tableRows?.Count == 1)
            {
                tableRow = tableRows[0];
            }

            if (tableRow == null && order.TableStatusUid <= 0)
            {
                return null;
            }

            return new TableStatus()
            {
                Uid = tableRow?.TableStatusUid ?? order.TableStatusUid,
                TableUid = tableRow?.TableUid ?? order.TableUid,
                PendingOrderUid = order.Uid,
                RowVersion = tableRow?.TableStatusRowVersion ?? 0,
                GroupUid = order.GroupUid
            };
        }

        /// <summary>
        /// Event is derived from the action code, the three messages wrap actionName in fixed
        /// start, success and fail texts, and StartTime is taken when the context is built in
        /// BeforeSend.
        /// </summary>
        private static PendingOrderClientActionTraceContext CreatePendingOrderTraceContext(ActionRequestCallbackData actionRequestCallbackData, int actionCode, PendingOrderTraceAction action, PendingOrderExtend pendingOrderExtend, TableStatus tableStatus, string actionName, PendingOrderState? stateBefore = null, PendingOrderState? stateAfterOnSuccess = null)
        {
            return new PendingOrderClientActionTraceContext
            {
                Event = ResolvePendingOrderTraceEvent(actionCode),
                Action = action,
                PendingOrderExtend = pendingOrderExtend,
                TableStatus = tableStatus,
                StateBefore = stateBefore,
                StateAfterOnSuccess = stateAfterOnSuccess,
                StartMessage = $"准备{actionName}",
                SuccessMessage = $"{actionName}成功",
                FailMessage = $"{actionName}失败",
                StartTime = DateTime.Now
            };
        }

        /// <summary>
        /// Maps the six traced codes to trace events. Any other code falls back to
        /// PendingOrderModify.
        /// </summary>
        private static TraceEvent ResolvePendingOrderTraceEvent(int actionCode)
        {
            switch (actionCode)
            {
                case ActionCode.AddPendingOrder:
                    return TraceEvent.PendingOrderAdd;
                case ActionCode.ModifyPendingOrder:
                    return TraceEvent.PendingOrderModify;
                case ActionCode.DeletePendingOrder:
                    return TraceEvent.PendingOrderDelete;
                case ActionCode.ConfirmPendingOrder:
                    return TraceEvent.PendingOrderConfirm;
                case ActionCode.KaiTaiAndAddPendingOrder:
                    return TraceEvent.PendingOrderKaiTaiAdd;
                case ActionCode.LorroDorAddPendingOrder:
                    return TraceEvent.PendingOrderLinkTableAdd;
                default:
                    return TraceEvent.PendingOrderModify;
            }
        }

        /// <summary>
        /// Returns null when there is no callback or its ContextData is not ClientContextData.
        /// </summary>
        private static ClientContextData GetClientContextData(ActionRequestCallbackData actionRequestCallbackData)
        {
            if (actionRequestCallbackData == null)
            {
                return null;
            }

            return actionRequestCallbackData.ContextData as ClientContextData;
        }

        /// <summary>
        /// A non-empty msg wins. Otherwise the fixed no-response text is returned only when a
        /// callback exists and its ResponseData is null, and a received response with an empty msg
        /// gives null.
        /// </summary>
        private static string BuildPendingOrderTraceResponseMsg(ActionRequestCallbackData actionRequestCallbackData, string msg)
        {
            if (!string.IsNullOrEmpty(msg))
            {
                return msg;
            }

            if (actionRequestCallbackData == null || actionRequestCallbackData.ResponseData != null)
            {
                return null;
            }

            return "主机未返回响应";
        }

        /// <summary>
        /// Holds what BeforeSendTraceLog logs at Start and what AfterSendTraceLog needs for the end
        /// entry, so both entries of one operation share the same order, table status, messages and
        /// start time.
        /// </summary>
        private sealed class PendingOrderClientActionTraceContext
        {
            public TraceEvent Event { get; set; }
            public PendingOrderTraceAction Action { get; set; }
            public PendingOrderExtend PendingOrderExtend { get; set; }
            public TableStatus TableStatus { get; set; }
            public PendingOrderState? StateBefore { get; set; }
            public PendingOrderState? StateAfterOnSuccess { get; set; }
            public string StartMessage { get; set; }
            public string SuccessMessage { get; set; }
            public string FailMessage { get; set; }
            public DateTime StartTime { get; set; }
            public IEnumerable<PendingOrderItem> LocalPendingOrderItems { get; set; }
        }
    }
}
