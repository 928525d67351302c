/*
 * Starts and runs the host's periodic background work for one user, kept in a single shared
 * instance. Init stores the user id and client version, then starts three long-running loops:
 * table-state sync every 30 seconds, product-unit cache refresh every 5 minutes, and table
 * operation log upload every 60 seconds. The sync and upload loops do work only while offline sync
 * is open for the user, and they stop once IsStopUpdate becomes true. Static flags make each loop
 * start once per process, and all loops read the instance's userId field on every pass.
 */
using Newtonsoft.Json;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.HostExtension;
using PeltaLin.HostExtension.Communication.Common;
using PeltaLin.HostExtension.DataServices;
using PeltaLin.HostExtension.Objects;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TableStatus = PeltaLin.Domain.Objects.TableStatus;
using TableInStatusUtil = PeltaLin.Domain.Objects.TableInStatusUtil;
using ICacheable = PeltaLin.Domain.Repositories.ICacheable;

namespace PeltaLin.HostService.ViewModels
{
    /// <summary>
    /// 核心业务后台任务管理类
    /// </summary>
    public class TaskManager : IBaseServices
    {
        /// <summary>
        /// Read by the loops on each pass, not copied when they start, so a later Init call changes
        /// the user they query.
        /// </summary>
        private int userId;

        /// <summary>
        /// Sent with every log upload batch.
        /// </summary>
        private string clientVersionName;

        /// <summary>
        /// Change cut-off passed to GetTableStatusDatas on the incremental path; it stays null
        /// until that path has run once.
        /// </summary>
        private DateTime? syncDateTime;

        /// <summary>
        /// 是否终止更新
        /// </summary>
        public bool IsStopUpdate { get; set; }

        /// <summary>
        /// 批量同步全量bool
        /// </summary>
        private bool isFullData = true;

        /// <summary>
        /// 刷新缓存开关
        /// </summary>
        private bool isRefreshCache = true;

        /// <summary>
        /// Created eagerly; the start-once flags below are static, so Init on any instance still
        /// starts each loop at most once.
        /// </summary>
        private static TaskManager current = new TaskManager();

        /// <summary>
        /// 获取实例
        /// </summary>
        /// <returns></returns>
        public static TaskManager GetInstance()
        {
            return current;
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public void Init(int userId)
        {
            // Assigned before the loops start so that their first pass already queries this user.
            this.userId = userId;
            clientVersionName = PosClientContext.ApplicationFullVersion;

            BatchUpdateTableState();
            RefreshCache();
            BatchUpdateTableOptLog();
        }

        //批量上传桌台操作记录
        #region 批量上传桌台操作记录
        private static bool hasTableOptLog = false;
        /// <summary>
        /// Uploads table operation logs in time windows, keeping a persisted checkpoint as the
        /// window's lower bound; later calls return at the flag check.
        /// </summary>
        private void BatchUpdateTableOptLog()
        {
            if (hasTableOptLog)
            {
                return;
            }
            hasTableOptLog = true;

            TableOptLogService tableOptLogService = new TableOptLogService();
            // Resolved once and reused by every pass of the loop.
            ConnModeTool connModeTool = ObjectsContainer.GetObject<ConnModeTool>(false);
            Task.Factory.StartNew(() =>
            {
                while (!IsStopUpdate)
                {
                    var isOpenOfflineSync = connModeTool.IsOpenOfflineSync(userId,true);
                    if (isOpenOfflineSync)
                    {
                        try
                        {
                            var pageIndex = 1;
                            var pageSize = 100;
                            DateTime timeNow = DateTime.Now;
                            DateTime lastTime = GetLogLastTime();
                            // Caps the window at 2 hours: with a checkpoint of 09:00 and a current
                            // time of 12:00, 11:00 < 12:00, so uploading starts from 10:00.
                            if (lastTime.AddHours(2) < timeNow)
                            {
                                lastTime = timeNow.AddHours(-2);
                            }
                            // Pages through the window 100 records at a time; with 250 logs, pages
                            // 1 and 2 return 100 each and page 3 returns 50, which ends the loop.
                            while (true)
                            {
                                var logs = tableOptLogService.GetList(userId, lastTime, timeNow, pageIndex, pageSize);
                                if (logs.Count > 0)
                                {
                                    bool isSuccess = BatchUpdateTableOptLog(logs);
                                    if (!isSuccess)
                                    {
                                        // On a failed upload the end of the window is moved back
                                        // to the first record of the failed page, so the saved
                                        // checkpoint makes the next round retry from there.
                                        timeNow = logs.First().CreateDateTime;
                                        break;
                                    }
                                }
                                if (logs.Count < pageSize)
                                {
                                    break;
                                }
                                else
                                {
                                    pageIndex++;
                                }
                            }
                            // The checkpoint is saved after success and after failure; an
                            // exception skips this, so the next round reuses the old checkpoint.
                            SaveLogLastTime(timeNow);
                        }
                        catch (Exception ex)
                        {
                            LoggerFactory.GetLogger().Error("批量上传桌台操作记录异常！", ex);
                        }
                    }
                    // Sleeps even while offline sync is closed, so the check runs once a minute.
                    Thread.Sleep(60000);
                }
            }, TaskCreationOptions.LongRunning);
        }

        /// <summary>
        /// Posts one page with the client version, using a 30-second timeout; returns true only for
        /// a Success status, and a thrown exception is logged and yields false.
        /// </summary>
        private bool BatchUpdateTableOptLog(List<TableOptLog> logs)
        {
            string message = string.Empty;
            bool isSucc = false;
            var sendData = new TableOptLogRequestModel()
            {
                clientVersion = clientVersionName,
                tableOptLogs = logs
            };
            try
            {
                TableOptLogService tableOptLogService = new TableOptLogService();
                ApiResult res = this.DoJavaApiRequest<TableOptLogRequestModel, ApiResult>("/peltalin-api2/pos/v1/hangOrderLog/batchUpload", sendData, 30000);
                isSucc = res.Status == ResponseStatus.Success;
                if (isSucc)
                {
                    LoggerFactory.GetLogger().Info(string.Format(LocalizeExtensions.Localize("批量上传桌台操作记录成功，本次上传数据：{0}"), JsonHelper.ToJson(sendData, null)));
                }
                else
                {
                    LoggerFactory.GetLogger().Error(string.Format(LocalizeExtensions.Localize("批量上传桌台操作记录失败：{0}"), res.GetMessage()));
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().Error(message, ex);
            }
            return isSucc;
        }

        /// <summary>
        /// 批量上传桌台操作记录最后时间
        /// </summary>
        /// <param name="lastDateTime"></param>
        private void SaveLogLastTime(DateTime lastDateTime)
        {
            SystemSettingClientService settingService = new SystemSettingClientService();
            // Stored as ticks.
            settingService.UpdateLogLastTime(lastDateTime.Ticks);
        }

        /// <summary>
        /// 批量上传桌台操作记录最后时间
        /// </summary>
        private DateTime GetLogLastTime()
        {
            SystemSettingClientService settingService = new SystemSettingClientService();
            return settingService.GetLogLastTimeByInit();
        }
        #endregion

        //批量修改桌台状态
        #region 批量修改桌台状态
        private static bool hasTableMonitor = false;
        /// <summary>
        /// 批量修改桌台状态
        /// </summary>
        private void BatchUpdateTableState()
        {
            // Same start-once guard as the log upload loop.
            if (hasTableMonitor)
            {
                return;
            }
            hasTableMonitor = true;
            ConnModeTool connModeTool = ObjectsContainer.GetObject<ConnModeTool>(false);
            var orderService = ObjectsContainer.GetObject<IHangOrderService>(false);
            Task.Factory.StartNew(() =>
            {
                while (!IsStopUpdate)
                {
                    var isOpenOfflineSync = connModeTool.IsOpenOfflineSync(userId,true);
                    if (isOpenOfflineSync)
                    {
                        try
                        {
                            bool isSucc = true;
                            List<TableStatusData> tableStatusDatas;
                            //第一次开启服务同步全部数据,若无数据再一次同步完成后则不进行同步全部数据
                            if (isFullData)
                            {
                                // Full snapshot path: it requests statuses with no cut-off.
                                tableStatusDatas = GetTableStatusDatas(null);
                                // An empty snapshot is sent once and then skipped until data
                                // appears. If round 1 is empty, it is sent and the flag becomes
                                // true; round 2 is also empty, so it is skipped and isSucc stays
                                // true; round 3 has three tables, so they are sent and the flag
                                // becomes false.
                                if (!isHasSentEmptyData || tableStatusDatas.Count > 0)
                                {
                                    isSucc = orderService.BatchUpdateTable(tableStatusDatas, isFullData);
                                    isHasSentEmptyData = tableStatusDatas.Count <= 0;
                                }
                            }
                            //非第一次开启服务同步变更数据
                            else
                            {
                                // Captured before the query so that changes made while the query
                                // runs fall into the next window.
                                DateTime timeNow = DateTime.Now;
                                tableStatusDatas = GetTableStatusDatas(syncDateTime);
                                if (tableStatusDatas.Count > 0)
                                {
                                    isSucc = orderService.BatchUpdateTable(tableStatusDatas, isFullData);
                                }
                                // Advanced even when BatchUpdateTable returns false; an exception
                                // skips this, so the same window is queried again.
                                syncDateTime = timeNow;
                            }
                            // Also reached when nothing was sent, since isSucc starts true.
                            if (isSucc)
                            {
                                LoggerFactory.GetLogger().Info(string.Format(LocalizeExtensions.Localize("批量同步桌台数据成功。本次同步数据：{0}"), JsonHelper.ToJson(tableStatusDatas, null)));
                            }
                            else
                            {
                                LoggerFactory.GetLogger().Error(string.Format(LocalizeExtensions.Localize("批量同步桌台数据失败。本次同步数据：{0}"), JsonHelper.ToJson(tableStatusDatas, null)));
                            }
                        }
                        catch (Exception ex)
                        {
                            LoggerFactory.GetLogger().Error(LocalizeExtensions.Localize("批量同步桌台数据异常！"), ex);
                        }
                    }
                    Thread.Sleep(30000);
                }
            }, TaskCreationOptions.LongRunning);
        }

        private static bool isHasSentEmptyData = false;
        /// <summary>
        /// Merges table statuses with pending-order totals keyed by status Uid. The result covers
        /// the statuses changed since the cut-off, plus the tables whose pending orders changed
        /// without a status change.
        /// </summary>
        private List<TableStatusData> GetTableStatusDatas(DateTime? update)
        {
            List<TableStatusData> tableStatusDatas = new List<TableStatusData>();
            TableStatusService tableStatusService = new TableStatusService();
            var tableStatuses = tableStatusService.GetTableStatusCores(userId, update, null);

            PendingOrderService pendingOrderService = new PendingOrderService();
            var pendingOrderDic = pendingOrderService.GetTotalAmountByUserId(userId, update);
            var ontableIdsInCache = tableStatuses.Select(i => i.Uid).ToList();
            //挂单中过滤出不存在于桌台状态列表的桌台
            var NotExistIds = new List<long>();
            foreach (var item in pendingOrderDic)
            {
                if (!ontableIdsInCache.Contains(item.Key))
                {
                    NotExistIds.Add(item.Key);
                }
            }
            if (NotExistIds.Count > 0)
            {
                // Fetches those extra tables by id with no cut-off, so a table whose order total
                // changed is still reported.
                tableStatuses.AddRange(tableStatusService.GetTableStatusCores(userId, null, NotExistIds));
            }

            if (tableStatuses.Count() > 0)
            {
                foreach (TableStatus tableStatus in tableStatuses)
                {
                    TableStatusData tableStatusData;
                    // Deleted statuses are reported as a Normal table with zero people and zero
                    // amount.
                    if (tableStatus.Del)
                    {
                        tableStatusData = new TableStatusData()
                        {
                            peopleCount = 0,
                            tableNo = tableStatus.TableUid.ToString(),
                            tableState = TableInStatusUtil.GetTableState(TableInStatus.Normal),
                            totalAmount = decimal.Zero
                        };
                    }
                    else
                    {
                        decimal totalAmount = 0;
                        // Leaves totalAmount at 0 when the table has no pending order.
                        pendingOrderDic.TryGetValue(tableStatus.Uid, out totalAmount);
                        tableStatusData = new TableStatusData()
                        {
                            peopleCount = tableStatus.PeopleCount,
                            tableNo = tableStatus.TableUid.ToString(),
                            tableState = TableInStatusUtil.GetTableState(tableStatus.Status),
                            totalAmount = totalAmount
                        };
                    }
                    tableStatusDatas.Add(tableStatusData);
                }
                return tableStatusDatas;
            }
            else
            {
                return tableStatusDatas;
            }
        }
        #endregion

        //刷新缓存
        private static bool hasRefreshCache = false;
        /// <summary>
        /// 定时刷新缓存
        /// </summary>
        private void RefreshCache()
        {
            // Start-once guard; the loop below runs on isRefreshCache, so setting IsStopUpdate
            // does not stop it.
            if (hasRefreshCache)
            {
                return;
            }
            hasRefreshCache = true;

            Task.Factory.StartNew(() =>
            {
                while (isRefreshCache)
                {
                    try
                    {
                        //修改单位缓存
                        var productUnitEntityRepository = ObjectsContainer.GetObject<IProductUnitRepository>(false);
                        ((ICacheable)productUnitEntityRepository).RefreshCache("");
                    }
                    catch (Exception e)
                    {
                        LoggerFactory.GetLogger().Error(LocalizeExtensions.Localize("定时刷新缓存异常！"), e);
                    }

                    // Waits 5 minutes between refreshes.
                    Thread.Sleep(300000);
                }
            }, TaskCreationOptions.LongRunning);
        }
    }
}
