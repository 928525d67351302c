/*
 * Sends table edit-lock and pay-lock requests to the host, each built from TableStatus rows tagged
 * with a lock code and stamped with the current cashier. The public lock, unlock and query calls
 * serialise on the shared LockLocalKey object and funnel into Send. Send returns false when the
 * send itself fails, after showing its message in a box, or when the host's ActionResponse carries
 * a non-zero Code. The class also starts a long-running loop that uploads paid orders through
 * PendingManager.
 */
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.HostExtension.Objects;
using PeltaLin.HostExtension.Actions;
using System.Windows;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin;
using PeltaLin.Infrastructure.Data.Log;
using System.Threading;
using System.Threading.Tasks;
using PeltaLin.HostExtension.Services;
using System.Windows.Forms;
using TableStatus = PeltaLin.Domain.Objects.TableStatus;

namespace PosTouch.ViewModels.ChineseFoodPage
{
    public static class OrderEditLockService
    {
        //编辑锁标志
        static string LockLocalKey = "LockLocalKey";
        /// <summary>
        /// Lock codes are written into each row's LockCode, and the batch unlock picks rows by this
        /// value.
        /// </summary>
        static int EditLockCode = 1;
        static int PayLockCode = 2;

        /// <summary>
        /// 任务队列
        /// </summary>
        static Task localLockTimer = null;

        /// <summary>
        /// Each row carries the lock code together with the table uid, its status uid and its row
        /// version.
        /// </summary>
        private static LocalTableRowModel BuildTableRowModel(int lockCode, TableStatus tableStatus)
        {
            return new LocalTableRowModel()
            {
                LockCode = lockCode,
                TableUid = tableStatus.TableUid,
                TableStatusUid = tableStatus.Uid,
                TableStatusRowVersion = tableStatus.RowVersion,
            };
        }

        /// <summary>构建携带当前操作员的锁请求。</summary>
        private static TableLockRequestModel BuildTableRequestModel(int lockCode, TableStatus tableStatus)
        {
            var model = BuildTableRowModel(lockCode, tableStatus);
            return new TableLockRequestModel()
            {
                CashierName = SecurityContext.Cashier.Name,
                CashierUid = SecurityContext.Cashier.UId,
                LockData = { model },
            };
        }

        /// <summary>
        /// Adds one row per status, in order; an empty sequence gives a request with no rows.
        /// </summary>
        private static TableLockRequestModel BuildTableRequestModel(
            int lockCode,
            IEnumerable<TableStatus> tableStatuss)
        {
            var model = new TableLockRequestModel()
            {
                CashierName = SecurityContext.Cashier.Name,
                CashierUid = SecurityContext.Cashier.UId,
            };
            foreach (var tableStatus in tableStatuss)
            {
                var rowData = BuildTableRowModel(lockCode, tableStatus);
                model.LockData.Add(rowData);
            }
            return model;
        }

        /// <summary>加锁</summary>
        public static bool Lock(TableStatus tableStatus)
        {
            var requestModel = BuildTableRequestModel(EditLockCode, tableStatus);
            // Holding LockLocalKey during Send keeps this request from overlapping with the other
            // lock calls in this class.
            lock (LockLocalKey)
            {
                return Send(7001, requestModel);
            }
        }

        /// <summary>解锁</summary>
        /// <param name="isForceUnlock">是否强制解锁</param>
        public static bool UnLock(TableStatus tableStatus, bool isForceUnlock = false)
        {
            // A null status is logged and reported as success, and no request is sent.
            if (tableStatus == null)
            {
                LoggerFactory.GetLogger().Error("UnLock解锁失败，tableStatus数据为空！".Localize());
                return true;
            }
            var requestModel = BuildTableRequestModel(EditLockCode, tableStatus);
            requestModel.IsForceUnlock = isForceUnlock;
            lock (LockLocalKey)
            {
                return Send(7002, requestModel);
            }
        }

        /// <summary>加锁</summary>
        public static bool LockPay(TableStatus tableStatus)
        {
            // Uses the pay lock code and its own action code; otherwise it works like Lock.
            var requestModel = BuildTableRequestModel(PayLockCode, tableStatus);
            lock (LockLocalKey)
            {
                return Send(7005, requestModel);
            }
        }

        /// <summary>解锁</summary>
        public static bool UnLockPay(TableStatus tableStatus)
        {
            // A null status is handled as in UnLock: logged, reported as success, nothing sent.
            if (tableStatus == null)
            {
                LoggerFactory.GetLogger().Error("UnLockPay解锁失败，tableStatus数据为空！".Localize());
                return true;
            }
            var requestModel = BuildTableRequestModel(PayLockCode, tableStatus);
            lock (LockLocalKey)
            {
                return Send(7006, requestModel);
            }
        }

        /// <summary>同时解除编辑锁和支付锁</summary>
        public static bool UnLockBoth(TableStatus tableStatus, bool isForceUnlock = false)
        {
            // Both requests are sent even when the edit unlock fails, and the result is false if
            // either one failed; the force flag applies to both.
            lock (LockLocalKey)
            {
                var result = true;

                // 解除编辑锁
                var editRequestModel = BuildTableRequestModel(EditLockCode, tableStatus);
                editRequestModel.IsForceUnlock = isForceUnlock;
                if (!Send(7002, editRequestModel))
                {
                    result = false;
                }

                // 解除支付锁
                var payRequestModel = BuildTableRequestModel(PayLockCode, tableStatus);
                payRequestModel.IsForceUnlock = isForceUnlock;
                if (!Send(7006, payRequestModel))
                {
                    result = false;
                }

                return result;
            }
        }

        /// <summary>
        /// Returns false when the host reports the table as locked, and otherwise returns the send
        /// result. Example: Code 0 with IsLock true gives false, while Code 0 with IsLock false
        /// gives true.
        /// </summary>
        public static bool QueryLockByPayOnline(TableStatus tableStatus)
        {
            var requestModel = BuildTableRequestModel(PayLockCode, tableStatus);
            lock (LockLocalKey)
            {
                ActionResponse response = null;
                var sendResult = Send(7007, requestModel, out response);
                // The response is also handed back when its Code was non-zero, so the lock flag is
                // checked in that case too.
                if (response != null)
                {
                    var lockInfo = response.NotifyData.ToObject<OrderEditLockResponseModel>();
                    if (lockInfo != null && lockInfo.IsLock)
                    {
                        return false;
                    }
                }
                return sendResult;
            }
        }

        /// <summary>发送锁定处理请求</summary>
        private static bool Send(int actionCode, object requestModel)
        {
            // If BaseClientAction.Send fails, its message is shown and false is returned before
            // any response is read. Otherwise BeginRequest is called, and an ActionResponse with a
            // non-zero Code turns the result false; without an ActionResponse the send result
            // stands.
            var requestCallbackData = new ActionRequestCallbackData();
            string msg;
            var boo = BaseClientAction.Send(actionCode, requestModel, out msg, requestCallbackData);
            if (!boo)
            {
                AppMessageBox.Show(msg, FormStartPosition.CenterScreen, null);
                return boo;
            }
            requestCallbackData.BeginRequest();
            if (requestCallbackData.ResponseData?.data != null && requestCallbackData.ResponseData.data is ActionResponse)
            {
                var response = (ActionResponse)requestCallbackData.ResponseData.data;
                if (response.Code != 0)
                {
                    msg = response.Message;
                    boo = false;
                }
            }
            return boo;
        }

        /// <summary>
        /// Follows the same flow as the other overload but also hands back the ActionResponse,
        /// including one with a non-zero Code. The response stays null if the send failed or no
        /// ActionResponse arrived.
        /// </summary>
        private static bool Send(int actionCode, object requestModel, out ActionResponse response)
        {
            response = null;
            var requestCallbackData = new ActionRequestCallbackData();
            string msg;
            var boo = BaseClientAction.Send(actionCode, requestModel, out msg, requestCallbackData);
            if (!boo)
            {
                AppMessageBox.Show(msg, FormStartPosition.CenterScreen, null);
                return boo;
            }
            requestCallbackData.BeginRequest();
            if (requestCallbackData.ResponseData?.data != null && requestCallbackData.ResponseData.data is ActionResponse)
            {
                var actionResponse = (ActionResponse)requestCallbackData.ResponseData.data;
                if (actionResponse.Code != 0)
                {
                    msg = actionResponse.Message;
                    boo = false;
                }
                response = actionResponse;
            }
            return boo;
        }

        public static void SetDisableUnlock(List<TableStatus> tableStatuss)
        {

        }

        /// <summary>桌台解除支付锁</summary>
        public static void UnlockWithEnable(TableStatus tableStatus)
        {
            // Releases only the pay lock for one table, and the Send result is not returned.
            var requestModel = BuildTableRequestModel(PayLockCode, tableStatus);

            lock (LockLocalKey)
            {
                Send(7006, requestModel);
            }
        }

        /// <summary>批量解除桌台的编辑锁和支付锁</summary>
        public static void UnlockWithEnable(List<TableStatus> tableStatuss)
        {
            var requestModel = BuildTableRequestModel(PayLockCode, tableStatuss);
            lock (LockLocalKey)
            {
                // Rows are built for both the edit lock code and the pay lock code, so each call
                // finds its matching rows.
                var items = requestModel.LockData.Cast<LocalTableRowModel>().ToList();
                // Edit rows are appended after the pay rows. Edit locks are then released before
                // pay locks, in two separate requests.
                items.AddRange(BuildTableRequestModel(EditLockCode, tableStatuss).LockData.Cast<LocalTableRowModel>());
                UnLockBoth(EditLockCode, 7002, items);
                UnLockBoth(PayLockCode, 7006, items);
            }
        }

        /// <summary>启动支付完成后同步挂单的轮询任务</summary>
        public static void InitLocalLock()
        {
            // Starts the loop only while no task is stored. It then runs forever on a long-running
            // task, sleeping 30 seconds before each paid-order upload.
            if (localLockTimer == null)
            {
                LoggerFactory.GetLogger().Info("【主分机】启动支付完成同步挂单轮询机制");
                localLockTimer = Task.Factory.StartNew(delegate
                {
                    while (true)
                    {
                        Thread.Sleep(30000);
                        PendingManager.Instance.UploadPaidOrder();
                    }
                }, TaskCreationOptions.LongRunning);
            }
        }

        /// <summary>
        /// Sends one request holding all rows whose LockCode matches. With no matching rows,
        /// nothing is sent and false is returned.
        /// </summary>
        private static bool UnLockBoth(int lockCode, int actionCode, List<LocalTableRowModel> needHostUnlockData)
        {
            var rows = needHostUnlockData.Where(i => i.LockCode == lockCode);
            if (!rows.Any()) return false;
            var requestModel = new TableLockRequestModel()
            {
                CashierName = SecurityContext.Cashier.Name,
                CashierUid = SecurityContext.Cashier.UId,
            };
            requestModel.LockData.AddRange(rows);
            return Send(actionCode, requestModel);
        }
    }
}
