/*
 * Writes table-operation records into the tableOptLog table and reads or purges them by date. Most
 * public entry points pass a sync payload to optLogs, which collects the affected table statuses
 * and pending orders. It loads deleted or missing rows from the host database, merges everything
 * into one log per table status, and adds bare logs for any extra table uids. It then lets the
 * entry point's callback fill OptDesc and batch-inserts the list. The private description builders
 * compare current and previous order data to produce people-count, member, remark and
 * product-quantity change text. A few entry points write a single row through Add instead, and
 * optLogs plus the lock, unlock and self-service-clear paths catch and log exceptions rather than
 * rethrow them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Runtime.InteropServices.ComTypes;
using System.Text;
using PeltaLin.Core;
using PeltaLin.Domain;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.HostExtension.Common;
using PeltaLin.HostExtension.Communication;
using PeltaLin.HostExtension.Communication.Common;
using PeltaLin.HostExtension.Objects;
using PeltaLin.HostExtension.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Persistence;
using JsonHelper = PeltaLin.Core.Json.JsonHelper;
using LoggerFactory = PeltaLin.HostExtension.LoggerFactory;
using PendingOrder = PeltaLin.Domain.Objects.PendingOrder;
using PendingOrderExtend = PeltaLin.Domain.Objects.PendingOrderExtend;
using PendingOrderItem = PeltaLin.Domain.Objects.PendingOrderItem;
using TableStatus = PeltaLin.Domain.Objects.TableStatus;

namespace PeltaLin.HostExtension.DataServices
{
    public class TableOptLogService : BaseDataService
    {
        /// <summary>
        /// 实例化参数
        /// </summary>
        /// <param name="data">PersistTableOptLog</param>
        /// <returns></returns>
        public DbParameter[] CreateParameters(TableOptLog data, string suff = "")
        {
            // Each parameter name matches a placeholder in the INSERT built by Add. The optional
            // suff is appended to every name, so several rows' parameters can sit in one command
            // without name clashes; with the default empty suffix the names are exactly "@userId",
            // "@tableUid" and so on.
            return new DbParameter[]
            {
                //SQLite 不能直接使用这些数据库枚举类型必须转换为object(注意不能用ToString()方法)
                CreateHostDbParameter ("@userId" + suff, data.UserId),
                CreateHostDbParameter ("@tableUid" + suff, data.TableUid),
                CreateHostDbParameter ("@tableStatusUid" + suff, data.TableStatusUid),
                CreateHostDbParameter ("@pendingOrderUid" + suff, data.PendingOrderUid),
                CreateHostDbParameter ("@rowVersion" + suff, data.RowVersion),
                CreateHostDbParameter ("@command" + suff, data.Command),
                CreateHostDbParameter ("@actionCode" + suff, data.ActionCode),
                CreateHostDbParameter ("@optDesc" + suff, data.OptDesc),
                CreateHostDbParameter ("@traceId" + suff, data.TraceId),
                CreateHostDbParameter ("@requestContext" + suff, data.RequestContext),
                CreateHostDbParameter ("@requestDateTime" + suff, data.RequestDateTime),
                CreateHostDbParameter ("@costTime" + suff, data.CostTime),
                CreateHostDbParameter ("@finishDateTime" + suff, data.FinishDateTime),
                CreateHostDbParameter ("@versionContext" + suff, data.VersionContext),
                CreateHostDbParameter ("@changeContext" + suff, data.ChangeContext),
                CreateHostDbParameter ("@optCashierUid" + suff, data.OptCashierUid), 
                CreateHostDbParameter ("@optDeviceId" + suff, data.OptDeviceId),
                CreateHostDbParameter ("@optDeviceVer" + suff, data.OptDeviceVer),
                CreateHostDbParameter ("@optPlatform" + suff, data.OptPlatform), 
                CreateHostDbParameter ("@createDateTime" + suff, data.CreateDateTime),
            };
        }
        
        /// <summary>
        /// 增加
        /// </summary>
        /// <param name="data">TableOptLog</param>
        /// <returns></returns>
        public bool Add(ISQLExecutor conn, TableOptLog data, bool setFinish = true)
        {
            // VersionModel holds the table status, order and items gathered by optLogs. It is
            // compressed into VersionContext here, so it must be filled before Add is called.
            data.VersionContext = CompressionHelper.CompressObject(data.VersionModel);
            data.CreateDateTime = DateTime.Now;
            // With setFinish the row is treated as complete at insert time. CostTime is the
            // milliseconds from the client's request to now; for example, a request at
            // 10:00:00.000 inserted at 10:00:01.250 gives 1250. With setFinish false,
            // FinishDateTime and CostTime keep whatever the caller set.
            if (setFinish)
            {
                data.FinishDateTime = data.CreateDateTime;
                data.CostTime = (int)(data.FinishDateTime - data.RequestDateTime).TotalMilliseconds;
            }
            string strSql = @"INSERT INTO tableOptLog (userId,tableUid,tableStatusUid,pendingOrderUid,rowVersion,command,actionCode,optDesc,traceId,requestContext,requestDateTime,costTime,finishDateTime,versionContext,changeContext,optCashierUid,optDeviceId,optDeviceVer,optPlatform,createDateTime)
                                  VALUES (@userId,@tableUid,@tableStatusUid,@pendingOrderUid,@rowVersion,@command,@actionCode,@optDesc,@traceId,@requestContext,@requestDateTime,@costTime,@finishDateTime,@versionContext,@changeContext,@optCashierUid,@optDeviceId,@optDeviceVer,@optPlatform,@createDateTime);";
            // Returns true only when the insert reports at least one affected row.
            return conn.ExecuteNonQuery(strSql, CreateParameters(data)) > 0;
        }

        /// <summary>
        /// Opens its own host connection for the user and disposes it after the single insert. It
        /// always uses setFinish = true.
        /// </summary>
        public bool Add(TableOptLog data)
        {
            using (var conn = CreateHostConn(data.UserId))
            {
                return Add(conn, data);
            }
        }

        /// <summary>
        /// Stamps every log with the same "now", so CreateDateTime and FinishDateTime match across
        /// the batch. CostTime still differs per log because each has its own RequestDateTime. An
        /// empty list returns before any connection is opened.
        /// </summary>
        private void batchAdd(int userId, List<TableOptLog> logList)
        {
            if (!logList.Any()) return;
            var now = DateTime.Now;
            foreach (var log in logList)
            {
                //处理时间上下文
                log.FinishDateTime = now;
                log.CostTime = (int)(now - log.RequestDateTime).TotalMilliseconds;
                log.CreateDateTime = now;
                log.VersionContext = CompressionHelper.CompressObject(log.VersionModel);
            }
            using (var conn = CreateHostConn(userId))
            {
                // BatchAdd receives CreateParameters as a callback, which is why that method
                // accepts a name suffix. VersionContext is compressed in the loop above, before
                // this call.
                BatchAdd(conn, "tableOptLog", logList, CreateParameters);
            }
        }

        /// <summary>
        /// 根据时间段删除数据
        /// </summary>
        /// <param name="createDateTime"></param>
        /// <returns></returns>
        public bool Del(int areaId, DateTime createDateTime)
        {
            // The connection is chosen by area rather than by user, so the purge runs against that
            // area's host database.
            using (var conn = CreateHostConnByArea(areaId))
            {
                // Removes every row created at or before the cutoff, inclusive. The method returns
                // false when nothing matched.
                string strSql = @"DELETE FROM tableOptLog WHERE createDateTime<=@createDateTime ";

                DbParameter[] parameters = new DbParameter[] {
                    CreateHostDbParameter("@createDateTime", createDateTime),
                };

                return conn.ExecuteNonQuery(strSql, parameters) > 0;
            }
        }

        /// <summary>
        /// 获取操作日志
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="startDateTime"></param>
        /// <param name="endDateTime"></param>
        /// <param name="startPage"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public List<TableOptLog> GetList(int userId, DateTime startDateTime, DateTime endDateTime, int startPage, int pageSize)
        {
            using (var conn = CreateHostConn(userId))
            {
                // Delegates to the overload below and disposes the connection after the list has
                // been materialised.
                return GetList(conn, startDateTime, endDateTime, startPage, pageSize);
            }
        }

        /// <summary>
        /// 获取操作日志
        /// </summary>
        /// <param name="conn"></param>
        /// <param name="startDateTime"></param>
        /// <param name="endDateTime"></param>
        /// <param name="startPage"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public List<TableOptLog> GetList(ISQLExecutor conn, DateTime startDateTime, DateTime endDateTime, int startPage, int pageSize)
        {
            // The window is half-open, from startDateTime inclusive to endDateTime exclusive.
            // Ordering by createDateTime and then id keeps pages stable when several rows share a
            // timestamp, as batchAdd rows do.
            string strSql = "select * from tableOptLog where createDateTime >= @startDateTime and createDateTime < @endDateTime order by createDateTime asc,id asc limit @pageSize OFFSET @offset";
            DataTable result = conn.GetDataTable(strSql,
                CreateHostDbParameter("@startDateTime", startDateTime),
                CreateHostDbParameter("@endDateTime", endDateTime),
                CreateHostDbParameter("@pageSize", pageSize),
                CreateHostDbParameter("@offset", pageSize * ((startPage) - 1))
            );
            return result.ToObjects(o => TableOptLog.Create(o));
        }
        
        /// <summary>
        /// The shared pipeline behind most entry points: collect statuses and orders, build the
        /// logs, let func set OptDesc, then insert. func runs after all the table and order ids are
        /// filled, so it can match logs by TableStatusUid or PendingOrderUid. An exception
        /// anywhere, including inside func, is logged, and no rows are written.
        /// </summary>
        public void optLogs(AsyncUserToken token, ActionItem actionItem, ChangeTableStatusAndPendingOrderSimpleDto syncData, Action<List<TableOptLog>> func)
        {
            if (syncData == null) return;
            try
            {
                //构建记录上下文
                var tableStatuses = getTableStatuses(token.UserId, syncData);
                // The order list holds the orders sent by the client plus deleted orders loaded
                // from the host. The status list is built the same way, one line up.
                var pendingOrders = getPendingOrders(token.UserId, syncData);
                //从订单查状态和从状态查订单互相补充
                loadTableStatusByOrder(token.UserId, tableStatuses, pendingOrders); //缺状态补充
                // Statuses are filled in from orders first, then orders from the enlarged status
                // list. As a result, a status found only through an order can still pull in its
                // own pending order.
                loadPendingOrderByStatus(token.UserId, tableStatuses, pendingOrders);   //缺订单补充
                
                //构建日志记录
                Dictionary<long, TableOptLog> logDict = new Dictionary<long, TableOptLog>();
                // baseLog is the template every log is cloned from. It carries the user, action,
                // device, request time, trace and change context.
                var baseLog = initLog(token, actionItem);
                addLogByTableStatuses(tableStatuses, baseLog, logDict);   //从桌台状态创建日志，tableStatusUid 做为key
                // Statuses are merged before orders, so an order with a matching TableStatusUid
                // enriches the existing status log instead of creating a second one.
                addLogByPendingOrders(pendingOrders, baseLog, logDict);   //从订单创建日志，tableStatusUid 做为key
                //生成日志集合List
                List<TableOptLog> logList = logDict.Values.ToList();
                // Runs after the dictionary is flattened, so the table uids it skips are those
                // already covered by status or order logs.
                addLogByTable(logList, baseLog, syncData);    //从桌台event构建的日志
                
                // Nothing is gathered when the payload names no statuses, orders or tables. In
                // that case func is not called and nothing is inserted.
                if (logList.Count <= 0) return;
                
                func(logList);
                
                //插入日志记录数据
                batchAdd(token.UserId, logList);
            }
            catch (Exception ex)
            {
                // The payload is serialised into the error message so the failing sync can be
                // inspected from the log alone.
                LoggerFactory.GetLogger().Error($"【主分机】UserId:{token.UserId},Action:{actionItem.ActionType}.请求设备:{token.DeviceId},响应内容:{syncData.ToJson()},异常.", ex);
            }
        }

        /// <summary>
        /// Adds one template-only log for each table uid in the payload that no status or order log
        /// already covers. beforeTableUids also absorbs uids as they are added, so a table listed
        /// twice gets only one log.
        /// </summary>
        private void addLogByTable(List<TableOptLog> logList, TableOptLog initLog, ChangeTableStatusAndPendingOrderSimpleDto syncData)
        {
            if (syncData.TableUids == null || !syncData.TableUids.Any()) return;
            var beforeTableUids = logList.Select(i => i.TableUid).ToList();
            foreach (var tableUid in syncData.TableUids)
            {
                if (beforeTableUids.Contains(tableUid)) continue;
                beforeTableUids.Add(tableUid);
                var data = initLog.Clone();
                data.TableUid = tableUid;
                logList.Add(data);
            }
        }

        /// <summary>
        /// Collects the uids of orders referenced by statuses but not yet in the list. A status
        /// with no order (null or 0) is skipped. The found orders are appended to pendingOrders in
        /// place.
        /// </summary>
        private void loadPendingOrderByStatus(int userId, List<TableStatus> tableStatuses, List<PendingOrder> pendingOrders)
        {
            List<long> loadPendingOrderUids = new List<long>();
            foreach (TableStatus tableStatus in tableStatuses)
            {
                var pendingOrderUid = tableStatus.PendingOrderUid.GetValueOrDefault();
                if (pendingOrderUid == 0) continue;
                if (pendingOrders.Any(i => i.Uid == pendingOrderUid)) continue;
                loadPendingOrderUids.Add(pendingOrderUid);
            }

            // The order service is only created and queried when at least one uid is missing.
            if (loadPendingOrderUids.Count <= 0) return;
            PendingOrderService pendingOrderService = new PendingOrderService();
            IEnumerable<PendingOrder> orders = pendingOrderService.GetPendingOrderByUids(userId, loadPendingOrderUids);
            pendingOrders.AddRange(orders);
        }

        /// <summary>
        /// The mirror of loadPendingOrderByStatus: it appends the statuses that orders point to but
        /// that are not already in tableStatuses. Orders with TableStatusUid 0 are ignored.
        /// </summary>
        private void loadTableStatusByOrder(int userId, List<TableStatus> tableStatuses, List<PendingOrder> pendingOrders)
        {
            List<long> loadTableStatusUids = new List<long>();
            foreach (PendingOrder pendingOrder in pendingOrders)
            {
                if (pendingOrder.TableStatusUid == 0) continue;
                if (tableStatuses.Any(i => i.Uid == pendingOrder.TableStatusUid)) continue;
                loadTableStatusUids.Add(pendingOrder.TableStatusUid);
            }

            if (loadTableStatusUids.Count <= 0) return;
            TableStatusService tableStatusService = new TableStatusService();
            IEnumerable<TableStatus> orders = tableStatusService.GetTableStatusByUids(userId, loadTableStatusUids);
            tableStatuses.AddRange(orders);
        }
        
        /// <summary>
        /// Despite the local name, this list holds pending orders. Client-sent orders with a null
        /// Order are dropped. Deleted uids are resolved through the WithDel query, so rows already
        /// marked deleted are still returned for the log.
        /// </summary>
        private List<PendingOrder> getPendingOrders(int userId, ChangeTableStatusAndPendingOrderSimpleDto syncData)
        {
            List<PendingOrder> tableStatuses = new List<PendingOrder>();
            if (syncData.OrderExtends != null && syncData.OrderExtends.Any())
            {
                List<PendingOrder> orders = syncData.OrderExtends.Where(i => i.Order!=null).Select(i => i.Order).ToList();
                tableStatuses.AddRange(orders);
            }
            if (syncData.DeletePendingOrderUIds != null && syncData.DeletePendingOrderUIds.Any())
            {
                PendingOrderService pendingOrderService = new PendingOrderService();
                IEnumerable<PendingOrder> orders = pendingOrderService.GetPendingOrderByUidsWithDel(userId, syncData.DeletePendingOrderUIds);
                tableStatuses.AddRange(orders);
            }

            return tableStatuses;
        }
        
        /// <summary>
        /// Deleted status uids are loaded from the host, including deleted rows, because the client
        /// only sends their ids.
        /// </summary>
        private List<TableStatus> getTableStatuses(int userId, ChangeTableStatusAndPendingOrderSimpleDto syncData)
        {
            List<TableStatus> tableStatuses = new List<TableStatus>();
            //加载客户端发过来的最新数据
            if (syncData.TableStatuses != null && syncData.TableStatuses.Any())
            {
                tableStatuses.AddRange(syncData.TableStatuses);
            }
            //取主机数据的前状态
            if (syncData.DeleteTableStatusUIds != null && syncData.DeleteTableStatusUIds.Any())
            {
                TableStatusService tableStatusService = new TableStatusService();
                IEnumerable<TableStatus> deleteTableStatuses = tableStatusService.GetTableStatusByUidsWithDel(userId, syncData.DeleteTableStatusUIds);
                tableStatuses.AddRange(deleteTableStatuses);
            }

            return tableStatuses;
        }

        /// <summary>
        /// Items are loaded once for all orders, not per order, and then looked up by order uid.
        /// </summary>
        private void addLogByPendingOrders(IEnumerable<PendingOrder> orders, TableOptLog initLog, Dictionary<long, TableOptLog> logDict)
        {
            //加载订单菜品
            Dictionary<long, List<PendingOrderItem>> orderItems = loadPendingOrderItems(initLog.UserId, orders);

            foreach (PendingOrder order in orders)
            {
                // Creates a log only for a table status not already covered. An existing status
                // log is enriched instead.
                if (!logDict.TryGetValue(order.TableStatusUid, out TableOptLog log))
                {
                    log = initLog.Clone();
                    logDict[order.TableStatusUid] = log;
                }

                // When no items were loaded for the order (for example, a deleted order), items
                // stays null and is passed through as null.
                orderItems.TryGetValue(order.Uid, out var items);
                buildLogPendingOrder(log, order, items);
            }
        }

        /// <summary>
        /// Groups the items of the non-deleted orders by PendingOrderUid. Deleted orders are left
        /// out, so they never get an entry in the result.
        /// </summary>
        private Dictionary<long, List<PendingOrderItem>> loadPendingOrderItems(int userId, IEnumerable<PendingOrder> orders)
        {
            Dictionary<long, List<PendingOrderItem>> result = new Dictionary<long, List<PendingOrderItem>>();
            IEnumerable<long> pendingOrderUids = orders.Where(i => !i.Del)
                .Select(i => i.Uid);
            // Count() enumerates the lazy Where/Select. When every order is deleted, or there are
            // none, the result is empty and no connection is opened.
            if (pendingOrderUids.Count() <= 0) return result;
            
            PendingOrderService pendingOrderService = new PendingOrderService();
            IEnumerable<PendingOrderItem> items;
            using (var conn = CreateHostConn(userId))
            {
                items = pendingOrderService.GetOrderItemsByPendingOrderUids(conn, userId, pendingOrderUids);
            }
            foreach (PendingOrderItem item in items)
            {
                if (!result.TryGetValue(item.PendingOrderUid, out var list))
                {
                    list = new List<PendingOrderItem>();
                    result[item.PendingOrderUid] = list;
                }
                list.Add(item);
            }

            return result;
        }

        private void buildLogPendingOrder(TableOptLog log, PendingOrder order, List<PendingOrderItem> items)
        {
            // A deleted order contributes only ids, not a snapshot, so VersionModel keeps no data
            // for it.
            if (!order.Del) //开台时就打包了不会删除
            {
                log.VersionModel.PendingOrder = order;
                log.VersionModel.PendingOrderItems = items;
            }

            // Ids are only filled when still 0, so the first source to set them wins. Because
            // statuses are merged before orders, a status's ids take precedence over the order's.
            if (log.TableUid == 0) log.TableUid = order.TableUid;
            if (log.TableStatusUid == 0) log.TableStatusUid = order.TableStatusUid;
            if (log.PendingOrderUid == 0) log.PendingOrderUid = order.Uid;
            if (log.OptCashierUid == 0) log.OptCashierUid = order.CashierUid;   
        }

        /// <summary>
        /// Each status gets its own log under its Uid. A repeated Uid updates the same log.
        /// </summary>
        private void addLogByTableStatuses(IEnumerable<TableStatus> tableStatuses, TableOptLog initLog, Dictionary<long, TableOptLog> logDict)
        {
            foreach (TableStatus tableStatus in tableStatuses)
            {
                if (!logDict.TryGetValue(tableStatus.Uid, out TableOptLog log))
                {
                    log = initLog.Clone();
                    logDict[tableStatus.Uid] = log;
                }

                buildLogTableStatus(log, tableStatus);
            }
        }

        /// <summary>
        /// Like buildLogPendingOrder, a deleted status adds ids but no snapshot to VersionModel.
        /// </summary>
        private void buildLogTableStatus(TableOptLog log, TableStatus tableStatus)
        {
            if (!tableStatus.Del) //开台时就打包了不会删除
            {        
                log.VersionModel.TableStatus = tableStatus;
            }

            if (log.TableUid == 0) log.TableUid = tableStatus.TableUid;
            if (log.TableStatusUid == 0) log.TableStatusUid = tableStatus.Uid;
            if (log.PendingOrderUid == 0) log.PendingOrderUid = tableStatus.PendingOrderUid.GetValueOrDefault();
            if (log.OptCashierUid == 0) log.OptCashierUid = tableStatus.CashierUid;
            // Unlike the ids above, RowVersion is overwritten on every call, so the log ends with
            // the row version of the last status merged into it.
            log.RowVersion = tableStatus.RowVersion; //取最新的版本号
            
        }
        
        /// <summary>
        /// The callback is empty, so these logs are stored with no OptDesc beyond what initLog
        /// sets.
        /// </summary>
        public void partPayOnlineOptLog(AsyncUserToken token, ActionItem actionItem, ChangeTableStatusAndPendingOrderSimpleDto syncData)
        {
            optLogs(token, actionItem, syncData, logList =>
            {
            });
        }

        public void payOnlineOptLog(AsyncUserToken token, ActionItem actionItem, ChangeTableStatusAndPendingOrderSimpleDto syncData)
        {
            optLogs(token, actionItem, syncData, logList =>
            {
            });
        }

        public void autoClearOptLog(AsyncUserToken token, ActionItem actionItem, ChangeTableStatusAndPendingOrderSimpleDto syncData)
        {
            optLogs(token, actionItem, syncData, logList =>
            {
            });
        }

        public void deleteTableDataOptLog(AsyncUserToken token, ActionItem actionItem, ChangeTableStatusAndPendingOrderSimpleDto syncData)
        {
            optLogs(token, actionItem, syncData, logList =>
            {
            });
        }
        
        /// <summary>
        /// The payload holds only the uids of the orders to delete. optLogs therefore loads those
        /// orders, including deleted ones, and then their table statuses, to build the logs.
        /// </summary>
        public void lorroDorDeletePendingOrderOptLog(AsyncUserToken token, ActionItem actionItem, LorroDorDeletePendingOrderRequestModel syncModel)
        {
            ChangeTableStatusAndPendingOrderSimpleDto syncData = new ChangeTableStatusAndPendingOrderSimpleDto();
            // This is a deferred Select over syncModel.Models, so it is enumerated when optLogs
            // reads it, not here.
            syncData.DeletePendingOrderUIds = syncModel.Models.Select(i => i.PendingOrderUid);
            optLogs(token, actionItem, syncData, logList =>
            {
                foreach (TableOptLog log in logList)
                {
                    // Each log gets the remark of the request entry with the same order uid.
                    // Entries with no remark leave OptDesc unset.
                    DeletePendingOrderRequestModel model = syncModel.Models.FirstOrDefault(i => i.PendingOrderUid == log.PendingOrderUid);
                    if (model == null) continue;
                    if (model.Remark != null && model.Remark.Length > 0)
                    {
                        log.OptDesc = "原因: " + model.Remark;
                    }
                }
            });
        }

        public void lorroDorModifyDishesStatusOptLog(AsyncUserToken token, ActionItem actionItem, DishesStatus dishesStatus,
            ChangeTableStatusAndPendingOrderSimpleDto syncData)
        {
            // Each log with a table status takes the client order sent for that status and records
            // the dish status name followed by its product list, without remarks. Logs with no
            // matching order or no items keep an empty description.
            optLogs(token, actionItem, syncData, logList =>
            {
                foreach (TableOptLog log in logList)
                {
                    if (log.TableStatusUid == 0) continue;
                    PendingOrderExtend orderExtend = syncData.OrderExtends?.FirstOrDefault(i => i.Order.TableStatusUid == log.TableStatusUid);
                    if (orderExtend == null || orderExtend.Items == null || orderExtend.Items.Count() <= 0) continue;
                    StringBuilder sb = new StringBuilder();
                    sb.Append(DishesStatusUtil.SwitchDishesStatusName(dishesStatus)).Append(": ").Append(buildProductDesc(orderExtend));
                    log.OptDesc = sb.ToString();
                }
            });
        }
        
        /// <summary>
        /// Each log's text is the people count from its own status, then ". 内容: " and the matching
        /// order's items with remarks. Either part is omitted when its source is missing, and the
        /// result can be an empty string.
        /// </summary>
        public void lorroDorKaiTaiDianDan(AsyncUserToken token, ActionItem actionItem, ChangeTableStatusAndPendingOrderSimpleDto syncData)
        {
            optLogs(token, actionItem, syncData, logList =>
            {
                foreach (TableOptLog log in logList)
                {
                    StringBuilder sb = new StringBuilder();
                    TableStatus tableStatus = syncData.TableStatuses?.FirstOrDefault(i => i.Uid == log.TableStatusUid);
                    if (tableStatus != null)
                    {
                        sb.Append(buildKaiTaiDesc(tableStatus));
                    }
                    PendingOrderExtend orderExtend = syncData.OrderExtends?.FirstOrDefault(i => i.Order.Uid == log.PendingOrderUid);
                    if (orderExtend != null)
                    {
                        sb.Append(". 内容: ").Append(buildProductDesc(orderExtend, true));
                    }

                    log.OptDesc = sb.ToString();
                }
            });
        }

        /// <summary>
        /// The change text for each log comes from comparing the client's order for that table
        /// status with the order for the same status in oldData. Logs without a current order are
        /// skipped.
        /// </summary>
        public void lorroDorBatchOptLog(AsyncUserToken token, ActionItem actionItem,
            ChangeTableStatusAndPendingOrderSimpleDto syncData, ChangeTableStatusAndPendingOrderSimpleDto oldData)
        {
            optLogs(token, actionItem, syncData, logList =>
            {
                foreach (TableOptLog log in logList)
                {
                    if (log.TableStatusUid == 0) continue;
                    PendingOrderExtend orderExtend = syncData.OrderExtends?.FirstOrDefault(i => i.Order.TableStatusUid == log.TableStatusUid);
                    if (orderExtend == null) continue;
                    PendingOrderExtend oldOrderExtend = oldData.OrderExtends?.FirstOrDefault(i => i.Order.TableStatusUid == log.TableStatusUid);
                    StringBuilder sb = new StringBuilder();
                    var changeOrderExtend = buildChangeOrderExtend(actionItem, orderExtend, oldOrderExtend);
                    if (changeOrderExtend.Length > 0)
                    {
                        sb.Append(changeOrderExtend);
                    }

                    // Strips the last two characters, which are the "; " buildChangeOrderExtend
                    // appends after its final part.
                    if (sb.Length > 2)
                    {
                        sb.Remove(sb.Length - 2, 2);
                    }

                    log.OptDesc = sb.ToString();
                }
            });
        }
        
        /// <summary>
        /// Only the first status and first order of each payload are compared. The single resulting
        /// description is copied onto every log.
        /// </summary>
        public void modifyPendingOrderOptLog(AsyncUserToken token, ActionItem actionItem,
            ChangeTableStatusAndPendingOrderSimpleDto syncData, ChangeTableStatusAndPendingOrderSimpleDto oldData)
        {
            optLogs(token, actionItem, syncData, logList =>
            {
                TableStatus status = syncData.TableStatuses?.FirstOrDefault();
                if (status == null) return;
                TableStatus oldStatus = oldData.TableStatuses?.FirstOrDefault();
                StringBuilder sb = new StringBuilder();
                // The people-count change comes first, then the order changes. Each part ends with
                // "; " so the trailing pair can be trimmed once at the end.
                var changePeople = buildChangePeople(status, oldStatus);
                if (changePeople.Length > 0)
                {
                    sb.Append(changePeople).Append("; ");
                }
                
                PendingOrderExtend orderExtend = syncData.OrderExtends?.FirstOrDefault();
                if (orderExtend != null)
                {
                    PendingOrderExtend oldOrderExtend = oldData.OrderExtends?.FirstOrDefault();
                    var changeOrderExtend = buildChangeOrderExtend(actionItem, orderExtend, oldOrderExtend);
                    if (changeOrderExtend.Length > 0)
                    {
                        sb.Append(changeOrderExtend);
                    }
                }
                if (sb.Length > 2)
                {
                    sb.Remove(sb.Length - 2, 2);
                }

                var desc = sb.ToString();
                logList.ForEach(i => i.OptDesc = desc);
            });
        }
        
        /// <summary>
        /// Joins the action's own description with the member, whole-order remark and product
        /// changes. Each non-empty change part is followed by "; ". The ActionDescription is
        /// appended with no separator of its own.
        /// </summary>
        private string buildChangeOrderExtend(ActionItem actionItem, PendingOrderExtend orderExtend, PendingOrderExtend oldOrderExtend)
        {
            StringBuilder sb = new StringBuilder();
            if (!actionItem.ActionDescription.IsNullOrWhiteSpace())
            {
                sb.Append(actionItem.ActionDescription);
            }
            if (orderExtend != null)
            {
                var changeCustomer = buildChangeCustomer(actionItem, orderExtend.Order, oldOrderExtend?.Order);
                if (changeCustomer.Length > 0)
                {
                    sb.Append(changeCustomer).Append("; ");
                }

                var changeRemark = buildChangeRemark(orderExtend.Order, oldOrderExtend?.Order);
                if (changeRemark.Length > 0)
                {
                    sb.Append(changeRemark).Append("; ");
                }

                var changeProduct = buildChangeProduct(orderExtend, oldOrderExtend);
                if (changeProduct.Length > 0)
                {
                    sb.Append(changeProduct).Append("; ");
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// A missing old status counts as 0 people. For example, 4 before and 6 now gives "修改就餐人数:
        /// 6人", while an unchanged count gives an empty string.
        /// </summary>
        private string buildChangePeople(TableStatus status, TableStatus oldStatus)
        {
            int curPeopleCount = status.PeopleCount;
            int oldPeopleCount = oldStatus?.PeopleCount ?? 0;
            if (curPeopleCount == oldPeopleCount)
            {
                return String.Empty;
            }

            return $"修改就餐人数: {curPeopleCount}人";
        }

        
        /// <summary>
        /// Both a status and a client order are needed for a log to get text. The items part is
        /// added only when the order has items.
        /// </summary>
        public void addPendingOrderByAppointmentOptLog(AsyncUserToken token, ActionItem actionItem,
            ChangeTableStatusAndPendingOrderSimpleDto syncData)
        {
            optLogs(token, actionItem, syncData, logList =>
            {
                foreach (TableOptLog log in logList)
                {
                    if (log.TableStatusUid == 0) continue;
                    TableStatus tableStatus = syncData.TableStatuses?.FirstOrDefault(i => i.Uid == log.TableStatusUid);
                    if (tableStatus == null) continue;
                    PendingOrderExtend orderExtend = syncData.OrderExtends?.FirstOrDefault(i => i.Order.TableStatusUid == log.TableStatusUid);
                    if (orderExtend == null || orderExtend.Order == null) continue;
                    StringBuilder sb = new StringBuilder();
                    sb.Append(buildKaiTaiDesc(tableStatus));
                    if (orderExtend.Items != null && orderExtend.Items.Count() > 0)
                    {
                        sb.Append(". 内容: ").Append(buildProductDesc(orderExtend, true));
                    }

                    log.OptDesc = sb.ToString();
                }
            });
        }
        
        /// <summary>
        /// The source table comes from fromData's first status. The destination is the first status
        /// in syncData whose Uid differs from it. The same move text is then set on every log.
        /// </summary>
        public void huanTaiAndModifyPendingOrderOptLog(AsyncUserToken token, ActionItem actionItem,
            ChangeTableStatusAndPendingOrderSimpleDto syncData, ChangeTableStatusAndPendingOrderSimpleDto fromData)
        {
            optLogs(token, actionItem, syncData, logList =>
            {
                TableStatus fromTableStatus = fromData.TableStatuses?.FirstOrDefault();
                if (fromTableStatus == null) return;
                TableStatus toTableStatus = syncData.TableStatuses.FirstOrDefault(i => i.Uid != fromTableStatus.Uid);
                if (toTableStatus == null) return;
                var optDesc = buildHuanTaiDesc(token.UserId, fromTableStatus.TableUid, toTableStatus.TableUid);
                logList.ForEach(i => i.OptDesc = optDesc);
            });
        }

        /// <summary>
        /// The text is the people count of the first status, plus the first order's items with
        /// remarks when there are any. The same text is given to every log.
        /// </summary>
        public void kaiTaiAndAddPendingOrderOptLog(AsyncUserToken token, ActionItem actionItem,
            ChangeTableStatusAndPendingOrderSimpleDto syncData)
        {
            optLogs(token, actionItem, syncData, logList =>
            {
                TableStatus tableStatus = syncData.TableStatuses.FirstOrDefault();
                if (tableStatus == null) return;
                StringBuilder sb = new StringBuilder();
                sb.Append(buildKaiTaiDesc(tableStatus));
                PendingOrderExtend orderExtend = syncData.OrderExtends.FirstOrDefault();
                if (orderExtend != null && orderExtend.Items != null && orderExtend.Items.Count() > 0)
                {
                    sb.Append(". 内容: ").Append(buildProductDesc(orderExtend, true));
                }

                var desc = sb.ToString();
                logList.ForEach(i => i.OptDesc = desc);
            });
        }

        /// <summary>
        /// A result might read "&lt;ActionDescription&gt;. 就餐人数4人. 内容: A x2; B x1". The
        /// people-count part is added only when the status is at RowVersion 1.
        /// </summary>
        public void dianDanAndShouYinOptLog(AsyncUserToken token, ActionItem actionItem,
            ChangeTableStatusAndPendingOrderSimpleDto syncData)
        {
            optLogs(token, actionItem, syncData, logList =>
            {
                TableStatus tableStatus = syncData.TableStatuses?.FirstOrDefault();
                if (tableStatus == null) return;
                StringBuilder sb = new StringBuilder();
                
                if (!String.IsNullOrEmpty (actionItem.ActionDescription))
                {
                    sb.Append(actionItem.ActionDescription).Append(". ");
                }

                //开台打单
                if (tableStatus.RowVersion == 1)
                {
                    sb.Append(buildKaiTaiDesc(tableStatus));   
                }
                //其他操作加菜打单收银
                PendingOrderExtend orderExtend = syncData.OrderExtends?.FirstOrDefault();
                if (orderExtend != null && orderExtend.Items != null && orderExtend.Items.Count() > 0)
                {
                    // The ". " separator is added only when something precedes it, so a lone
                    // product list starts directly with "内容: ".
                    if (sb.Length > 0) sb.Append(". ");
                    sb.Append("内容: ").Append(buildProductDesc(orderExtend, true));
                }

                var desc = sb.ToString();
                logList.ForEach(i => i.OptDesc = desc);
            });
        }

        /// <summary>
        /// oldFromDto is the source order before the move. The destination status is the first in
        /// syncData whose Uid differs from the source order's table status.
        /// </summary>
        public void zhuanCaiOptLog(AsyncUserToken token, ActionItem actionItem,
            ChangeTableStatusAndPendingOrderSimpleDto syncData, ChangeTableStatusAndPendingOrderSimpleDto oldFromDto)
        {
            optLogs(token, actionItem, syncData, logList =>
            {
                PendingOrderExtend oldFromOrderExtend = oldFromDto.OrderExtends?.FirstOrDefault();
                if (oldFromOrderExtend == null||oldFromOrderExtend.Order==null) return;
                TableStatus toTableStatus = syncData.TableStatuses.FirstOrDefault(i => i.Uid != oldFromOrderExtend.Order.TableStatusUid);
                if (toTableStatus == null) return;
                var optDesc = buildZhuanTaiDesc(token.UserId, oldFromOrderExtend.Order.TableUid, toTableStatus.TableUid);
                // Finds the source order as it stands after the move. It may be null, in which
                // case every old item counts as moved.
                PendingOrderExtend orderExtend = syncData.OrderExtends.FirstOrDefault(i => i.Order.TableStatusUid == oldFromOrderExtend.Order.TableStatusUid);
                var zhuanCai = buildZhuanCaiProduct(orderExtend, oldFromOrderExtend);
                if (zhuanCai.Length > 0)
                {
                    optDesc += $", 内容: {zhuanCai}";
                }

                logList.ForEach(i => i.OptDesc = optDesc);
            });
        }

        /// <summary>
        /// Shares its lookup with buildHuanTaiDesc and differs only in the verb. A table whose name
        /// is not found appears as an empty string.
        /// </summary>
        private string buildZhuanTaiDesc(int userId, long oldTableUid, long newTableUid)
        {
            //加载桌台名称
            Dictionary<long, string> tableNames = getTableName(userId, new List<long>() { oldTableUid, newTableUid });
            tableNames.TryGetValue(oldTableUid, out string fromTableName);
            tableNames.TryGetValue(newTableUid, out string toTableName);
            return $"从{fromTableName}转到{toTableName}";
        }
        
        /// <summary>
        /// Computes old minus current quantities per product for the source order. For example, old
        /// {A:3, B:1} and current {A:1} give {A:2, B:1}, which are the moved items. Names come from
        /// both item sets, and remarks are not shown.
        /// </summary>
        private string buildZhuanCaiProduct(PendingOrderExtend orderExtend, PendingOrderExtend oldOrderExtend)
        {
            // 获取订单和原订单的产品数量字典
            Dictionary<long, decimal> oldProductQtyDict = groupProductQty(oldOrderExtend?.Items);
            Dictionary<long, decimal> productQtyDict = groupProductQty(orderExtend?.Items);
            Dictionary<long, decimal> remainProductQtyDict = remainProductQty(oldProductQtyDict, productQtyDict);
            if (remainProductQtyDict.Count<=0) return string.Empty;
            Dictionary<long, string> productNameDict = getProductName(orderExtend?.Items, oldOrderExtend?.Items);
            return buildProductDesc(remainProductQtyDict, productNameDict, null);
        }
        
        public void confirmPendingOrderOptLog(AsyncUserToken token, ActionItem actionItem, ChangeTableStatusAndPendingOrderSimpleDto syncData)
        {
            // Uses the client's ActionDescription as the text for every log.
            SetOptLogsByClientOptDesc(token, actionItem, syncData);
        }

        public void deletePendingOrderOptLog(AsyncUserToken token, ActionItem actionItem, DeletePendingOrderRequestModel syncModel)
        {
            ChangeTableStatusAndPendingOrderSimpleDto syncData = new ChangeTableStatusAndPendingOrderSimpleDto();
            // Wrapping the single uid lets optLogs load the deleted order and its table status
            // like any other delete.
            syncData.DeletePendingOrderUIds = new List<long>() { syncModel.PendingOrderUid };

            optLogs(token, actionItem, syncData, logList =>
            {
                if (syncModel.Remark == null || syncModel.Remark.Length <= 0) return;
                var optDesc = "原因: " + syncModel.Remark;
                logList.ForEach(i => i.OptDesc = optDesc);
            });
        }

        /// <summary>
        /// Only the first client order is used. Each dish-status group lists the items whose uids
        /// appear in that group, for example "StatusName: A x1; B x2", with groups separated by ";
        /// ".
        /// </summary>
        public void modifyDishesStatusOptLog(AsyncUserToken token, ActionItem actionItem, Dictionary<DishesStatus, List<long>> dishesOrderItems, ChangeTableStatusAndPendingOrderSimpleDto syncData)
        {
            optLogs(token, actionItem, syncData, logList =>
            {
                PendingOrderExtend orderExtend = syncData.OrderExtends.FirstOrDefault();
                if (orderExtend == null || orderExtend.Items == null || orderExtend.Items.Count() <= 0) return;
                StringBuilder sb = new StringBuilder();
                foreach (KeyValuePair<DishesStatus, List<long>> dishesOrderItem in dishesOrderItems)
                {
                    // An item whose uid is in the group but absent from the order is simply not
                    // listed. A group with no matching items still writes its status name and ":
                    // ".
                    var items = orderExtend.Items.Where(i => dishesOrderItem.Value.Contains(i.Uid));
                    sb.Append(DishesStatusUtil.SwitchDishesStatusName(dishesOrderItem.Key)).Append(": ").Append(buildProductDesc(items));
                    sb.Append("; ");
                }
                if (sb.Length > 2) sb.Remove(sb.Length - 2, 2);
                var desc = sb.ToString();
                logList.ForEach(i => i.OptDesc = desc);
            });
        }

        public void savePaymentStatusOptLog(AsyncUserToken token, ActionItem actionItem, ChangeTableStatusAndPendingOrderSimpleDto syncData,
            ChangeTableStatusAndPendingOrderSimpleDto oldDto)
        {
            // Without oldDto the text is only the fixed payment phrase. With oldDto, the order
            // diff is appended after "; ".
            optLogs(token, actionItem, syncData, logList =>
            {
                var optDesc = "操作并记录支付方式";
                if (oldDto != null)
                {
                    PendingOrderExtend orderExtend = syncData.OrderExtends.FirstOrDefault();
                    PendingOrderExtend oldOrderExtend = oldDto.OrderExtends.FirstOrDefault();
                    var changeOrderExtend = buildChangeOrderExtend(actionItem, orderExtend, oldOrderExtend);
                    if (changeOrderExtend.Length > 0)
                    {
                        optDesc += "; " + changeOrderExtend;
                    }    
                }

                logList.ForEach(i => i.OptDesc = optDesc);
            });
        }

        public void addPendingOrderOptLog(AsyncUserToken token, ActionItem actionItem,
            ChangeTableStatusAndPendingOrderSimpleDto syncData, ChangeTableStatusAndPendingOrderSimpleDto oldData)
        {
            optLogs(token, actionItem, syncData, logList =>
            {
                StringBuilder sb = new StringBuilder();
                PendingOrderExtend orderExtend = syncData.OrderExtends.FirstOrDefault();
                // For these two action types the whole item list, with remarks, is written instead
                // of a diff. When orderExtend is null the text stays empty.
                if (actionItem.ActionType == (int)ClientActionType.AddPendingOrder ||
                    actionItem.ActionType == (int)ClientActionType.OrderPlaced)
                {
                    sb.Append(buildProductDesc(orderExtend, true));
                }
                else if (orderExtend != null)
                {
                    PendingOrderExtend oldOrderExtend = oldData?.OrderExtends?.FirstOrDefault();
                    var changeOrderExtend = buildChangeOrderExtend(actionItem, orderExtend, oldOrderExtend);
                    if (changeOrderExtend.Length > 0)
                    {
                        sb.Append(changeOrderExtend);
                    }

                    if (sb.Length > 2)
                    {
                        sb.Remove(sb.Length - 2, 2);
                    }
                }

                var desc = sb.ToString();
                logList.ForEach(i => i.OptDesc = desc);
            });
        }
        
        public void addPendingOrderPayment(AsyncUserToken token, ActionItem actionItem, ChangeTableStatusAndPendingOrderSimpleDto syncData)
        {
            // Text is written only for the PendingOrder_PayReceipt action type when an order is
            // present. Any other type leaves an empty description on every log.
            optLogs(token, actionItem, syncData, logList =>
            {
                StringBuilder sb = new StringBuilder();
                PendingOrderExtend orderExtend = syncData.OrderExtends?.FirstOrDefault();
                if (orderExtend != null && actionItem.ActionType == (int)ClientActionType.PendingOrder_PayReceipt)
                {
                    //fort_receipt,fort_refund
                    sb.Append(actionItem.ActionType == (int)ClientActionType.PendingOrder_PayReceipt?"收款":"退款");
                }

                var desc = sb.ToString();
                logList.ForEach(i => i.OptDesc = desc);
            });
        }

        /// <summary>
        /// Equal remarks, including both null, produce nothing. A new remark that is null or empty
        /// produces the removal text, so null before and "" now also yields "删除整单备注".
        /// </summary>
        private string buildChangeRemark(PendingOrder order, PendingOrder oldOrderd)
        {
            string remark = order?.Remark;
            string oldRemark = oldOrderd?.Remark;
            if (remark == oldRemark) return String.Empty;
            if (remark == null || remark.Length <= 0)
            {
                return $"删除整单备注";
            }

            return $"修改整单备注：{remark}";
        }

        private string buildChangeCustomer(ActionItem actionItem, PendingOrder order, PendingOrder oldOrderd)
        {
            // When the action's own description already mentions selecting or cancelling a member,
            // no member text is added, so the change is not stated twice.
            if (!actionItem.ActionDescription.IsNullOrWhiteSpace() &&
                (actionItem.ActionDescription.Contains("选中会员") ||
                 actionItem.ActionDescription.Contains("取消会员")))
            {
                return String.Empty;
            }

            // A missing order counts as customer 0. For example, 0 to 5 is an addition, 5 to 0 is
            // a cancellation, and 5 to 7 is a modification.
            long customerUid = order?.CustomerUid ?? 0;
            long oldCustomerUid = oldOrderd?.CustomerUid ?? 0;
            if (customerUid == oldCustomerUid) return String.Empty;
            if (customerUid == 0 && oldCustomerUid != 0)
            {
                return "取消会员";
            }

            if (customerUid != 0 && oldCustomerUid == 0)
            {
                return "新增会员";
            }

            return $"修改会员";
        }

        /// <summary>
        /// Adds and removals are computed as two one-sided differences of the summed quantities.
        /// For example, new {A:3, B:1} against old {A:1, C:2} gives added {A:2, B:1} and removed
        /// {C:2}. The two parts are joined with "。".
        /// </summary>
        private string buildChangeProduct(PendingOrderExtend orderExtend, PendingOrderExtend oldOrderExtend)
        {
            // 获取订单和原订单的产品数量字典
            Dictionary<long, decimal> productQtyDict = groupProductQty(orderExtend?.Items);
            Dictionary<long, decimal> oldProductQtyDict = groupProductQty(oldOrderExtend?.Items);
            // 获取产品名称字典
            Dictionary<long, string> productNameDict = getProductName(orderExtend?.Items, oldOrderExtend?.Items);
            // 获取产品备注字典
            Dictionary<long, List<string>> productRemarkDict = groupProductRemark(orderExtend?.Items);
            Dictionary<long, List<string>> oldProductRemarkDict = groupProductRemark(oldOrderExtend?.Items);
            //获取新增减的备注
            Dictionary<long, List<string>> addRemarks = remainProductRemark(productRemarkDict, oldProductRemarkDict);
            
            StringBuilder desc = new StringBuilder();
            Dictionary<long, decimal> addProductQtyDict = remainProductQty(productQtyDict, oldProductQtyDict);
            if (addProductQtyDict.Count() > 0)
            {
                desc.Append("加菜内容: ").Append(buildProductDesc(addProductQtyDict, productNameDict, addRemarks));
            }

            Dictionary<long, decimal> reduceProductQtyDict = remainProductQty(oldProductQtyDict, productQtyDict); //变化的减量
            if (reduceProductQtyDict.Count() > 0)
            {
                if (desc.Length > 0)
                {
                    desc.Append("。");
                }

                desc.Append("退菜内容: ").Append(buildProductDesc(reduceProductQtyDict, productNameDict, null));
            }

            return desc.ToString();
        }
        /// <summary>
        /// For each product in remarkDict, the full current remark list is kept when the product is
        /// absent from compareDict or has at least one remark not found there. For example, current
        /// {P:[r1, r2]} against old {P:[r1]} gives {P:[r1, r2]}, while [r1, r1] against [r1] gives
        /// nothing.
        /// </summary>
        private Dictionary<long, List<string>> remainProductRemark(Dictionary<long, List<string>> remarkDict,
            Dictionary<long, List<string>> compareDict)
        {
            var newDict = new Dictionary<long,List<string>>();
            foreach (var item in remarkDict)
            {
                if (compareDict.TryGetValue(item.Key, out var compareRemark))
                {
                    List<string> newRemark = new List<string>();
                    foreach (string remark in item.Value)
                    {
                        if (compareRemark.Contains(remark)) continue;
                        //将在remarkDict中有，在compareDict没有的备注值添加到新字典里面
                        newRemark.Add(remark);
                    }
                    //有新增的备注，将完整的备注记录添加到新字典里面，因为要判断这一项重要的菜要不要打印
                    if (newRemark.Count>0) newDict[item.Key] = new List<string>(item.Value);
                }
                else
                {
                    //将在remarkDict中有，在compareDict没有备注记录添加到新字典里面
                    newDict[item.Key] = new List<string>(item.Value);
                }
            }

            return newDict;
        }

        /// <summary>
        /// Items with a null or empty Remark are skipped, so a product whose items all lack remarks
        /// has no entry. Items of the same product add their remarks in item order.
        /// </summary>
        private Dictionary<long, List<string>> groupProductRemark(IEnumerable<PendingOrderItem> items)
        {
            Dictionary<long, List<string>> dict = new Dictionary<long, List<string>>();
            if (items == null) return dict;
            foreach (PendingOrderItem item in items)
            {
                if (item.Remark == null || item.Remark.Length <= 0) continue;
                if (!dict.TryGetValue(item.ProductUid, out var list))
                {
                    list = new List<string>();
                    dict[item.ProductUid] = list;
                }

                list.Add(item.Remark);
            }

            return dict;
        }

        /// <summary>
        /// A null order yields an empty string instead of reaching the list overload.
        /// </summary>
        private string buildProductDesc(PendingOrderExtend orderExtend, bool showRemark = false)
        {
            if (orderExtend == null) return String.Empty;
            return buildProductDesc(orderExtend.Items, showRemark);
        }

        /// <summary>
        /// Each item becomes "name xqty", plus ",remark" when showRemark is set and the remark is
        /// not blank. Items are joined by "; ", for example "A x2,r1; B x1".
        /// </summary>
        private string buildProductDesc(IEnumerable<PendingOrderItem> orderItems, bool showRemark = false)
        {
            if (orderItems == null || orderItems.Count() <= 0) return String.Empty;
            StringBuilder sb = new StringBuilder();
            foreach (PendingOrderItem orderItem in orderItems)
            {
                sb.Append(orderItem.ProductName).Append(" x")
                    .Append(formatQty(orderItem.Quantity));
                if (showRemark)
                {
                    // The blank check trims the remark, but the untrimmed text is what is
                    // appended.
                    if (orderItem.Remark != null && orderItem.Remark.Trim().Length > 0)
                    {
                        sb.Append(",").Append(orderItem.Remark);   
                    }
                }
                sb.Append("; ");
            }

            // Drops the "; " left after the last item.
            if (sb.Length > 2) sb.Remove(sb.Length - 2, 2);
            return sb.ToString();
        }

        /// <summary>
        /// Quantities are per product and already summed. A product with no known name is left out
        /// of the text entirely.
        /// </summary>
        private string buildProductDesc(Dictionary<long, decimal> productQtyDict, Dictionary<long, string> productNameDict, Dictionary<long, List<string>> addRemarks)
        {
            if (productQtyDict.Count <= 0) return string.Empty;
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<long, decimal> kv in productQtyDict)
            {
                if (!productNameDict.TryGetValue(kv.Key, out string productName))
                    continue;
                sb.Append(productName).Append(" x").Append(formatQty(kv.Value));
                // addRemarks may be null. Callers pass null when remarks should not be shown.
                if (addRemarks != null&&addRemarks.TryGetValue(kv.Key, out var remarks))
                {
                    foreach (string remark in remarks)
                    {
                        sb.Append(",").Append(remark);
                    }
                }
                sb.Append("; ");
            }
            if (sb.Length > 2) sb.Remove(sb.Length - 2, 2);
            return sb.ToString();
        }

        /// <summary>
        /// Trailing zeros are trimmed only when the text holds a '.', so integers keep their zeros.
        /// For example, 2.500 gives "2.5", 3.00 gives "3", and 10 stays "10".
        /// </summary>
        private string formatQty(decimal qty)
        {
            string text = qty.ToString();
            return text.Contains(".") ? text.TrimEnd('0').TrimEnd('.') : text;
        }

        /// <summary>
        /// Names from oldItems are written last, so for a product in both sets the old item's name
        /// is kept.
        /// </summary>
        private Dictionary<long, string> getProductName(IEnumerable<PendingOrderItem> items,
            IEnumerable<PendingOrderItem> oldItems)
        {
            Dictionary<long, string> productDict = new Dictionary<long, string>();
            if (items != null)
            {
                foreach (PendingOrderItem item in items)
                {
                    productDict[item.ProductUid] = item.ProductName;
                }
            }

            if (oldItems != null)
            {
                foreach (PendingOrderItem item in oldItems)
                {
                    productDict[item.ProductUid] = item.ProductName;
                }
            }

            return productDict;
        }

        /// <summary>
        /// For each product in productQtyDict, it keeps the amount by which it exceeds compareDict,
        /// with a missing product counting as 0. Zero and negative differences are dropped; for
        /// example, {A:3, B:1} against {A:5} gives {B:1}.
        /// </summary>
        private Dictionary<long, decimal> remainProductQty(Dictionary<long, decimal> productQtyDict,
            Dictionary<long, decimal> compareDict)
        {
            Dictionary<long, decimal> remainDict = new Dictionary<long, decimal>();
            // 遍历订单的产品
            foreach (KeyValuePair<long, decimal> kv in productQtyDict)
            {
                decimal remainQty = kv.Value;
                // 如果原订单中存在该产品
                if (compareDict.TryGetValue(kv.Key, out var oldQty))
                {
                    // 计算差量
                    remainQty = remainQty - oldQty;
                }
                // 如果产品存在新增
                if (remainQty > 0)
                {
                    // 将差量添加到字典中
                    remainDict[kv.Key] = remainQty;
                }
            }

            return remainDict;
        }

        /// <summary>
        /// Sums quantities per ProductUid across items. For example, two items of A with 1 and 2
        /// give {A:3}. A null list gives an empty dictionary.
        /// </summary>
        private Dictionary<long, decimal> groupProductQty(IEnumerable<PendingOrderItem> items)
        {
            // 定义产品和数量的字典
            Dictionary<long, decimal> productQtyDict = new Dictionary<long, decimal>();
            if (items == null) return productQtyDict;
            //进行产品数量统计
            foreach (var item in items)
            {
                if (!productQtyDict.TryGetValue(item.ProductUid, out var productQty))
                {
                    productQty = 0;
                }

                productQtyDict[item.ProductUid] = productQty + item.Quantity;
            }

            return productQtyDict;
        }
        
        /// <summary>
        /// Builds logs straight from the orders, without optLogs or a template. Each log's request
        /// time is the order's UpdatedDateTime, so batchAdd's CostTime measures the time from that
        /// update to now. There is no catch here, so insert errors reach the caller.
        /// </summary>
        public void confirmPendingOrderOptLog(int userId, ChangeTableStatusAndPendingOrderSimpleDto syncData)
        {
            if (syncData.OrderExtends == null||!syncData.OrderExtends.Any()) return;
            List<TableOptLog> logList = new List<TableOptLog>();
            foreach (var orderExtend in syncData.OrderExtends)
            {
                PendingOrder order = orderExtend.Order;
                logList.Add(new TableOptLog()
                {
                    UserId = order.UserId,
                    TableUid = order.TableUid,
                    TableStatusUid = order.TableStatusUid,
                    PendingOrderUid = order.Uid,
                    RowVersion = order.RowVersion,
                    Command = (int)TcpMessageConstant.COMMAND_CHANGE_TABLE_STATUS_BY_CLIENT,
                    ActionCode = (int)ClientActionType.CompletedPendingOrder,
                    RequestDateTime = order.UpdatedDateTime,
                    OptDeviceId = order.UpdatedBy,
                    OptPlatform = (int)Platform.HOST,
                    OptDesc = "订单完成，系统补偿处理"
                });
                
            }
            batchAdd(userId, logList);
        }
        
        public void batchModifyTableStatusOptLog(AsyncUserToken token, ActionItem actionItem,
            ChangeTableStatusAndPendingOrderSimpleDto syncData)
        {
            SetOptLogsByClientOptDesc(token, actionItem, syncData);
        }
        
        public void modifyTableStatusOptLog(AsyncUserToken token, ActionItem actionItem,
            ChangeTableStatusAndPendingOrderSimpleDto syncData)
        {
            SetOptLogsByClientOptDesc(token, actionItem, syncData);
        }

        /// <summary>
        /// The client-supplied ActionDescription, which may be null, becomes the text of every log.
        /// </summary>
        public void SetOptLogsByClientOptDesc(AsyncUserToken token, ActionItem actionItem, ChangeTableStatusAndPendingOrderSimpleDto syncData)
        {
            optLogs(token, actionItem, syncData, logList =>
            {
                var optDesc = actionItem.ActionDescription;
                logList.ForEach(i => i.OptDesc = optDesc);
            });
        }

        public void cancelLorroDorOptLog(AsyncUserToken token, ActionItem actionItem,
            ChangeTableStatusAndPendingOrderSimpleDto syncData)
        {
            optLogs(token, actionItem, syncData, logList =>
            {
                // Lists the names of all tables in the payload's statuses, in status order and
                // including repeats.
                List<long> tableUids = syncData.TableStatuses.Select(i => i.TableUid).ToList();
                var optDesc = $"{buildTableNameDesc(token.UserId, tableUids)}被取消联台";
                logList.ForEach(i => i.OptDesc = optDesc);
            });
        }

        public void lorroDorOptLog(AsyncUserToken token, ActionItem actionItem,
            ChangeTableStatusAndPendingOrderSimpleDto syncData)
        {
            optLogs(token, actionItem, syncData, logList =>
            {
                var optDesc = buildLorroDorOptDesc(token.UserId, syncData);
                logList.ForEach(i => i.OptDesc = optDesc);
            });
        }

        /// <summary>
        /// Splits the payload's statuses by whether their MarkNo equals the first config's MarkNo.
        /// For example, with config M1, T1 and T2 marked M1 and T3 marked otherwise, the text is
        /// "T1name, T2name联台; T3name被取消联台".
        /// </summary>
        private string buildLorroDorOptDesc(int userId, ChangeTableStatusAndPendingOrderSimpleDto syncData)
        {
            LorroDorConfig lorroDorConfig = syncData.LorroDorConfigs.FirstOrDefault();
            List<long> curTableUids = new List<long>();
            List<long> cancelTableUids = new List<long>();
            foreach (TableStatus tableStatus in syncData.TableStatuses)
            {
                // With no config, lorroDorConfig?.MarkNo is null, so statuses are matched against
                // null.
                if (tableStatus.MarkNo == lorroDorConfig?.MarkNo)
                {
                    // Several statuses can share a table, so table uids are de-duplicated while
                    // keeping first-seen order.
                    if (!curTableUids.Contains(tableStatus.TableUid))
                    {
                        curTableUids.Add(tableStatus.TableUid);
                    }    
                }
                else
                {
                    if (!cancelTableUids.Contains(tableStatus.TableUid))
                    {
                        cancelTableUids.Add(tableStatus.TableUid);
                    }    
                }
                
            }

            var lorroDorStr = $"{buildTableNameDesc(userId, curTableUids)}联台";
            // The cancelled part is appended only when some table did not match the config.
            if (cancelTableUids.Count > 0)
            {
                var qxlorroDor = $"{buildTableNameDesc(userId, cancelTableUids)}被取消联台";
                lorroDorStr += $"; {qxlorroDor}";
            }

            return lorroDorStr;
        }

        /// <summary>
        /// Names are looked up once for the whole list and written in the list's order. An unknown
        /// uid produces an empty name between separators.
        /// </summary>
        private string buildTableNameDesc(int userId, List<long> tableUids)
        {
            if (tableUids.Count <= 0) return String.Empty;
            Dictionary<long, string> tableNames = getTableName(userId, tableUids);
            StringBuilder sb = new StringBuilder();
            foreach (long tableUid in tableUids)
            {
                tableNames.TryGetValue(tableUid, out string tableName);
                sb.Append(tableName).Append(", ");
            }

            if (sb.Length > 2) sb.Remove(sb.Length - 2, 2);
            return sb.ToString();
        }

        public void huanTaiOptLog(AsyncUserToken token, ActionItem actionItem, ChangeTableStatusAndPendingOrderSimpleDto syncData)
        {
            optLogs(token, actionItem, syncData, logList =>
            {
                // FirstOrDefault gives 0 when the list is empty, and the lookup for uid 0 then
                // leaves that name empty.
                long oldTableUid = syncData.TableUids.FirstOrDefault();
                long newTableUid = syncData.TableStatuses.Select(i => i.TableUid).FirstOrDefault();
                var optDesc = buildHuanTaiDesc(token.UserId, oldTableUid, newTableUid);
                logList.ForEach(i => i.OptDesc = optDesc);
            });
        }

        /// <summary>
        /// Both uids are looked up in one repository call. An unknown uid leaves its name as null,
        /// which interpolates as an empty string.
        /// </summary>
        private string buildHuanTaiDesc(int userId, long oldTableUid, long newTableUid)
        {
            //加载桌台名称
            Dictionary<long, string> tableNames = getTableName(userId, new List<long>() { oldTableUid, newTableUid });
            tableNames.TryGetValue(oldTableUid, out string fromTableName);
            tableNames.TryGetValue(newTableUid, out string toTableName);
            return $"从{fromTableName}换到{toTableName}";
        }

        public void cheTaiOptLog(AsyncUserToken token, ActionItem actionItem,
            ChangeTableStatusAndPendingOrderSimpleDto syncData)
        {
            optLogs(token, actionItem, syncData, logList =>
            {
            });
        }

        public void fuTaiOptLog(AsyncUserToken token, ActionItem actionItem,
            ChangeTableStatusAndPendingOrderSimpleDto syncData)
        {
            optLogs(token, actionItem, syncData, logList =>
            {
            });
        }

        

        /// <summary>
        /// Every log gets the people count of the first status in the payload.
        /// </summary>
        public void kaiTaiOptLog(AsyncUserToken token, ActionItem actionItem,
            ChangeTableStatusAndPendingOrderSimpleDto syncData)
        {
            optLogs(token, actionItem, syncData, logList =>
            {
                TableStatus tableStatus = syncData.TableStatuses.FirstOrDefault();
                var optDesc = buildKaiTaiDesc(tableStatus);
                logList.ForEach(i => i.OptDesc = optDesc);
            });
        }
        
        /// <summary>
        /// Writes a single row through Add with the given table and status, bypassing the status
        /// and order collection. The text depends on whether the action type is UnLockTable.
        /// </summary>
        public void unlockTableStatusOptLog(AsyncUserToken token, ActionItem actionItem, long tableUid,long tableStatusUid)
        {
            var data = initLog(token, actionItem);
            data.TableUid = tableUid;
            data.TableStatusUid = tableStatusUid;
            data.OptDesc = actionItem.ActionType == (int)ClientActionType.UnLockTable ? "解锁桌台":"授权桌台";
            // Insert errors are logged and not rethrown, so the lock or unlock flow carries on.
            try
            {
                Add(data);
            }
            catch (Exception ex)
            {
                //写日志
                LoggerFactory.GetLogger().Error($"【主分机】UserId:{token.UserId},Action:{actionItem.ActionType}.请求设备:{token.DeviceId},异常.", ex);
            }
        }
        
        public void lockTableStatusOptLog(AsyncUserToken token, ActionItem actionItem,TableStatusLock statusLock)
        {
            var data = initLog(token, actionItem);
            data.TableUid = statusLock.TableUid;
            data.TableStatusUid = statusLock.TableStatusUid;
            data.OptDesc ="锁住桌台";
            try
            {
                Add(data);
            }
            catch (Exception ex)
            {
                //写日志
                LoggerFactory.GetLogger().Error($"【主分机】UserId:{token.UserId},Action:{actionItem.ActionType}.请求设备:{token.DeviceId},异常.", ex);
            }
        }

        public void selfServicePrePayAutoClear(AsyncUserToken token, ActionItem actionItem,
            SelfServicePrePayAutoClearRequestModel reqModel)
        {
            // A request without a table uid writes no log.
            if (reqModel.TableUid == 0)
            {
                return;
            }

            try
            {
                var data = initLog(token, actionItem);
                data.TableUid = reqModel.TableUid;
                // Only the table uid is set; TableStatusUid and PendingOrderUid keep their
                // defaults.
                data.OptDesc = actionItem.ActionDescription;
                Add(data);
            }
            catch (Exception ex)
            {
                //写日志
                LoggerFactory.GetLogger().Error($"【主分机】UserId:{token.UserId},Action:{actionItem.ActionType}.请求设备:{token.DeviceId},响应内容:{reqModel.ToJson()},异常.", ex);
            }
        }

        /// <summary>
        /// "就餐人数6人"
        /// </summary>
        /// <param name="tableStatus"></param>
        /// <returns></returns>
        private string buildKaiTaiDesc(TableStatus tableStatus)
        {
            return $"就餐人数{tableStatus.PeopleCount}人";
        }
        
        /// <summary>
        /// 初始化需记录数据
        /// </summary>
        /// <param name="token"></param>
        /// <param name="actionItem"></param>
        /// <returns></returns>
        private TableOptLog initLog(AsyncUserToken token, ActionItem actionItem)
        {
            TableOptLog data = new TableOptLog();
            data.UserId = token.UserId;
            data.Command = (int)TcpMessageConstant.COMMAND_CHANGE_TABLE_STATUS_BY_CLIENT;
            data.ActionCode = actionItem.ActionType;
            // When there is no current call-stack context, TraceId stays null.
            data.TraceId = CallStackContext.current?.GetTraceIdWithInit();
            data.RequestDateTime = actionItem.TimeStamp;
            data.OptDeviceId = actionItem.FromDeviceId;
            data.OptCashierUid = actionItem.CashierUid;
            data.OptDeviceVer = token.ClientVersionName;
            data.OptPlatform = token.Platform;
            var details = actionItem.ActionDetailItems;
            // ChangeContext stays unset when the action has no detail items, which avoids
            // compressing an empty collection.
            if (details != null && details.Count() > 0)
            {
                data.ChangeContext = CompressionHelper.CompressObject(details);
            }
            return data;
        }

        /// <summary>
        /// An empty message writes nothing. This path has no catch, so an insert error reaches the
        /// caller.
        /// </summary>
        public void OpenSelfServiceOrder(AsyncUserToken token, ActionItem actionItem, string msg)
        {
            if (String.IsNullOrEmpty(msg))
                return;
            var data = initLog(token, actionItem);
            data.OptDesc = msg;
            Add(data);
        }

        /// <summary>
        /// The repository is resolved from the container on every call. The method is virtual, so
        /// the name lookup can be replaced in a subclass.
        /// </summary>
        public virtual Dictionary<long, string> getTableName(int userId, List<long> tableUids)
        {
            var restaurantTableRepository = ObjectsContainer.GetObject<IRestaurantTableRepository>(false);
            return restaurantTableRepository.GetTableName(userId, tableUids);
        }
    }
}
