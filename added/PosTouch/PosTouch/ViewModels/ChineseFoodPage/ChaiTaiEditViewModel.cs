/*
 * Backs the split-table window. The area-table picker reports taps to SelectTable, which keeps at
 * most one table checked. ConfirmCommand then checks that a table is picked and in use, and asks
 * for the cashier's split right. After that it builds a new table state on the same table with
 * CreateSplitStatus and sends it to the host as the split action. On success it refreshes the
 * picker and sets the window's result to true; on failure it shows a message and the window stays
 * open.
 */
using System;
using System.Collections.Generic;
using PeltaLin;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.HostExtension;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.HostExtension.Objects;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.UIKit.Controls;
using PosTouch.ViewModels.Auth;
using PosTouch.ViewModels.ChineseFoodPage.AreaManager;
using PosTouch.Views;
using TableStatus = PeltaLin.Domain.Objects.TableStatus;

namespace PosTouch.ViewModels.ChineseFoodPage
{
    /// <summary>
    /// The split-table window (拆台, ChaiTaiEditWindow): a table in use is picked in the area-table picker
    /// and, confirmed (behind the ChaiTai cashier right), a second party is opened on it: a new table state
    /// of its own (its own mark), sent to the host as the split action (ActionCodes.ChaiTai).
    /// </summary>
    public class ChaiTaiEditViewModel : Bindable
    {
        /// <summary>
        /// Set by whoever opens the window; both commands check it for null before touching it.
        /// </summary>
        public WindowEx ChaiTaiEditWindow;

        private TableSelectViewModel selectedTable;

        public ChaiTaiEditViewModel()
        {
            Title = "拆台".Localize();
            // The picker calls SelectTable for each tap and allows only one checked table.
            SelectViewModel = new AreaTableSelectViewModel(SelectTable, AreaTableSelectEntry.ChaiTai);
            SelectViewModel.IsSingleChecked = true;
            SelectViewModel.InitData();
        }

        public AreaTableSelectViewModel SelectViewModel { get; set; }

        public string Title { get; set; }

        /// <summary>The table picked.</summary>
        public TableSelectViewModel SelectedTable
        {
            get => selectedTable;
            private set
            {
                selectedTable = value;
                RaiseNotifyPropertyChanged(nameof(SelectedTable));
            }
        }

        /// <summary>Picks the table (picking it again unpicks it).</summary>
        public void SelectTable(TableSelectViewModel tableSelectViewModel)
        {
            // A tap without a table behind it is ignored and changes nothing.
            if (tableSelectViewModel == null || tableSelectViewModel.CurrentTable == null)
            {
                return;
            }
            if (SelectedTable != null)
            {
                SelectedTable.IsChecked = false;
            }
            if (SelectedTable == tableSelectViewModel)
            {
                SelectedTable = null;
                SelectViewModel.SetSelectedTableStatusUid(null);
                return;
            }
            tableSelectViewModel.IsChecked = true;
            SelectedTable = tableSelectViewModel;
            SelectViewModel.SetSelectedTableStatusUid(tableSelectViewModel.Status?.Uid);
        }

        /// <summary>The new party's table state on the table picked.</summary>
        internal static TableStatus CreateSplitStatus(RestaurantTable table, long cashierUid, int userId)
        {
            var status = new TableStatus
            {
                Uid = UIdGenerator.CreateNew(),
                UserId = userId,
                RegionUid = table.RestaurantAreaUId,
                TableUid = table.UId,
                PeopleCount = 1,
                CashierUid = cashierUid,
                OpenTableCashierUid = cashierUid,
                Status = TableInStatus.Ordered,
                CreatedDateTime = DateTime.Now,
                UpdatedDateTime = DateTime.Now
            };
            status.GroupUid = status.Uid;
            status.MarkNo = status.Uid.ToString();
            return status;
        }

        /// <summary>
        /// A new command on every read. It sets the result to false before closing the window.
        /// </summary>
        public IViewCommand CloseCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    if (ChaiTaiEditWindow != null)
                    {
                        ChaiTaiEditWindow.DialogResult = false;
                        ChaiTaiEditWindow.Close();
                    }
                });
            }
        }

        /// <summary>
        /// The checks run in a fixed order: a table must be picked, it must already have a state
        /// (an open table), and only then is the cashier asked to authenticate.
        /// </summary>
        public IViewCommand ConfirmCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    var messageController = InstanceFactory.Current.GetInstance<IMessageController>();
                    var table = SelectedTable;
                    if (table == null || table.CurrentTable == null)
                    {
                        messageController.Alert("请先选择需要拆台的桌台！".Localize());
                        return;
                    }
                    if (table.Status == null)
                    {
                        messageController.Alert("当前桌台未开台，请直接开台！".Localize());
                        return;
                    }
                    if (!Authenticator.CashierAuthentication(true, ChineseFoodTableActionAuthHelper.CreateChaiTaiVerify()))
                    {
                        return;
                    }
                    // A missing cashier gives cashier uid 0, and a missing account gives user id
                    // 0. The account's UserId string goes through Convert.ToInt32, which throws on
                    // text that is not a number.
                    var status = CreateSplitStatus(table.CurrentTable, SecurityContext.Cashier?.UId ?? 0L, Convert.ToInt32(SecurityContext.Account?.UserId ?? "0"));
                    var request = new ChangeTableStatusAndPendingOrderSimpleDto
                    {
                        TableUids = new List<long> { table.CurrentTable.UId },
                        TableStatuses = new List<TableStatus> { status }
                    };
                    string errorMsg;
                    // Only a positive host reply refreshes the picker and sets the window's result
                    // to true. A failure shows the host's message, or a default text when there is
                    // none.
                    if (BaseClientAction.SendAndWaitResponse(ActionCodes.ChaiTai, request, out errorMsg, new ActionRequestCallbackData()))
                    {
                        SelectViewModel.TableRefresh();
                        if (ChaiTaiEditWindow != null)
                        {
                            ChaiTaiEditWindow.DialogResult = true;
                        }
                    }
                    else
                    {
                        messageController.Alert(string.IsNullOrEmpty(errorMsg) ? "拆台失败".Localize() : errorMsg);
                    }
                });
            }
        }
    }
}
