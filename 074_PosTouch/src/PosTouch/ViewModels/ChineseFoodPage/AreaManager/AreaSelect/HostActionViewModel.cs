/*
 * Backs a dialog that acts on one restaurant table through the host service: syncing the table's
 * data from the host, deleting it there, or force-unlocking it. The table model arrives in the
 * constructor and is kept for the object's life. The dialog window is attached later through
 * SetWindow and is only used for closing. Four lazily built commands bind the dialog buttons to
 * private methods. Each method checks its preconditions, reports a click event, and ends with a
 * message box showing the outcome. After the host accepts a delete, clearing also removes matching
 * online hang-order records.
 */
using PeltaLin;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.HostExtension.Objects.RequestDatas;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.UIKit.Controls;
using PosTouch.ViewModels.ChineseFoodPage.AreaSelect;
using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace PosTouch.ViewModels.ChineseFoodPage.AreaManager.AreaSelect
{
    /// <summary>
    /// 主机操作对话框视图模型
    /// </summary>
    public class HostActionViewModel : Bindable
    {
        /// <summary>
        /// Set once by the constructor and never reassigned, so after construction it is never
        /// null.
        /// </summary>
        private TableItemModel _table;
        /// <summary>
        /// Stays null until SetWindow is called; until then CloseWindow does nothing.
        /// </summary>
        private WindowEx _window;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="table">桌台数据模型</param>
        public HostActionViewModel(TableItemModel table)
        {
            // Fails fast so a dialog model is never built without a table.
            if (table == null)
            {
                throw new ArgumentNullException("table");
            }
            _table = table;
        }

        /// <summary>
        /// 设置窗口引用
        /// </summary>
        public void SetWindow(WindowEx window)
        {
            // Must be called before the cancel command can close anything; passing null detaches
            // the window again.
            _window = window;
        }

        /// <summary>
        /// 桌台名称
        /// </summary>
        public string TableName
        {
            get
            {
                return _table != null ? _table.DisplayName : null;
            }
        }

        /// <summary>
        /// 座位信息（堂号-桌台号）
        /// </summary>
        public string SeatInfo
        {
            get
            {
                return _table != null ? _table.SeatInfo : null;
            }
        }

        /// <summary>
        /// 桌台数据模型
        /// </summary>
        public TableItemModel Table
        {
            get
            {
                return _table;
            }
        }

        /// <summary>
        /// Backing fields for the commands, each created on first access of its property and then
        /// reused, so every binding gets the same instance.
        /// </summary>
        private IViewCommand _syncTableDataCommand;
        private IViewCommand _clearDataCommand;
        private IViewCommand _forceUnlockCommand;
        private IViewCommand _cancelCommand;

        /// <summary>
        /// 从主机同步桌台数据命令
        /// </summary>
        public IViewCommand SyncTableDataCommand
        {
            get
            {
                if (_syncTableDataCommand == null)
                {
                    // The command parameter is ignored; the action always works on the stored
                    // table.
                    _syncTableDataCommand = new ActionCommand((obj) =>
                    {
                        SyncTableData();
                    });
                }
                return _syncTableDataCommand;
            }
        }

        /// <summary>
        /// 清空桌台数据命令
        /// </summary>
        public IViewCommand ClearDataCommand
        {
            get
            {
                if (_clearDataCommand == null)
                {
                    _clearDataCommand = new ActionCommand((obj) =>
                    {
                        ClearData();
                    });
                }
                return _clearDataCommand;
            }
        }

        /// <summary>
        /// 强制解锁命令
        /// </summary>
        public IViewCommand ForceUnlockCommand
        {
            get
            {
                if (_forceUnlockCommand == null)
                {
                    _forceUnlockCommand = new ActionCommand((obj) =>
                    {
                        ForceUnlock();
                    });
                }
                return _forceUnlockCommand;
            }
        }

        /// <summary>
        /// 取消命令
        /// </summary>
        public IViewCommand CancelCommand
        {
            get
            {
                if (_cancelCommand == null)
                {
                    _cancelCommand = new ActionCommand((obj) =>
                    {
                        CloseWindow();
                    });
                }
                return _cancelCommand;
            }
        }

        /// <summary>
        /// 从主机同步桌台数据
        /// </summary>
        private void SyncTableData()
        {
            if (_table == null)
            {
                AppMessageBox.Show(PeltaLin.LocalizeExtensions.Localize("桌台信息不存在！"), FormStartPosition.CenterScreen);
                return;
            }

            // Checked before the worker runs because the request needs the user id converted to an
            // int.
            if (SecurityContext.Account == null || string.IsNullOrEmpty(SecurityContext.Account.UserId))
            {
                AppMessageBox.Show(PeltaLin.LocalizeExtensions.Localize("用户未登录，请重新登录！"), FormStartPosition.CenterScreen);
                return;
            }

            // Reported once per click, before the wait dialog, so the click is recorded even if
            // the sync later fails.
            DataReportServicesFactory.DataReportService.ReportValue(DataReportKey.CheckoutDataInDevice, PeltaLin.LocalizeExtensions.Localize("同步桌台数据=click"));

            // Runs the request under a blocking wait dialog; the boolean the lambda returns picks
            // the success or failure message below.
            if (WaitingWorkerThread.Lock(
                PeltaLin.LocalizeExtensions.Localize("系统设置"),
                PeltaLin.LocalizeExtensions.Localize("正在同步桌台数据，请等待！"),
                () =>
                {
                    // Convert.ToInt32 throws if UserId is not numeric text, e.g. "12" gives 12 but
                    // "a12" fails.
                    var request = new SyncHostDataRequestModel
                    {
                        tableUid = _table.Id,
                        userId = Convert.ToInt32(SecurityContext.Account.UserId),
                    };

                    string msg;
                    // The host's message text is discarded here; only the success flag matters for
                    // this action.
                    var result = BaseClientAction.Send(6001, request, out msg);

                    // The worker waits a further three seconds after the send whatever its result,
                    // so the wait dialog stays up at least that long.
                    Thread.Sleep(3000);
                    
                    return result;
                }))
            {
                AppMessageBox.Show(PeltaLin.LocalizeExtensions.Localize("同步桌台数据成功！"), FormStartPosition.CenterScreen);
            }
            else
            {
                AppMessageBox.Show(PeltaLin.LocalizeExtensions.Localize("同步桌台数据失败，请检查主机服务配置和网络环境是否正常！"), FormStartPosition.CenterScreen);
            }
        }

        /// <summary>
        /// 清空桌台数据
        /// </summary>
        private void ClearData()
        {
            if (_table == null)
            {
                AppMessageBox.Show(PeltaLin.LocalizeExtensions.Localize("桌台信息不存在！"), FormStartPosition.CenterScreen);
                return;
            }

            if (SecurityContext.Account == null || string.IsNullOrEmpty(SecurityContext.Account.UserId))
            {
                AppMessageBox.Show(PeltaLin.LocalizeExtensions.Localize("用户未登录，请重新登录！"), FormStartPosition.CenterScreen);
                return;
            }

            DataReportServicesFactory.DataReportService.ReportValue(DataReportKey.CheckoutDataInDevice, PeltaLin.LocalizeExtensions.Localize("清空桌台数据=click"));

            string confirmMsg = PeltaLin.LocalizeExtensions.Localize("确认删除桌台数据？");
            // Anything other than OK, including closing the dialog, abandons the delete before any
            // request is sent.
            if (AppMessageBox.Show(confirmMsg, PeltaLin.LocalizeExtensions.Localize("确认"), PeltaLin.LocalizeExtensions.Localize("取消")) != DialogResult.OK)
            {
                return;
            }

            var request = new DeleteHostDataRequestModel
            {
                tableUid = _table.Id,
                userId = SecurityContext.Account.UserIdInt,
            };

            string msg;
            // On failure the host's own message is shown instead of a fixed text, and local
            // hang-order cleanup is skipped.
            var result = BaseClientAction.Send(6002, request, out msg);
            if (!result)
            {
                AppMessageBox.Show(msg, FormStartPosition.CenterScreen);
                return;
            }

            // Cleanup is optional: without a registered service the method still reports success.
            var hangOrderService = InstanceFactory.Current.GetInstance<IHangOrderService>();
            if (hangOrderService != null)
            {
                // The query key is the table id followed by a semicolon, matching the
                // semicolon-separated format of tableNo.
                var hangOrderTemps = hangOrderService.QueryHangOrderTempByTableNo(_table.Id + ";");
                if (hangOrderTemps != null && hangOrderTemps.Any())
                {
                    foreach (var hangOrderTemp in hangOrderTemps)
                    {
                        if (hangOrderTemp == null || string.IsNullOrEmpty(hangOrderTemp.tableNo))
                            continue;

                        // Empty pieces are dropped, so a trailing separator does not count: "T1;"
                        // yields one entry while "T1;T2;" yields two.
                        var tableNos = hangOrderTemp.tableNo.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                        // Only records bound to exactly one table are removed; records listing
                        // several tables are left alone.
                        if (tableNos == null || tableNos.Count() != 1)
                        {
                            continue;
                        }

                        HangManager.RemoveHangorderInOnline(hangOrderTemp.uid, tableNos.FirstOrDefault(), true);
                        LoggerFactory.GetLogger().InfoAsync(string.Format(PeltaLin.LocalizeExtensions.Localize("删除线上挂单临时表hangordertemp数据,uid={0},tableNo={1}"), hangOrderTemp.uid, tableNos.FirstOrDefault()));
                    }
                }
            }

            // Shown whenever the host delete succeeded, regardless of how many local records were
            // removed.
            AppMessageBox.Show(PeltaLin.LocalizeExtensions.Localize("删除桌台数据成功！"), FormStartPosition.CenterScreen);
        }

        /// <summary>
        /// 强制解锁
        /// </summary>
        private void ForceUnlock()
        {
            if (_table == null)
            {
                AppMessageBox.Show(PeltaLin.LocalizeExtensions.Localize("桌台信息不存在！"), FormStartPosition.CenterScreen);
                return;
            }

            DataReportServicesFactory.DataReportService.ReportValue(DataReportKey.CheckoutDataInDevice, PeltaLin.LocalizeExtensions.Localize("强制解锁桌台=click"));

            string confirmMsg = PeltaLin.LocalizeExtensions.Localize("确认强制解锁该桌台？");
            if (AppMessageBox.Show(confirmMsg, PeltaLin.LocalizeExtensions.Localize("确认"), PeltaLin.LocalizeExtensions.Localize("取消")) != DialogResult.OK)
            {
                return;
            }

            // The repository lookup is made at click time; a missing registration ends the action
            // with a message.
            var tableStatusRepo = ObjectsContainer.GetObject<ITableStatusRepository>(false);
            if (tableStatusRepo == null)
            {
                AppMessageBox.Show(PeltaLin.LocalizeExtensions.Localize("获取桌台状态仓库失败！"), FormStartPosition.CenterScreen);
                return;
            }

            var tableStatus = tableStatusRepo.GetTableStatusByTableUid(_table.Id);
            // With no stored status a new one carrying only the table uid is built, so the unlock
            // is still attempted.
            if (tableStatus == null)
            {
                tableStatus = new TableStatus();
                tableStatus.TableUid = _table.Id;
            }

            // The boolean result alone decides which message is shown.
            if (OrderEditLockService.UnLockBoth(tableStatus, true))
            {
                AppMessageBox.Show(PeltaLin.LocalizeExtensions.Localize("强制解锁该桌台成功！"), FormStartPosition.CenterScreen);
            }
            else
            {
                AppMessageBox.Show(PeltaLin.LocalizeExtensions.Localize("强制解锁该桌台失败！"), FormStartPosition.CenterScreen);
            }
        }

        /// <summary>
        /// 关闭窗口
        /// </summary>
        private void CloseWindow()
        {
            if (_window != null)
            {
                // Setting DialogResult to false before closing tells whoever opened the dialog
                // that it was cancelled.
                _window.DialogResult = false;
                _window.Close();
            }
        }
    }
}
