/*
 * Shows combined-table groups as a paged list, with one entry per MarkNo, and runs actions on each
 * group. LorroDorViewModel loads all areas and tables once. Its pager calls LoadPage, which reads
 * table statuses, groups them by MarkNo, keeps only qualifying groups and wraps each one in a
 * LorroDorItemViewModel. Each item builds one LorroDorTableItemViewModel per main status, and
 * these take their display names from the parent's AllAreas and AllTables. Item commands open
 * edit, detail and ticket windows, send a clear request, or append orders; clear and append then
 * call the parent's Refresh.
 */
using PeltaLin.Domain.Repositories;
using PeltaLin.HostExtension.DataServices;
using PeltaLin.HostExtension.Objects;
using PeltaLin.Infrastructure;
using PosTouch.ViewModels.Auth;
using PeltaLin.Core;
using PosTouch.Views;
using PosTouch.Views.ChildViews.ChineseFoodPage;
using PosTouch.Views.ChildViews.ChineseFoodPage.LorroDor;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls.Primitives;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit;
using Newtonsoft.Json;
using PosTouch.ViewModels.ChineseFoodPage;
using System.Linq.Expressions;
using TableStatus = PeltaLin.Domain.Objects.TableStatus;
using PendingOrder = PeltaLin.Domain.Objects.PendingOrder;
using PendingOrderItem = PeltaLin.Domain.Objects.PendingOrderItem;
using PendingOrderExtend = PeltaLin.Domain.Objects.PendingOrderExtend;
namespace PosTouch.ViewModels.ChineseFoodPage
{
    /// <summary>
    /// Carries a group's mark number, caption and deposit into the edit and detail view models;
    /// Deposit stays null unless a config entry supplies it.
    /// </summary>
    public class MarkNoInfo
    {
        public string MarkNo { get; set; }

        public string Caption { get; set; }

        public decimal? Deposit { get; set; }
    }
    public class LorroDorViewModel : BaseWinFormViewModel<LorroDorViewModel>
    {
        public LorroDorViewModel()
        {          
            InitData();
        }

        /// <summary>
        /// Runs from the constructor, so AllAreas and AllTables are filled before any page loads;
        /// table item view models look up names in them. The pager shows 6 groups per page and gets
        /// its data through LoadPage.
        /// </summary>
        public void InitData()
        {
            var restaurantAreaRepository = ObjectsContainer.GetObject<IRestaurantAreaRepsoitory>();
            AllAreas = restaurantAreaRepository.GetRangesBySortNo(0);
            var restaurantTableRepository = ObjectsContainer.GetObject<IRestaurantTableRepository>();
            AllTables = restaurantTableRepository.GetRanges(0);
            LorroDorItems = new ViewPager<LorroDorItemViewModel>();
            LorroDorItems.PageSize = 6;
            LorroDorItems.LoadPage = LoadPage;
        }

        public IEnumerable<RestaurantArea> AllAreas
        {
            get;
            set;
        }
        public IEnumerable<RestaurantTable> AllTables
        {
            get;
            set;
        }
        /// <summary>
        /// Rebuilds the full filtered group list on every call and then slices out the page.
        /// Example: 14 qualifying groups, page size 6, CurrentPageNum 3 gives startindex (3-1)*6 =
        /// 12, and Skip(12).Take(6) returns the last 2 groups, while DatasCount is 14.
        /// </summary>
        private IEnumerable<LorroDorItemViewModel> LoadPage(ViewPager<LorroDorItemViewModel> pager)
        {
            var repo = ObjectsContainer.GetObject<ITableStatusRepository>();
            var results = repo.GetLorroDorTableStatuses();
            var results1 = results?.GroupBy(T => T.MarkNo);
            var list = new List<LorroDorItemViewModel>();
            // When results is null, results1 is null too; the null check runs first, so Count() is
            // never called on null.
            if (results != null && results1.Count() > 0)
            {
                foreach (var item in results1)
                {
                    // A group is dropped if any of its statuses is Deleted or if the helper finds
                    // no main statuses in it. This is why an item's InitData never takes its early
                    // return for listed groups.
                    if (!item.Any(T => T.Status == TableInStatus.Deleted) && LorroDorToBeClearedAppendHelper.GetMainTableStatuses(item).Count != 0)
                    {
                        list.Add(new LorroDorItemViewModel(this, item.ToList()));
                    }
                }
            }
            // DatasCount counts the groups that passed the filter, not the raw statuses, so the
            // page count matches what can be shown.
            pager.DatasCount = list.Count;
            var startindex = (pager.CurrentPageNum - 1) * pager.PageSize;
            var tempResults = list.Skip(startindex).Take(pager.PageSize);
            return tempResults;
        }

        private ViewPager<LorroDorItemViewModel> lorroDorItems;
        public ViewPager<LorroDorItemViewModel> LorroDorItems
        {
            get { return lorroDorItems; }
            set
            {
                lorroDorItems = value;
                NotifyPropertyChanged(o => o.LorroDorItems);
            }
        }

        /// <summary>
        /// Only sets the pager back to page one; clear and append call this after they succeed.
        /// </summary>
        public void Refresh()
        {
            LorroDorItems.CurrentPageNum = 1;
        }

    }
    /// <summary>
    /// One combined-table group: every status in it shares the same MarkNo.
    /// </summary>
    public class LorroDorItemViewModel : BaseWinFormViewModel<LorroDorItemViewModel>
    {
        /// <summary>
        /// Kept so that clearing and appending can refresh the parent list.
        /// </summary>
        private LorroDorViewModel parentViewModel { get; set; }

        public LorroDorItemViewModel(LorroDorViewModel lorroDorViewModel, IEnumerable<TableStatus> tableStatuses)
        {
            parentViewModel = lorroDorViewModel;
            TableStatuses = new List<TableStatus>();
            InitData(lorroDorViewModel, tableStatuses);
        }
        /// <summary>
        /// ActionTableStatuses keeps every non-null status in the group, while TableStatuses keeps
        /// only the helper's main statuses. With null or empty input, both stay empty lists and no
        /// captions or table items are built.
        /// </summary>
        private void InitData(LorroDorViewModel lorroDorViewModel, IEnumerable<TableStatus> tableStatuses)
        {
            if (tableStatuses != null && tableStatuses.Count() > 0)
            {
                this.ActionTableStatuses = tableStatuses.Where(T => T != null).ToList();
                this.TableStatuses = LorroDorToBeClearedAppendHelper.GetMainTableStatuses(tableStatuses);
                // Returning here leaves Caption, TableCount and LorroDorTableItems unset; the
                // parent does not add such groups.
                if (TableStatuses.Count == 0)
                {
                    return;
                }
                var tableItems = new List<LorroDorTableItemViewModel>();
                foreach (var item in this.TableStatuses)
                {
                    tableItems.Add(new LorroDorTableItemViewModel(lorroDorViewModel,item));
                }
                var Config = new LorroDorConfigService();
                Caption = GetCaption();
                // Counts only main statuses, so a group with three main tables formats the
                // localized text with 3.
                TableCount = string.Format(PeltaLin.LocalizeExtensions.Localize("共{0}台"), TableStatuses.Count);
                LorroDorTableItems = new ObservableCollection<LorroDorTableItemViewModel>(tableItems);
            }
        }

        /// <summary>
        /// Looks up the group's config entry by the current user's id and the first main status's
        /// MarkNo. The caption is empty when there is no entry and is the localized format of the
        /// entry's Title otherwise.
        /// </summary>
        private string GetCaption()
        {
            string caption = string.Empty;
            if (TableStatuses == null || TableStatuses.Count == 0)
            {
                return caption;
            }
            var Config = new LorroDorConfigService();
            var item = Config.Get(Convert.ToInt32(SecurityContext.Account.UserId), TableStatuses.FirstOrDefault().MarkNo);
            if (item != null)
            {
                caption = string.Format(PeltaLin.LocalizeExtensions.Localize("联{0}"), item.Title);
            }
            return caption;
        }

        /// <summary>
        /// 联台标题
        /// </summary>
        public string Caption { get; set; }
        /// <summary>
        /// 联台桌台数
        /// </summary>
        public string TableCount { get; set; }

        /// <summary>
        /// Main statuses only. The display items and every MarkNo lookup in this class are based on
        /// this list.
        /// </summary>
        public List<TableStatus> TableStatuses = new List<TableStatus>();

        /// <summary>
        /// 当前进行动作的桌台，不包括已收银挂账的桌台
        /// </summary>
        private List<TableStatus> ActionTableStatuses = new List<TableStatus>();

        /// <summary>
        /// These three flags are recomputed on each read from ActionTableStatuses, which covers all
        /// of the group's statuses, not only the main ones.
        /// </summary>
        public bool IsToBeClearedActions => LorroDorToBeClearedAppendHelper.ShouldUseToBeClearedActions(ActionTableStatuses);

        public bool IsNormalActions => !IsToBeClearedActions;

        public bool IsShowAppendActions => LorroDorToBeClearedAppendHelper.HasToBeClearedTableStatus(ActionTableStatuses);

        private ObservableCollection<LorroDorTableItemViewModel> lorroDorTableItems;
        public ObservableCollection<LorroDorTableItemViewModel> LorroDorTableItems
        {
            get { return lorroDorTableItems; }
            set
            {
                lorroDorTableItems = value;
                NotifyPropertyChanged(o => o.LorroDorTableItems);
            }
        }

        #region ActionCommand
        /// <summary>
        /// Each read of a command property returns a new ActionCommand wrapping the private method.
        /// </summary>
        public IViewCommand EditCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    Edit();
                });
            }
        }

        /// <summary>
        /// Checks run in this order: paid tables block editing, then cashier authentication, then a
        /// fresh status check. The edit window opens only when a config entry exists for the mark
        /// number.
        /// </summary>
        private void Edit()
        {
            // MarkNo may be null if TableStatuses is empty. The paid check then returns false, and
            // CheckLorroDorStatus reports the group as cleared.
            var markNo = this.TableStatuses.FirstOrDefault()?.MarkNo;
            if (CheckLorroDorHasToBeClearedTableStatus(markNo))
            {
                AppMessageBox.Show(PeltaLin.LocalizeExtensions.Localize("已收银的联台桌台不允许编辑"));
                return;
            }
            if (!Authenticator.CashierAuthentication(true, ChineseFoodTableActionAuthHelper.CreateLorroDorVerify()))
            {
                return;
            }
            // 检查联台桌台状态
            if (!CheckLorroDorStatus(markNo))
            {
                return;
            }
            var Config = new LorroDorConfigService();
            var item = Config.Get(Convert.ToInt32(SecurityContext.Account.UserId), markNo);
            if (item != null)
            {
                var lorrodorInfo = new MarkNoInfo()
                {
                    MarkNo = item.MarkNo,
                    Caption = item.Title,
                    Deposit = item.Deposit
                };
                Window win = new LorroDorEditWindow(new LorroDorEditViewModel(lorrodorInfo));
                // Opens maximized only when the current page is maximized, and is owned by the
                // space manage window so it centers over it.
                win.WindowState = CurrentPage.WindowState == System.Windows.Forms.FormWindowState.Maximized ? WindowState.Maximized : WindowState.Normal;
                win.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                PeltaLin.UIKit.Extensions.SetOwner(win, ChineseFoodSpaceManageViewModel.Current.WindowHandle);
                win.ShowDialog();
            }
        }

        /// <summary>
        /// 联台是否有已收银的桌台（包括统一挂账接口传入的桌台状态）
        /// </summary>
        private bool CheckLorroDorHasToBeClearedTableStatus(string markNo)
        {
            // An empty or null mark number counts as having no paid tables, so editing is not
            // blocked at this step.
            if (string.IsNullOrEmpty(markNo))
            {
                return false;
            }
            // The repository's current statuses are preferred. The cached ActionTableStatuses are
            // used only when the repository returns null; an empty result is passed through as it
            // is.
            return LorroDorToBeClearedAppendHelper.HasToBeClearedTableStatus(
                ObjectsContainer.GetObject<ITableStatusRepository>().GetTableStatusByMarkNo(markNo) ?? this.ActionTableStatuses);
        }

        /// <summary>
        /// Re-reads the group from the repository so that actions do not run on a list that is out
        /// of date. It fails with a message if the group is now empty or if any status has become
        /// Deleted.
        /// </summary>
        private bool CheckLorroDorStatus(string markNo)
        {
            // 检查联台桌台状态
            var tableStatuses = ObjectsContainer.GetObject<ITableStatusRepository>().GetTableStatusByMarkNo(markNo);
            if (tableStatuses == null || tableStatuses.Count() == 0)
            {
                AppMessageBox.Show("联台桌台已清空，请等待界面刷新！");
                return false;
            }

            if (tableStatuses.Any(T => T.Status == TableInStatus.Deleted))
            {
                AppMessageBox.Show("联台桌台状态已发生变化，请等待界面刷新！");
                return false;
            }
            return true;
        }

        public IViewCommand ShowDetailCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    var markNo = this.TableStatuses.FirstOrDefault().MarkNo;
                    var info = new MarkNoInfo { MarkNo = markNo };

                    // 检查联台桌台状态
                    if (!CheckLorroDorStatus(markNo))
                    {
                        return;
                    }

                    // Without a config entry the detail window gets the generic localized caption
                    // and no deposit.
                    var Config = new LorroDorConfigService();
                    var item = Config.Get(Convert.ToInt32(SecurityContext.Account.UserId), markNo);
                    if (item != null)
                    {
                        info.Caption = item.Title;
                        info.Deposit = item.Deposit;
                    }
                    else
                    {
                        info.Caption = PeltaLin.LocalizeExtensions.Localize("联台");
                    }
                    var viewModel = new AllTableOrderDetailViewModel(info);
                    Window win = new AllTableOrderDetailWindow(viewModel);
                    win.WindowState = CurrentPage.WindowState == System.Windows.Forms.FormWindowState.Maximized ? WindowState.Maximized : WindowState.Normal;
                    win.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                    PeltaLin.UIKit.Extensions.SetOwner(win, ChineseFoodSpaceManageViewModel.Current.WindowHandle);
                    // 添加已收银桌台追加点单的时候编辑编辑联台桌台
                    var dialogResult = win.ShowDialog();
                    // Edit runs only when the dialog returns true and the detail view model asked
                    // to edit tables. Edit then repeats its own paid, authentication and status
                    // checks.
                    if (dialogResult == true && viewModel.IsEditTable)
                    {
                        Edit();
                    }
                });
            }
        }

        /// <summary>
        /// 点击清台
        /// </summary>
        public IViewCommand ClearCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    ClearToBeClearedTables();
                });
            }
        }

        /// <summary>
        /// 查看已收银账单
        /// </summary>
        public IViewCommand ViewTicketCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    ShowToBeClearedTickets();
                });
            }
        }

        /// <summary>
        /// 追加点单
        /// </summary>
        public IViewCommand AddOrderCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    AppendOrderForToBeClearedTables();
                });
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// 清待清台的桌台
        /// </summary>
        private void ClearToBeClearedTables()
        {
            // 随机取一个待清台的桌台即可
            var mainTable = TableStatuses.FirstOrDefault(T => T != null);
            // There is nothing to clear when the group has no non-null main status.
            if (mainTable == null)
            {
                return;
            }
            // 验证
            if (!Authenticator.CashierAuthentication(true, ChineseFoodTableActionAuthHelper.CreateClearTableVerify()))
            {
                return;
            }
            if (AppMessageBox.Show(PeltaLin.LocalizeExtensions.Localize("是否立即清台？"), PeltaLin.LocalizeExtensions.Localize("确定"), PeltaLin.LocalizeExtensions.Localize("取消")) != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }

            // The request names the chosen table by Uid, MarkNo and RowVersion.
            var request = new CheTaiRequestModel
            {
                TableStatusUid = mainTable.Uid,
                MarkNo = mainTable.MarkNo,
                TableStatusRowVersion = mainTable.RowVersion
            };

            var contextData = new ClientContextData()
            {
                PCCData = PCCData.BuildData(mainTable)
            };

            var callbackData = new ActionRequestCallbackData
            {
                ContextData = contextData
            };

            // On failure, the response text is shown and the method stops, so no receipt is
            // printed and the list is not refreshed.
            var sendAndWaitResult = BaseClientAction.SendAndWaitResponse(1002, request, out var responseResult, callbackData);
            if (!sendAndWaitResult)
            {
                AppMessageBox.Show(responseResult);
                return;
            }
            // The receipt prints only when the ReceiptForDining user setting is exactly "1". It is
            // printed for the chosen table's GroupUid.
            if (ObjectsContainer.GetObject<IUserConfigRepository>().EqualsValue(UserConfigKeys.ReceiptForDining, "1"))
            {
                ChineseFoodOrderPrintManager.PirntTicket(mainTable.GroupUid);
            }
            // Runs only after a successful clear request.
            parentViewModel.Refresh();
        }

        private void ShowToBeClearedTickets()
        {
            // The ticket form is shown for the first non-null main status, and nothing happens if
            // there is none.
            var mainTable = this.TableStatuses.FirstOrDefault(T => T != null);
            if (mainTable == null)
            {
                return;
            }
            // The form is disposed when it closes. IsFromLorroDorArea is set before the dialog is
            // shown.
            using (var form = new frmSalesTicket())
            {
                form.OldTableStatus = mainTable;
                form.IsFromLorroDorArea = true;
                form.ShowDialogEx();
            }
        }

        /// <summary>
        /// The detail view model does the appending without opening its window; the list is
        /// refreshed only when it reports success.
        /// </summary>
        private void AppendOrderForToBeClearedTables()
        {
            var markNoInfo = CreateMarkNoInfo();
            var viewModel = new AllTableOrderDetailViewModel(markNoInfo);
            if (viewModel.AppendOrderItemsForToBeClearedLorroDor())
            {
                parentViewModel.Refresh();
            }
        }

        /// <summary>
        /// Starts with the generic localized caption and a null Deposit, then replaces both with
        /// the config entry's values when one exists for the user and mark number.
        /// </summary>
        private MarkNoInfo CreateMarkNoInfo()
        {
            var markNo = this.TableStatuses.FirstOrDefault()?.MarkNo;
            var markNoInfo = new MarkNoInfo { MarkNo = markNo, Caption = PeltaLin.LocalizeExtensions.Localize("联台") };
            var Config = new LorroDorConfigService();
            var item = Config.Get(Convert.ToInt32(SecurityContext.Account.UserId), markNo);
            if (item != null)
            {

                markNoInfo.Caption = item.Title;
                markNoInfo.Deposit = item.Deposit;
            }
            return markNoInfo;
        }
        #endregion
    }

    /// <summary>
    /// 联台桌台
    /// </summary>
    public class LorroDorTableItemViewModel : BaseWinFormViewModel<LorroDorTableItemViewModel>
    {
        /// <summary>
        /// Name is the area name followed directly by the table name; for example, area "Hall" and
        /// table "A1" give "HallA1". If only the table is found, Name is just the table name. It
        /// stays null when neither is found or when any argument or parent list is null.
        /// </summary>
        public LorroDorTableItemViewModel(LorroDorViewModel lorroDorViewModel, TableStatus tableStatus)
        {
            if (lorroDorViewModel != null
                && lorroDorViewModel.AllAreas != null && lorroDorViewModel.AllTables != null
                && tableStatus != null)
            {
                var currentTable = lorroDorViewModel.AllTables.FirstOrDefault(T => T.UId == tableStatus.TableUid);
                var currentArea = lorroDorViewModel.AllAreas.FirstOrDefault(T => T.UId == tableStatus.RegionUid);
                if (currentArea != null)
                {
                    Name = currentArea.Name;
                }
                if (currentTable != null)
                {
                    Name = Name + currentTable.Name;
                }
            }
        }

        public string Name { get; set; }

    }
}
