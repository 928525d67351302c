/*
 * Shows a dialog listing the tables that share a mark number, lets the user choose the table that
 * keeps the deposit, and sends one request that updates the deposit and source data of every table
 * under that mark. CancelLorroDorCheckManager.SetDeposit creates the view model, and Init loads
 * the rows. Refresh reselects rows as the user picks them, and Confirm validates the choice and
 * stores SelectedTableStatusUid, which SetDeposit reads after the dialog closes. LorroDorTableUids
 * is shared by all of these steps: it decides preselection, grouped selection, and which tables
 * keep their source type and number.
 */
using PeltaLin;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.HostExtension.Objects;
using TableStatus = PeltaLin.Domain.Objects.TableStatus;
using PendingOrderExtend = PeltaLin.Domain.Objects.PendingOrderExtend;
using PeltaLin.Infrastructure;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using MessageBox = PeltaLin.UIKit.Controls.MessageBox;
using MessageBoxButton = PeltaLin.UIKit.Controls.MessageBoxButton;

namespace PosTouch.ViewModels.ChineseFoodPage.TableAction.LorroDor
{
    /// <summary>
    /// 连台-撤销连台确认页
    /// </summary>
    public class CancelLorroDorCheckViewModel : Bindable
    {
        /// <summary>
        /// 当前页面
        /// </summary>
        public WindowEx CancelLorroDorCheckWindow;

        /// <summary>
        /// Stays null when Init returns early, and Confirm checks for that null.
        /// </summary>
        private ObservableCollection<CancelLorroDorTableItemViewModel> tables;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="markNo"></param>
        /// <param name="deposit"></param>
        /// <param name="lorroDorTableUids"></param>
        public CancelLorroDorCheckViewModel(string markNo, decimal deposit, List<long> lorroDorTableUids = null)
        {
            // LorroDorTableUids must be set before Init, because Init uses it to decide which rows
            // start out selected.
            LorroDorTableUids = lorroDorTableUids;

            // Deposit is assigned after Init because Init does not read it.
            Init(markNo);

            Deposit = deposit;
        }

        /// <summary>
        /// 预定金
        /// </summary>
        public decimal Deposit { get; set; }

        /// <summary>
        /// 连台列表桌台uid
        /// </summary>
        public List<long> LorroDorTableUids { get; set; }

        /// <summary>
        /// 选中桌台uid
        /// </summary>
        public long SelectedTableStatusUid { get; set; }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="markNo"></param>
        private void Init(string markNo)
        {
            // A null result from the repository is replaced by an empty list, so the check below
            // effectively catches only the empty case.
            IEnumerable<TableStatus> tableStatus = ObjectsContainer.GetObject<ITableStatusRepository>()
                .GetTableStatusByMarkNo(markNo) ?? new List<TableStatus>();
            if (tableStatus == null || !tableStatus.Any())
            {
                return;
            }

            IRestaurantTableRepository tableRepo = ObjectsContainer.GetObject<IRestaurantTableRepository>();
            IRestaurantAreaRepsoitory areaResp = ObjectsContainer.GetObject<IRestaurantAreaRepsoitory>();

            // Tables are fetched in one call by their uids, and areas in one call by the tables'
            // area uids converted to strings.
            IEnumerable<RestaurantTable> tables = tableRepo.GetRanges(tableStatus.Select(T => T.TableUid))
                ?? new List<RestaurantTable>();
            IEnumerable<RestaurantArea> areas = areaResp.GetRangesByUids(tables.Select(T => T.RestaurantAreaUId.ToString()).ToArray())
                ?? new List<RestaurantArea>();

            List<CancelLorroDorTableItemViewModel> itemViewModels = new List<CancelLorroDorTableItemViewModel>();
            foreach (TableStatus tableStatu in tableStatus)
            {
                // A status with no matching table or no matching area produces no row, so Tables
                // can hold fewer rows than there are statuses.
                RestaurantTable table = tables.FirstOrDefault(T => T.UId == tableStatu.TableUid);
                if (table == null)
                {
                    continue;
                }

                // The area is matched by the status's RegionUid.
                RestaurantArea area = areas.FirstOrDefault(T => T.UId == tableStatu.RegionUid);
                if (area == null)
                {
                    continue;
                }

                // Rows whose status uid is in LorroDorTableUids start selected; with no list,
                // nothing is preselected.
                itemViewModels.Add(new CancelLorroDorTableItemViewModel()
                {
                    TableInfo = $"{area.Name}{table.Name}",
                    TableStatusUid = tableStatu.Uid,
                    IsSelected = LorroDorTableUids?.Contains(tableStatu.Uid) ?? false,
                });
            }

            Tables = new ObservableCollection<CancelLorroDorTableItemViewModel>(itemViewModels);
        }

        /// <summary>
        /// 桌台列表
        /// </summary>
        public ObservableCollection<CancelLorroDorTableItemViewModel> Tables
        {
            get => tables;
            set
            {
                tables = value;
                RaiseNotifyPropertyChanged(nameof(Tables));
            }
        }

        /// <summary>
        /// 刷新数据
        /// </summary>
        /// <param name="uid"></param>
        public void Refresh(long uid)
        {
            // Every row's IsSelected is rewritten on each call, so rows checked earlier are
            // cleared unless the new uid selects them again.
            foreach (CancelLorroDorTableItemViewModel itemViewModel in Tables)
            {
                // Selecting a row also selects every row in LorroDorTableUids, but only when the
                // chosen uid is itself in that list. For example, with list {5,6} and uid 5, rows
                // 5 and 6 are selected; with uid 7, only row 7 is.
                itemViewModel.IsSelected = itemViewModel.TableStatusUid == uid
                    || (LorroDorTableUids?.Contains(uid) ?? false)
                    && (LorroDorTableUids?.Contains(itemViewModel.TableStatusUid) ?? false);
            }
        }

        /// <summary>
        /// 确认
        /// </summary>
        /// <returns></returns>
        public bool Confirm()
        {
            // Tables is null when Init found no status rows, and empty when every row was skipped.
            if (Tables == null || !Tables.Any())
            {
                MessageBox.Show(Window.GetWindow(CancelLorroDorCheckWindow), "无可选择的桌台，请确认！".Localize(), "系统消息".Localize(), MessageBoxButton.OK);
                return false;
            }

            // This query is deferred, so Count and FirstOrDefault below each re-evaluate it
            // against the rows' current IsSelected values.
            IEnumerable<CancelLorroDorTableItemViewModel> checkedTables = Tables.Where(T => T.IsSelected);
            if (checkedTables == null || checkedTables.Count() == 0)
            {
                MessageBox.Show(Window.GetWindow(CancelLorroDorCheckWindow), "请至少选择一个桌台！".Localize(), "系统消息".Localize(), MessageBoxButton.OK);
                return false;
            }

            // More than one checked row is allowed only when LorroDorTableUids is non-empty, since
            // Refresh then selects the whole group together.
            if (checkedTables.Count() > 1
                && (LorroDorTableUids == null || !LorroDorTableUids.Any()))
            {
                MessageBox.Show(Window.GetWindow(CancelLorroDorCheckWindow), "最多只能选择一个桌台，请确认！".Localize(), "系统消息".Localize(), MessageBoxButton.OK);
                return false;
            }

            // When a group is checked, the first checked row in list order is taken; with rows 5
            // and 6 checked, the selected uid is 5.
            SelectedTableStatusUid = checkedTables.FirstOrDefault().TableStatusUid;

            return true;
        }
    }

    /// <summary>
    /// 连台-撤销连台确认页，桌台ItemViewModel
    /// </summary>
    public class CancelLorroDorTableItemViewModel : Bindable
    {
        /// <summary>
        /// 桌台信息（区域+桌台名称）
        /// </summary>
        public string TableInfo { get; set; }

        public long TableStatusUid { get; set; }

        private bool isSelected;

        /// <summary>
        /// 是否已选择
        /// </summary>
        public bool IsSelected
        {
            get => isSelected;
            set
            {
                isSelected = value;
                RaiseNotifyPropertyChanged(nameof(IsSelected));
            }
        }

        public CancelLorroDorTableItemViewModel()
        {
        }

        /// <summary>
        /// Sets the backing field directly and raises the same notification that the IsSelected
        /// setter raises.
        /// </summary>
        public void SetSelect(bool isSelect)
        {
            isSelected = isSelect;
            RaiseNotifyPropertyChanged(nameof(IsSelected));
        }
    }

    /// <summary>
    /// 连台-撤销连台确认页
    /// </summary>
    public static class CancelLorroDorCheckManager
    {
        /// <summary>
        /// 对单/全桌设置预定金
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="markNo"></param>
        /// <param name="deposit"></param>
        /// <param name="lorroDorTableUids"></param>
        /// <returns></returns>
        public static bool SetDeposit(WindowEx owner, string markNo, decimal? deposit, out long selectedTableStatusUid, List<long> lorroDorTableUids = null)
        {
            // The out value is set to 0 up front, so every return path leaves it defined.
            selectedTableStatusUid = 0L;
            // A missing or non-positive deposit skips the dialog and counts as success. For
            // example, a deposit of 0 returns true with the out value 0.
            if (deposit == null || deposit <= 0)
            {
                return true;
            }

            CancelLorroDorCheckViewModel vm = new CancelLorroDorCheckViewModel(markNo, deposit ?? 0M, lorroDorTableUids);
            Window w = new PosTouch.Views.ChildViews.ChineseFoodPage.TableAction.LorroDor.CancelLorroDorCheckWindow(vm);
            w.SetOwner(owner);
            w.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            // Returns false when the dialog is not confirmed or no table uid was stored.
            if (w.ShowDialogEx() == true && vm.SelectedTableStatusUid > 0L)
            {
                // The selected uid is passed back to the caller only when it belongs to
                // LorroDorTableUids; otherwise the out value stays 0.
                if (lorroDorTableUids?.Contains(vm.SelectedTableStatusUid) ?? false)
                {
                    selectedTableStatusUid = vm.SelectedTableStatusUid;
                }

                string masterOrderName = "";
                // Statuses and orders are reloaded by mark number instead of reusing the dialog
                // rows, so statuses that Init skipped are also included in the request.
                IEnumerable<TableStatus> tableStatusList = ObjectsContainer.GetObject<ITableStatusRepository>()
                    .GetTableStatusByMarkNo(markNo) ?? new List<TableStatus>();
                List<PendingOrderExtend> orders = ObjectsContainer.GetObject<IPendingOrderRepository>()
                    .GetPendinOrdersBymarkNo(markNo) ?? new List<PendingOrderExtend>();

                //更新桌台预定金
                ActionRequestCallbackData data = new ActionRequestCallbackData();
                LorroDorOrderRequestModel requestModel = new LorroDorOrderRequestModel();
                // One request model is built per table status, holding that status and, when an
                // order is found, its order and items.
                foreach (TableStatus tableStatus in tableStatusList)
                {
                    AddPendingOrderRequestModel model = new AddPendingOrderRequestModel();
                    model.IsUseInventoryLock = PosClientContext.IsUseInventoryLock;

                    if (tableStatus.Uid == vm.SelectedTableStatusUid)
                    {
                        // A selected table that is in LorroDorTableUids is left out of the request
                        // entirely, so neither its status nor its order is changed here.
                        if (lorroDorTableUids?.Contains(tableStatus.Uid) ?? false)
                        {
                            continue;
                        }

                        // For example, an order total of 300 with a deposit of 50 is stored with
                        // Deposit 50 and TotalAmount 250.
                        tableStatus.Deposit = deposit;

                        // Orders are matched by their TableStatusUid; with no match, the model
                        // carries only the table status.
                        PendingOrderExtend orderExtend = orders.FirstOrDefault(T => T.Order.TableStatusUid == vm.SelectedTableStatusUid);
                        if (orderExtend != null && orderExtend.Order != null)
                        {
                            orderExtend.Order.Deposit = deposit;
                            orderExtend.Order.TotalAmount -= deposit ?? 0M;

                            model.Order = orderExtend.Order.ToHostRecord();
                            model.OrderItems = orderExtend.Items.ToHostRecords();
                        }
                    }
                    else
                    {
                        // Every table except the selected one has its deposit and source uid
                        // cleared.
                        tableStatus.Deposit = 0M;
                        tableStatus.SourceUid = 0L;
                        // Tables in LorroDorTableUids keep their source type and number; only the
                        // tables being split off lose them.
                        if (!(lorroDorTableUids?.Contains(tableStatus.Uid) ?? false))
                        {
                            tableStatus.SourceType = PendingOrderSourceType.Normal;
                            tableStatus.SourceNumber = string.Empty;
                        }

                        // Only statuses with a positive PendingOrderUid look up an order to reset.
                        if (tableStatus.PendingOrderUid != null && tableStatus.PendingOrderUid > 0L)
                        {
                            PendingOrderExtend orderExtend = orders.FirstOrDefault(T => T.Order.TableStatusUid == tableStatus.Uid);
                            if (orderExtend != null && orderExtend.Order != null)
                            {
                                orderExtend.Order.Deposit = 0M;
                                orderExtend.Order.SourceUid = 0L;
                                if (!(lorroDorTableUids?.Contains(tableStatus.Uid) ?? false))
                                {
                                    orderExtend.Order.SourceType = PendingOrderSourceType.Normal;
                                    orderExtend.Order.SourceNumber = string.Empty;
                                }

                                model.Order = orderExtend.Order.ToHostRecord();
                                model.OrderItems = orderExtend.Items.ToHostRecords();
                            }
                        }
                    }

                    // The status object from the reloaded list is changed in place and attached as
                    // is.
                    model.TableStatus = tableStatus;
                    requestModel.Models.Add(model);
                }

                // The request goes out once for all tables under the mark number.
                BaseClientAction.Send(2102, requestModel, out masterOrderName, data);
                data.BeginRequest();
                // A missing response is treated as code 0, so only an explicit non-zero code
                // reports a failure.
                if ((data.ResponseData?.code ?? 0) != 0)
                {
                    AppMessageBox.Show("更新桌台预定金失败，请确认！".Localize());
                    return false;
                }

                return true;
            }

            return false;
        }
    }
}
