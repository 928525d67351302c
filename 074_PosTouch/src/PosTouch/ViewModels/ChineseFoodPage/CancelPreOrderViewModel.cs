/*
 * Drives a dialog for cancelling the pre-settlement state of dining tables. Clicking a table
 * through the embedded AreaTableSelectViewModel toggles its check state and adds or removes its
 * status uid, and the summary text is refreshed after each change. ConfirmCommand reads the
 * selected uids, loads their table statuses, asks for confirmation, clears each status's pre-order
 * ticket flag and sends them as one batch request. The window reference must be set by the caller
 * for the close, dialog-ownership and result handling to reach the window.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.HostExtension.Objects;
using PeltaLin.UIKit.Controls;
using PosTouch.ViewModels.ChineseFoodPage.AreaManager;
using PosTouch.Views;
using System.Collections.Generic;
using System.Linq;
using static PeltaLin.LocalizeExtensions;

namespace PosTouch.ViewModels.ChineseFoodPage
{
    public class CancelPreOrderViewModel : Bindable
    {
        /// <summary>
        /// Set from outside after construction; while it is null, both commands skip their window
        /// steps.
        /// </summary>
        public WindowEx CancelPreOrderWindow;

        public AreaTableSelectViewModel SelectViewModel { get; set; }

        public CancelPreOrderViewModel()
        {
            Title = "取消预结".Localize();
            // Passes SelectTable as the click callback, so each table click on the selection view
            // comes back through this view model.
            SelectViewModel = new AreaTableSelectViewModel(SelectTable, AreaTableSelectEntry.CancelPreOrder);
            SelectViewModel.InitData();
        }

        public string Title { get; set; }

        /// <summary>
        /// Selecting the same table twice unchecks it again, so the uid is added on the first click
        /// and removed on the second.
        /// </summary>
        public void SelectTable(TableSelectViewModel tableSelectViewModel)
        {
            if (tableSelectViewModel == null)
            {
                return;
            }

            // 切换选中状态
            tableSelectViewModel.IsChecked = !tableSelectViewModel.IsChecked;
            // A table with no status records uid 0, so the add and remove calls still run for it.
            long tableStatusUid = tableSelectViewModel.Status?.Uid ?? 0L;
            if (tableSelectViewModel.IsChecked)
            {
                SelectViewModel.AddTableStatusUid(tableStatusUid);
            }
            else
            {
                SelectViewModel.RemoveTableStatusUid(tableStatusUid);
            }
            // The summary shows a count read from SelectViewModel, so it has to be re-raised by
            // hand after each toggle.
            RaiseNotifyPropertyChanged(nameof(SummaryInfo));
        }

        public string SummaryInfo
        {
            get
            {
                return string.Format("共选择 {0} 张桌台", SelectViewModel.GetSelectedTableStatusCount());
            }
        }

        public IViewCommand CloseCommand
        {
            get
            {
                return new ActionCommand((obj) =>
                {
                    if (CancelPreOrderWindow != null)
                    {
                        CancelPreOrderWindow.DialogResult = false;
                        CancelPreOrderWindow.Close();
                    }
                });
            }
        }

        public IViewCommand ConfirmCommand
        {
            get
            {
                return new ActionCommand((obj) =>
                {
                    var messageController = InstanceFactory.Current.GetInstance<IMessageController>();
                    // Works from the selection kept in SelectViewModel, not from the view's check
                    // states.
                    List<long> tableStatusUids = SelectViewModel.GetSelectedTableStatuses();
                    if (tableStatusUids == null || tableStatusUids.Count == 0)
                    {
                        messageController.Alert("请先选择需要取消预结的桌台！".Localize());
                        return;
                    }
                    var tableStatusRepository = InstanceFactory.Current.GetInstance<ITableStatusRepository>();
                    var tableStatus = tableStatusRepository.GetTableStatusByUids(tableStatusUids); // 查询所选择的桌台状态
                    // Stops if none of the chosen uids map to a stored status. The prompt below
                    // still counts uids, not found statuses.
                    if (tableStatus == null || tableStatus.Count() == 0)
                    {
                        messageController.Alert("桌台数据异常，请确认！".Localize());
                        return;
                    }
                    // 确认是否取消
                    string messageString = string.Format("将选中的{0}张桌台取消预结状态？".Localize(), tableStatusUids.Count);
                    messageController.SetOwner(CancelPreOrderWindow);
                    // The cancel label is passed before the confirm label, and the result decides
                    // what happens next.
                    var messageResult = messageController.OKCancel(messageString, "", "取消".Localize(), "确定".Localize(), "Theme.MultiOptionsMessageBoxWindowPage.Style3");
                    // An OK result ends the command with nothing changed. Any other result goes on
                    // to clear the flag and send the batch.
                    if (messageResult == MessageBoxResult.OK)
                    {
                        return;
                    }
                    // 修改桌台状态
                    foreach (var ts in tableStatus)
                    {
                        // The statuses are changed in memory before sending. A failed send leaves
                        // these objects changed.
                        ts.SetIsPrintPreOrderTicket(false);
                    }
                    BatchModifyTableStatusRequestModel batchModifyTableStatusRequestModel = new BatchModifyTableStatusRequestModel()
                    {
                        Statuses = tableStatus.ToList(),
                        Description = string.Format("取消预结".Localize())
                    };
                    string errorMsg = "";
                    // Sends the whole batch under request code 1008 and blocks until the reply
                    // arrives. On failure the returned error text is shown as is.
                    if (BaseClientAction.SendAndWaitResponse(1008, batchModifyTableStatusRequestModel, out errorMsg, new ActionRequestCallbackData()))
                    {
                        messageController.Alert("取消预结成功".Localize());
                        if (CancelPreOrderWindow != null)
                        {
                            // Only success sets a true result. A failure leaves the window open so
                            // the user can retry or close.
                            CancelPreOrderWindow.DialogResult = true;
                        }
                    }
                    else
                    {
                        messageController.Alert(errorMsg);
                    }
                });
            }
        }
    }
}
