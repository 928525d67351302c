/*
 * After a cashier logs in, this asks a policy whether to run a full data sync and records the
 * pending flag and last login time in system settings. It then shows a sync progress dialog on the
 * UI thread and records the outcome. A static flag guarded by a lock stops overlapping runs.
 * Settings reads and policy writes happen inside the lock, while the dialog runs outside it.
 * Success clears the pending flag and stores the success time; failure or an exception leaves the
 * flag set so the next login tries again.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Threading;
using PeltaLin.UIKit.Controls;
using System;
using System.Globalization;
using System.Windows.Threading;

namespace PeltaLin.SystemModule.Settings
{
    /// <summary>
    /// 收银员登录成功后的自动全选数据同步服务。
    /// </summary>
    public static class AutoFullDataSyncService
    {
        /// <summary>
        /// Guards isExecuting so that only one call at a time gets past the busy check.
        /// </summary>
        private static readonly object ExecuteLocker = new object();
        private static bool isExecuting;
        private const string DateTimeFormat = "yyyy-MM-dd HH:mm:ss";
        /// <summary>
        /// Pending is stored as the string "1" and cleared as "0"; any other stored value,
        /// including a missing one, reads as not pending.
        /// </summary>
        private const string PendingValue = "1";
        private const string NotPendingValue = "0";
        private const string PendingRemark = "自动全选数据同步是否待执行";
        private const string LastCashierLoginTimeRemark = "上次收银员成功登录时间";
        private const string LastSuccessTimeRemark = "自动全选数据同步最后成功时间";

        public static void ExecuteAfterCashierLogin()
        {
            // Set only by the call that claimed isExecuting, so the finally block of a call that
            // returned early as busy does not clear another run's flag.
            bool executeFlagBegan = false;
            ISystemSettingRepository repository = null;
            bool canExecute = false;

            try
            {
                lock (ExecuteLocker)
                {
                    if (isExecuting)
                    {
                        return;
                    }

                    isExecuting = true;
                    executeFlagBegan = true;

                    repository = ObjectsContainer.GetObject<ISystemSettingRepository>(false);
                    DateTime currentLoginTime = DateTime.Now;

                    // A missing or malformed stored time becomes null, and the policy receives it
                    // that way.
                    DateTime? lastCashierLoginTime = ParseDateTime(repository.GetValue(SystemSettingKey.AutoFullDatasyncCashierLastlogintime, ""));
                    bool pending = repository.GetValue(SystemSettingKey.AutoFullDatasyncPending, "") == PendingValue;
                    AutoFullDataSyncDecision decision = AutoFullDataSyncPolicy.Evaluate(lastCashierLoginTime, pending, currentLoginTime);

                    // The pending flag is written before the dialog runs, so if the process stops
                    // mid-sync, the next login still sees it as pending.
                    if (decision.ShouldSetPendingBeforeSync)
                    {
                        repository.Set(SystemSettingKey.AutoFullDatasyncPending, PendingValue, PendingRemark);
                    }

                    if (decision.ShouldUpdateLastCashierLoginTime)
                    {
                        repository.Set(SystemSettingKey.AutoFullDatasyncCashierLastlogintime, FormatDateTime(currentLoginTime), LastCashierLoginTimeRemark);
                    }

                    canExecute = decision.ShouldSync;
                }

                // The dialog runs outside the lock, but isExecuting stays true until finally, so a
                // second login during the sync still returns early.
                if (!canExecute)
                {
                    return;
                }

                bool success = ShowAutoFullDataSyncProgress();
                if (success)
                {
                    repository.Set(SystemSettingKey.AutoFullDatasyncPending, NotPendingValue, PendingRemark);
                    repository.Set(SystemSettingKey.AutoFullDatasyncLastSuccessTime, FormatDateTime(DateTime.Now), LastSuccessTimeRemark);
                }
                else
                {
                    repository.Set(SystemSettingKey.AutoFullDatasyncPending, PendingValue, PendingRemark);
                    LoggerFactory.GetLogger().ErrorAsync("自动全选数据同步失败，下次收银员登录将继续同步。");
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("自动全选数据同步执行异常。", ex);
                // The repository local may still be null here if the failure came before it was
                // fetched, so TryMarkPending fetches its own.
                TryMarkPending();
            }
            finally
            {
                if (executeFlagBegan)
                {
                    lock (ExecuteLocker)
                    {
                        isExecuting = false;
                    }
                }
            }
        }

        /// <summary>
        /// Returns true only when the progress page's DialogResult is OK; result is written inside
        /// the UI-thread delegate and read after OnUiThread returns.
        /// </summary>
        private static bool ShowAutoFullDataSyncProgress()
        {
            bool result = false;
            ThreadManager.OnUiThread(() =>
            {
                DataSyncSelectorViewModel viewModel = new DataSyncSelectorViewModel
                {
                    FullChecked = true,
                    SuppressManualDataReport = true
                };
                DataSyncProgressPage page = new DataSyncProgressPage
                {
                    DataContext = viewModel
                };

                NavigationWindowService.ShowDialogWindow(page);
                result = page.DialogResult == MessageBoxResult.OK;
            }, false, DispatcherPriority.Background);

            return result;
        }

        private static DateTime? ParseDateTime(string value)
        {
            DateTime result;
            // Only text in exactly the "yyyy-MM-dd HH:mm:ss" form written by FormatDateTime
            // parses; the empty default gives null.
            if (DateTime.TryParseExact(value, DateTimeFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out result))
            {
                return result;
            }

            return null;
        }

        private static string FormatDateTime(DateTime value)
        {
            return value.ToString(DateTimeFormat, CultureInfo.InvariantCulture);
        }

        private static void TryMarkPending()
        {
            // Any error is swallowed, because this runs inside the caller's catch block and must
            // not throw from there.
            try
            {
                ISystemSettingRepository repository = ObjectsContainer.GetObject<ISystemSettingRepository>(false);
                repository.Set(SystemSettingKey.AutoFullDatasyncPending, PendingValue, PendingRemark);
            }
            catch
            {
            }
        }
    }
}
