/*
 * Wraps the POS client's calls to the remote hang-order endpoints and keeps them in step with hang
 * orders stored locally. Most methods build a request model, send it through DoJavaApiRequest with
 * a path under peltalin-api2/pos/v1, and turn the ApiResult into a bool or a collection, logging
 * failures instead of throwing, so callers get false or an empty array. GetHangOrderDetail and
 * SetTemporaryTicket work only with local repositories taken from ObjectsContainer.
 * CheckHangOrderHostData and CheckHostData combine both sides: they read the online list through
 * QueryHangorderTempFullInfoPage and delete, one at a time through DelHangOrderTempByUid, each
 * online entry whose uid is not found locally. An event-argument class for payment settings and a
 * small face-code holder are declared alongside.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using Newtonsoft.Json;
using PosTouch;

namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// Declares no fields; repositories are fetched from ObjectsContainer inside each method that
    /// needs them, so an instance keeps no state between calls.
    /// </summary>
    public class HangOrderService : IHangOrderService, IBaseServices
    {
        #region 新接口删除线上挂单
        //根据桌台UID获取线上挂单数据
        public IEnumerable<HangOrderTemp> QueryHangOrderTempByTableNo(string tableUid)
        {
            // An exception thrown while building or sending the request is logged and ends in the
            // empty array at the bottom, so callers never receive null from this method.
            try
            {
                var requestModel = new OperateHangOrderTempByRequestModel()
                {
                    tableNo = tableUid
                };
                //操作
                var result = this.DoJavaApiRequest<OperateHangOrderTempByRequestModel, ApiResult<IEnumerable<HangOrderTemp>>>("peltalin-api2/pos/v1/hangOrder/queryHangOrderTempByTableNo", requestModel, 30000);
                // A non-success status falls through to the empty array without writing any log
                // entry, unlike ReleasePosClientLock, which logs the server message.
                if (result.Status == ResponseStatus.Success)
                {
                    return result.Result ?? new HangOrderTemp[0]; //获取结果
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
            }

            return new HangOrderTemp[0];
        }


        //根据GroupUId获取线上挂单数据
        public IEnumerable<HangOrderTemp> QueryHangOrderTempByGroupUid(long groupUid)
        {
            try
            {
                // The group query sends toLock = 1, and ReleasePosClientLock sends the same
                // groupUid with the same toLock value.
                var requestModel = new QueryHangOrderTempByGroupUidRequestModel()
                {
                    groupUid = groupUid,
                    toLock = 1
                };
                //操作
                var result = this.DoJavaApiRequest<QueryHangOrderTempByGroupUidRequestModel, ApiResult<IEnumerable<HangOrderTemp>>>("peltalin-api2/pos/v1/hangOrder/queryHangOrderTempByGroupUid", requestModel, 30000);
                if (result.Status == ResponseStatus.Success)
                {
                    return result.Result ?? new HangOrderTemp[0]; //获取结果
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
            }
            return new HangOrderTemp[0];
        }


        //删除线上挂单锁定
        public bool ReleasePosClientLock(long groupUid)
        {
            // Starts false so that both a non-success status and a caught exception report failure
            // to the caller.
            bool isSuccess = false;
            try
            {
                var requestModel = new ReleasePosClientLockRequestModel()
                {
                    groupUid = groupUid,
                    toLock = 1
                };
                //操作
                ApiResult result = this.DoJavaApiRequest<ReleasePosClientLockRequestModel, ApiResult>("peltalin-api2/pos/v1/hangOrder/releasePosClientLock", requestModel, 30000);
                if (result.Status == ResponseStatus.Success)
                {
                    isSuccess = true;
                }
                else
                {
                    // Falls back to a fixed message when the server sends none, so the logged
                    // entry is never empty.
                    string message = result.GetMessage();
                    if (string.IsNullOrEmpty(message))
                        message = "ReleasePosClientLock出错！";
                    LoggerFactory.GetLogger().ErrorAsync(message);
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
            }
            return isSuccess;
        }


        //提交自助点餐订单完成状态到收银端
        public bool UploadUpdateSelfServiceOrderStatus(UpdateSelfServiceOrderStatusRequestModel model, out string msg)
        {
            ApiResult apiResult = null;
            // msg is an out parameter and must be assigned on every path, including the exception
            // path, so it is set before the request.
            msg = "";

            try
            {
                apiResult = this.DoJavaApiRequest<UpdateSelfServiceOrderStatusRequestModel, ApiResult>("peltalin-api2/pos/v1/selfServiceOrder/updateSelfServiceOrderStatus", model, 30000);
                // Unlike most calls here, the server message is logged whenever it is non-empty,
                // even when Status is Success, and it is also handed back through msg.
                msg = apiResult.GetMessage();
                if (!string.IsNullOrEmpty(msg))
                {
                    LoggerFactory.GetLogger().ErrorAsync(msg);
                }
                return apiResult.Status == ResponseStatus.Success;
            }
            catch (Exception ex)
            {
                // The caller gets a short prefixed message built from ex.Message, while the log
                // keeps the full ex.ToString() with its stack trace.
                msg = "提交失败：" + ex.Message;
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
            }
            return false;
        }
        #endregion

        /// <summary>
        /// Builds one HangOrderInfo for each mark number that still has local hang orders. Mark
        /// numbers with none are skipped, so the result can hold fewer entries than markNos, and a
        /// null or empty markNos returns null instead of an empty detail.
        /// </summary>
        public HangOrderDetail GetHangOrderDetail(IEnumerable<long> markNos)
        {
            if (markNos == null || !markNos.Any())
            {
                return null;
            }
            HangOrderDetail hangOrderDetail = new HangOrderDetail();
            var hangOrderInfos = new List<HangOrderInfo>();
            // The list is attached before it is filled, so entries added in the loop appear in the
            // returned detail.
            hangOrderDetail.HangOrderInfos = hangOrderInfos;
            IHangOrderRepository hangOrderRepository = ObjectsContainer.GetObject<IHangOrderRepository>();
            IUsingTableRepository usingTableRepository = ObjectsContainer.GetObject<IUsingTableRepository>();
            // The repository reads below run inside the thread connection scope, which is disposed
            // when the method returns from inside the using block.
            using (DBThreadConnection.GetThreadConnection())
            {
                // Using tables are loaded once and searched in memory for every mark number; a
                // null result becomes an empty list, so the FirstOrDefault lookup below needs no
                // null check.
                List<UsingTable> usingTables = usingTableRepository.GetUsingTable() ?? new List<UsingTable>();
                foreach (long markNo in markNos)
                {
                    List<HangOrder>  hangOrders = hangOrderRepository.GetAllHangOrdersByMarkNO(markNo);
                    //强制数据校验，如果有hangOrder中存在的桌台几本就认为点餐未完成，如果避免安卓和主机个数不同无法比较导致即使回写桌台状态也恢复点餐的问题
                    if ((hangOrders != null) && hangOrders.Any())
                    {
                        // Matches only on the table uid of the first hang order for this mark
                        // number, comparing the using table's TableUId as a string with the hang
                        // order's TableUId.
                        UsingTable usingTable = usingTables.FirstOrDefault(T => T.TableUId.ToString() == hangOrders.FirstOrDefault().TableUId);
                        HangOrderInfo hangOrderInfo = new HangOrderInfo();
                        // HangOrderUids keeps every hang order uid under this mark number, not
                        // just the first one used for the table match.
                        hangOrderInfo.HangOrderUids = hangOrders.Select(T => T.UId);
                        hangOrderInfo.MarkNo = markNo.ToString();
                        if (usingTable != null)
                        {
                            // Opening time prefers the table's StartTime when a matching using
                            // table exists.
                            hangOrderInfo.OpeningTime = usingTable.StartTime;
                        }
                        else
                        {
                            // Without a matching table, the earliest Datetime among the mark
                            // number's hang orders is used; for example, orders at 12:05 and 12:20
                            // give 12:05.
                            hangOrderInfo.OpeningTime = hangOrders.Min(T => T.Datetime);
                        }
                        hangOrderInfos.Add(hangOrderInfo);
                    }
                }

                return hangOrderDetail;
            }
        }


        //更新桌台状态
        public bool UdpaterTableState(UdpaterTableStateRequestModel udpaterTableStateRequestModel)
        {
            bool isSuccess = false;
            try
            {
                // Follows the same pattern as ReleasePosClientLock: true only on Success,
                // otherwise the server message or a fixed fallback is logged at Error level.
                var result = this.DoJavaApiRequest<UdpaterTableStateRequestModel, ApiResult>("peltalin-api2/pos/v1/hangOrder/udpaterTableState", udpaterTableStateRequestModel, 30000);
                if (result.Status == ResponseStatus.Success)
                {
                    isSuccess = true;
                }
                else
                {
                    string message = result.GetMessage();
                    if (string.IsNullOrEmpty(message))
                        message = "更新桌台状态出错！";
                    LoggerFactory.GetLogger().ErrorAsync(message);
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
            }
            return isSuccess;
        }


        //排队架叫号空桌操作
        public bool EmptyTableForPCC(Objects.PCC.EmptyTableRequestModel emptyTableRequestModel)
        {
            bool isSuccess = false;
            try
            {
                // Goes through DoPCCServiceApiRequest instead of DoJavaApiRequest, with a path
                // outside peltalin-api2 and an extra trailing argument 2 after 30000.
                var result = this.DoPCCServiceApiRequest
                    <Objects.PCC.EmptyTableRequestModel, ApiResult>("/pcc/queue/empty/table",
                    emptyTableRequestModel, 30000
                    , 2
                    );
                if (result.Status == ResponseStatus.Success)
                {
                    isSuccess = true;
                }
                else
                {
                    string message = result.GetMessage();
                    if (string.IsNullOrEmpty(message))
                        message = "排队叫号空桌操作出错！";
                    LoggerFactory.GetLogger().ErrorAsync(message);
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
            }
            return isSuccess;
        }

        //挂单退菜操作
        public bool ReturnBackItemQuantity(ReturnBackItemQuantityRequestModel returnBackItemQuantityRequestModel)
        {
            bool isSuccess = false;
            try
            {
                // A rejected request and an exception both return false; only the rejected case
                // logs the server message or the fixed fallback.
                var result = this.DoJavaApiRequest<ReturnBackItemQuantityRequestModel, ApiResult>("peltalin-api2/pos/v1/hangOrder/returnBackItemQuantity", returnBackItemQuantityRequestModel, 30000);
                if (result.Status == ResponseStatus.Success)
                {
                    isSuccess = true;
                }
                else
                {
                    string message = result.GetMessage();
                    if (string.IsNullOrEmpty(message))
                        message = "挂单部分退菜同步服务端出错！";
                    LoggerFactory.GetLogger().ErrorAsync(message);
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
            }
            return isSuccess;
        }

        //挂单完成支付
        public bool CompletePay(CompletePayRequestModel completePayRequestModel)
        {
            bool isSuccess = false;
            try
            {
                var result = this.DoJavaApiRequest<CompletePayRequestModel, ApiResult>("peltalin-api2/pos/v1/hangOrder/completePay", completePayRequestModel, 30000);
                if (result.Status == ResponseStatus.Success)
                {
                    isSuccess = true;
                }
                else
                {
                    string message = result.GetMessage();
                    if (string.IsNullOrEmpty(message))
                        message = "挂单支付同步服务端出错！";
                    // A rejected payment sync is logged at Info level, not Error, while an
                    // exception is logged as Error with a fixed message and the exception object.
                    LoggerFactory.GetLogger().InfoAsync(message);
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("挂单支付失败！", ex);
            }
            return isSuccess;
        }


        #region 线上挂单

        //查询线上挂单
        public IEnumerable<HangOrderTemp> QueryHangorderTempFullInfoPage(QueryHangorderTempFullInfoPageRequestModel requestModel)
        {
            try
            {
                // The endpoint answers with a JavaPager, and only the pager's result list is
                // passed on to the caller.
                var result = this.DoJavaApiRequest<QueryHangorderTempFullInfoPageRequestModel, ApiResult<JavaPager<HangOrderTemp>>>("peltalin-api2/pos/v1/hangOrder/queryHangorderTempFullInfoPage", requestModel, 30000);
                if (result.Status == ResponseStatus.Success)
                {
                    // A success with no pager or no result list yields an empty array, the same as
                    // a failure or an exception.
                    if (result.Result != null && result.Result.result != null)
                        return result.Result.result;
                    return new HangOrderTemp[0];
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("查询线上挂单数据失败！", ex);
            }
            return new HangOrderTemp[0];
        }

        /// <summary>
        /// Overload for callers that do not need the failure text; the message from the second
        /// overload is discarded.
        /// </summary>
        public bool DelHangOrderTempByUid(DelHangOrderTempByUidRequestModel requestModel)
        {
            string msg;
            return DelHangOrderTempByUid(requestModel, out msg);
        }

        /// <summary>
        /// Has no try/catch, so an exception from the request reaches the caller, including the
        /// loops in CheckHangOrderHostData and CheckHostData.
        /// </summary>
        public bool DelHangOrderTempByUid(DelHangOrderTempByUidRequestModel requestModel, out string msg)
        {
            bool isSuccess = false;
            msg = string.Empty;
            var result = this.DoJavaApiRequest<DelHangOrderTempByUidRequestModel, ApiResult>("peltalin-api2/pos/v1/hangOrder/delHangOrderTempByUid", requestModel, 30000);
            if (result.Status == ResponseStatus.Success)
            {
                isSuccess = true;
            }
            else
            {
                // msg receives the server message or a fixed fallback only on failure; on success
                // it stays empty.
                msg = result.GetMessage();
                if (string.IsNullOrEmpty(msg))
                    msg = "根据挂单Uid删除线上挂单出错！";
                LoggerFactory.GetLogger().ErrorAsync(msg);
            }
            return isSuccess;
        }

        //挂单开台时检查主机数据
        public void CheckHangOrderHostData()
        {
            // Runs only for the catering industry version and is skipped entirely when the
            // NotSyncTakeOut setting equals "1".
            if (PosClientContext.IndustryVersion != IndustryVersion.Catering)
                return;

            var systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();
            if (systemSettingRepository.EqualsValue(SystemSettingKey.NotSyncTakeOut, "1"))
                return;
            // The comparison and deletions run on a background task, so this method returns before
            // any deletion happens and the caller sees no result or exception from the task.
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                // Only the entries returned for a page size of 60 are compared; entries beyond
                // that response are not checked in this pass.
                var onlineHangOrders = QueryHangorderTempFullInfoPage(new QueryHangorderTempFullInfoPageRequestModel() { pageSize = 60 });
                if (onlineHangOrders == null || !onlineHangOrders.Any())
                    return;
                var repo = ObjectsContainer.GetObject<IHangOrderRepository>();
                // Local hang order uids are the reference set: when there are none, every online
                // entry is deleted, otherwise only entries whose uid is missing locally; for
                // example, online {A, B, C} and local {A} delete B and C.
                var uids = repo.GetAllHangOrderUids();
                if (uids == null || !uids.Any())
                {
                    foreach (var temp in onlineHangOrders)
                    {
                        DelHangOrderTempByUid(new DelHangOrderTempByUidRequestModel() { hangOrderUid = temp.uid });
                    }
                }
                else
                {
                    foreach (var temp in onlineHangOrders)
                    {
                        if (!uids.Contains(temp.uid))
                        {
                            DelHangOrderTempByUid(new DelHangOrderTempByUidRequestModel() { hangOrderUid = temp.uid });
                        }
                    }
                }
            });
        }

        //交班时检查并处理无效数据
        public void CheckHostData(bool isHandover = false)
        {
            // Unlike CheckHangOrderHostData, this runs on the calling thread, sends the request
            // model without setting a page size, and compares against pending-order uids from
            // IPendingOrderRepository.
            var onlineHangOrders = QueryHangorderTempFullInfoPage(new QueryHangorderTempFullInfoPageRequestModel());
            if (onlineHangOrders == null || !onlineHangOrders.Any())
                return;
            var repo = ObjectsContainer.GetObject<IPendingOrderRepository>();
            var uids = repo.GetPendingOrderUids();
            // In the handover branch an empty local set means every online entry is deleted.
            if (isHandover)                 //交班时检查，会删除线上数据库中的无效的数据
            {
                if (uids == null || !uids.Any())
                {
                    foreach (var temp in onlineHangOrders)
                    {
                        DelHangOrderTempByUid(new DelHangOrderTempByUidRequestModel() { hangOrderUid = temp.uid });
                    }
                }
                else
                {
                    foreach (var temp in onlineHangOrders)
                    {
                        if (!uids.Contains(temp.uid))
                        {
                            DelHangOrderTempByUid(new DelHangOrderTempByUidRequestModel() { hangOrderUid = temp.uid });
                        }
                    }
                }
            }
            else                     //正常登录时检查，会删除处理其它设备挂单损坏数据
            {
                // Outside handover an empty local set deletes nothing and returns at once; with a
                // non-empty set, unmatched online entries are deleted the same way as in the
                // handover branch.
                if (uids == null || !uids.Any()) return;
                foreach (var temp in onlineHangOrders)
                {
                    if (!uids.Contains(temp.uid))
                    {
                        DelHangOrderTempByUid(new DelHangOrderTempByUidRequestModel() { hangOrderUid = temp.uid });
                    }
                }
            }
        }
        #endregion

        //批量更新餐台
        public bool BatchUpdateTable(List<TableStatusData> tables, bool isFullData = true)
        {
            string message = string.Empty;
            bool isSuccess = false;
            // isHost is always sent as true, while isFullData is true unless the caller passes
            // false.
            var requestModel = new TableStatusRequestModel()
            {
                isFullData = isFullData,
                tables = tables,
                isHost = true,
            };
            try
            {
                // The path starts with a slash, unlike the other DoJavaApiRequest calls here, and
                // any non-empty server message is logged as Error with the synchronous Error call,
                // even on success.
                ApiResult apiResult = this.DoJavaApiRequest<TableStatusRequestModel, ApiResult>("/peltalin-api2/pos/v1/hangOrder/batchUpdateTable", requestModel, 30000);
                isSuccess = apiResult.Status == ResponseStatus.Success;
                message = apiResult.GetMessage();
                if (!string.IsNullOrEmpty(message))
                {
                    LoggerFactory.GetLogger().Error(message);
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().Error(message, ex);
            }
            return isSuccess;
        }

        //修改线上桌台餐台列表
        public bool UpdateTableNo(UpdateTableNoRequestModel requestModel, out string msg)
        {
            msg = string.Empty;
            bool isSuccess = false;
            try
            {
                // msg carries the server message back to the caller whether or not the call
                // succeeded; if the request throws, msg stays empty and only the exception is
                // logged.
                ApiResult apiResult = this.DoJavaApiRequest<UpdateTableNoRequestModel, ApiResult>("peltalin-api2/pos/v1/hangOrder/updateTableNo", requestModel, 30000);
                isSuccess = apiResult.Status == ResponseStatus.Success;
                msg = apiResult.GetMessage();
                if (!string.IsNullOrEmpty(msg))
                {
                    LoggerFactory.GetLogger().Error(msg);
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().Error(msg, ex);
            }
            return isSuccess;
        }

        //线上清除桌台
        public bool ClearTable(ClearTableRequestModel requestModel, out string msg)
        {
            msg = string.Empty;
            bool isSuccess = false;
            try
            {
                // Same result and logging pattern as UpdateTableNo, sent to the clearTable
                // endpoint.
                ApiResult apiResult = this.DoJavaApiRequest<ClearTableRequestModel, ApiResult>("peltalin-api2/pos/v1/hangOrder/clearTable", requestModel, 30000);
                isSuccess = apiResult.Status == ResponseStatus.Success;
                msg = apiResult.GetMessage();
                if (!string.IsNullOrEmpty(msg))
                {
                    LoggerFactory.GetLogger().Error(msg);
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().Error(msg, ex);
            }
            return isSuccess;
        }

        //线上保存挂单
        public bool SaveHangOrderInOnline(SaveHangOrderInOnlineRequestModel requestModel, out string msg)
        {
            msg = string.Empty;
            bool isSuccess = false;
            try
            {
                // Same pattern as UpdateTableNo; isSuccess depends only on Status, so a success
                // can still come back with a non-empty msg.
                ApiResult apiResult = this.DoJavaApiRequest<SaveHangOrderInOnlineRequestModel, ApiResult>("peltalin-api2/pos/v1/hangOrder/saveHangOrder", requestModel, 30000);
                isSuccess = apiResult.Status == ResponseStatus.Success;
                msg = apiResult.GetMessage();
                if (!string.IsNullOrEmpty(msg))
                {
                    LoggerFactory.GetLogger().Error(msg);
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().Error(msg, ex);
            }
            return isSuccess;
        }

        //线上保存挂单V3
        public bool SaveHangOrderInOnlineV3(SaveHangOrderInOnlineRequestModel requestModel, out string msg)
        {
            msg = string.Empty;
            bool isSuccess = false;
            try
            {
                // Differs from SaveHangOrderInOnline only in the saveHangOrderExtensionVersionV3
                // path; both send the same request model type.
                var apiResult = this.DoJavaApiRequest<SaveHangOrderInOnlineRequestModel, ApiResult>("peltalin-api2/pos/v1/hangOrder/saveHangOrderExtensionVersionV3", requestModel, 30000);
                isSuccess = apiResult.Status == ResponseStatus.Success;
                msg = apiResult.GetMessage();
                if (!string.IsNullOrEmpty(msg))
                {
                    LoggerFactory.GetLogger().Error(msg);
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().Error(msg, ex);
            }
            return isSuccess;
        }

        public bool JoinOccupiedTable(Objects.JoinOccupiedTable.JoinOccupiedTableRequestModel requestModel, out string msg)
        {
            msg = string.Empty;
            bool isSuccess = false;

            try
            {
                // Logs at Info level, writing the server message when one is present and a fixed
                // text otherwise; exceptions are logged as Error with the same fixed text.
                var apiResult = this.DoJavaApiRequest<Objects.JoinOccupiedTable.JoinOccupiedTableRequestModel, ApiResult>("peltalin-api2/pos/v1/hangOrder/joinOccupiedTable", requestModel, 30000);
                isSuccess = apiResult.Status == ResponseStatus.Success;
                msg = apiResult.GetMessage();
                if (!string.IsNullOrEmpty(msg))
                    LoggerFactory.GetLogger().Info(msg);
                else
                    LoggerFactory.GetLogger().Info("换桌敏感数据上传失败");
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().Error("换桌敏感数据上传失败", ex);
            }

            return isSuccess;
        }

        /// <summary>
        /// 设置临时挂单数据【为临时退货保留小票服务】
        /// </summary>
        /// <param name="currTicket"></param>
        public void SetTemporaryTicket(V_Ticket currTicket, out HangOrder hangOrder,
                                out List<HangOrderItem> hangOrderItems)
        {
            // Builds an in-memory hang order of type Temporary from a ticket without saving it;
            // the one-argument overload below stores the result.
            hangOrder = new HangOrder();
            hangOrderItems = new List<HangOrderItem>();

            hangOrder.UId = UIdGenerator.CreateNew();
            // AreaUId is set to the fixed value "temporaryTicket" rather than taken from the
            // ticket.
            hangOrder.AreaUId = "temporaryTicket";
            // A ticket with no discount value gets 100.
            hangOrder.Discount = currTicket.Discount ?? 100M;
            hangOrder.CashierUId = Cashier.Current.UId;
            hangOrder.Datetime = DateTime.Now;
            // MarkNo is a newly generated uid, so each temporary ticket gets its own mark number
            // and never shares one with another hang order.
            hangOrder.MarkNo = UIdGenerator.CreateNew();
            hangOrder.HangOrderType = HangOrderType.Temporary;
            hangOrder.TotalAmount = currTicket.TotalAmount;

            // Each ticket item becomes one hang order item linked back through HangOrderUId;
            // nested values such as Package, Tags and batchCosts are stored as JSON strings.
            foreach (var item in currTicket.Items)
            {
                var hangOrderItem = new HangOrderItem();

                var tags = item.Tags;      //小票商品的属性信息

                hangOrderItem.HangOrderUId = hangOrder.UId;
                hangOrderItem.UId = UIdGenerator.CreateNew();
                var product = item.BelongProduct;
                // Barcode is left unset when the item has no BelongProduct.
                if (product != null)
                {
                    hangOrderItem.Barcode = product.barcode;
                }
                hangOrderItem.GroupBatchUId = item.GroupBatchUId;
                // Nullable values such as BatchAddUid and BuyPassProductAvailableTimes fall back
                // to their type's default when missing.
                hangOrderItem.BatchAddUid = item.BatchAddUid.GetValueOrDefault();
                hangOrderItem.Package = JsonHelper.ToJson(item.Package);
                hangOrderItem.DisableMergeAndSplit = item.DisableMergeAndSplit;
                hangOrderItem.ManualDiscount = item.ManualDiscount;
                hangOrderItem.ProductUId = item.ProductUId;
                hangOrderItem.CurrPrice = item.Price;
                hangOrderItem.PromotionalPrice = item.PromotionalPrice;
                hangOrderItem.Quantity = item.Quantity;
                hangOrderItem.Remarks = item.Remark;
                hangOrderItem.buyPassProductAvailableTimes = item.BuyPassProductAvailableTimes.GetValueOrDefault();
                hangOrderItem.Sort = item.Sort;
                hangOrderItem.GuiderList = item.GuiderList;
                hangOrderItem.GroupUId = item.GroupUId;
                hangOrderItem.BelongProduct = item.BelongProduct;
                hangOrderItem.PassProduct = item.PassProduct;
                hangOrderItem.Tags = JsonHelper.ToJson(tags);
                hangOrderItem.BatchCosts = JsonHelper.ToJson(item.batchCosts);
                hangOrderItem.TicketItemNextConsumptionReminder = item.ticketItemNextConsumptionReminder;
                // ServingStartTime for every item equals the hang order's Datetime, so all items
                // share one timestamp.
                hangOrderItem.ServingStartTime = hangOrder.Datetime;

                hangOrderItems.Add(hangOrderItem);
            }
        }

        /// <summary>
        /// 设置临时挂单数据【为临时退货保留小票服务】
        /// </summary>
        /// <param name="currTicket"></param>
        public bool SetTemporaryTicket(V_Ticket currTicket)
        {
            HangOrder hangOrder = new HangOrder();
            var hangOrderItems = new List<HangOrderItem>();
            // The objects created above are replaced by the ones built in the first overload.
            SetTemporaryTicket(currTicket, out hangOrder, out hangOrderItems);
            var hangOrderRepository = ObjectsContainer.GetObject<IHangOrderRepository>();
            // Items are saved only when the hang order insert returns true, because &&
            // short-circuits; a false from either step returns false without undoing the other
            // step.
            return hangOrderRepository.AddHangOrder(hangOrder) && hangOrderRepository.AddHangOrderItems(hangOrderItems);
        }
    }

    #region 支付配置相关变量
    /// <summary>
    /// Carries a PaymentSettings value set once in the constructor; the property has no setter.
    /// </summary>
    public class SettingsChangedEventArgs : EventArgs
    {
        public PaymentSettings NewSettings { get; }

        public SettingsChangedEventArgs(PaymentSettings newSettings)
        {
            NewSettings = newSettings;
        }
    }
    #endregion

    #region 面部码

    /// <summary>
    /// 面部码
    /// </summary>
    public class FaceCode
    {
        public string faceCodeText { get; set; }
    }

    #endregion
}
