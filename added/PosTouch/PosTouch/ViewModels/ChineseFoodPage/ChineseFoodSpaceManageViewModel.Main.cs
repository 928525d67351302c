using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using PeltaLin;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.HostExtension.Communication.Common;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.HostExtension.Objects;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PeltaLin.UIKit;
using PosTouch.Views;
using PendingOrderExtend = PeltaLin.Domain.Objects.PendingOrderExtend;
using TableStatus = PeltaLin.Domain.Objects.TableStatus;

namespace PosTouch.ViewModels.ChineseFoodPage
{
    /// <summary>
    /// The restaurant floor (the Chinese-food version's main screen): the areas, the table tiles of the chosen area
    /// under the chosen status filter, and the till's link to the host (ExtensionClient), whose pushed and
    /// answered actions it applies (DoAction, DoSyncAction, DoStockAction, DoPCCAction, DoUploadLogSensitiveData,
    /// DoForwardAction in the other parts). This part holds the state the other parts and the screens use.
    /// </summary>
    public partial class ChineseFoodSpaceManageViewModel : BaseWinFormViewModel<ChineseFoodSpaceManageViewModel>, PeltaLin.MsgFramework.Core.Interfaces.IMessageHandler, IDisplayRefresh
    {
        private static readonly object currentLock = new object();
        private static ChineseFoodSpaceManageViewModel current;

        /// <summary>
        /// The message types the floor answers in the message centre (IMessageHandler.Handle).
        /// </summary>
        private readonly List<string> _handledMessageTypes = new List<string>
        {
            "WebOrder", "SelfServiceOrder", "ProductRequest", "ProductTransfer", "Appointment", "ProductPriceSchedule"
        };

        private System.Windows.Media.Brush areaListBackgroundBrush;
        private System.Windows.Media.Brush areaListSelectedBackgroundBrush;
        private System.Windows.Media.Brush areaListPagerBackgroundBrush;
        private System.Windows.Media.Brush areaListPagerForegroundBrush;
        private System.Windows.Media.Brush tableMainBackgroundBrush;
        private System.Windows.Media.Brush tableMainLorroDorBackgroundBrush;

        /// <summary>
        /// The bookings of the tables (their next guests), read on each refresh.
        /// </summary>
        private List<AppointmentTableStatus> appointmentTableStatuses = new List<AppointmentTableStatus>();

        private TableActionStatus tableActionStatus = TableActionStatus.None;
        private TableInStatus selectedStatus = TableInStatus.AllStatus;
        private RestaurantArea selectedArea;
        private IDictionary<short, int> statusCounts = new Dictionary<short, int>();
        private bool loading;
        private Guid loadingActionId;

        private ChineseFoodSpaceManageViewModel()
        {
            Areas = new ViewPager<RestaurantArea>();
            Areas.PageSize = 8;
            Areas.LoadPage = LoadAreas;
            Tables = new ViewPager<ChieseFoodTableViewModel>();
            Tables.PageSize = 20;
            Tables.LoadPage = LoadTables;
            InitEventAction();
            InitMessageHandler();
        }

        /// <summary>
        /// The floor of the till (one for the program).
        /// </summary>
        public static ChineseFoodSpaceManageViewModel Current
        {
            get
            {
                if (current == null)
                {
                    lock (currentLock)
                    {
                        if (current == null)
                        {
                            current = new ChineseFoodSpaceManageViewModel();
                        }
                    }
                }
                return current;
            }
        }

        /// <summary>
        /// The floor when it was opened already (a closing order window asks it to refresh only then).
        /// </summary>
        public static bool TryGetCurrent(out ChineseFoodSpaceManageViewModel viewModel)
        {
            viewModel = current;
            return viewModel != null;
        }

        private static ExtensionClient extensionClient;

        /// <summary>
        /// The till's connection to the host (null while the host service is not set up). Setting it hooks the
        /// floor to the actions the host pushes or answers.
        /// </summary>
        public static ExtensionClient ExtensionClient
        {
            get { return extensionClient; }
            set
            {
                if (extensionClient != null)
                {
                    extensionClient.ActionCallBack = null;
                }
                extensionClient = value;
                if (extensionClient != null)
                {
                    extensionClient.ActionCallBack = OnHostNotify;
                }
            }
        }

        /// <summary>
        /// The handle of the window that shows the floor (owner of the order windows).
        /// </summary>
        public IntPtr WindowHandle { get; set; }

        /// <summary>
        /// The state the order windows open in (as the floor's window).
        /// </summary>
        public System.Windows.WindowState WindowState { get; set; } = System.Windows.WindowState.Maximized;

        /// <summary>
        /// The state of the floor's Windows Forms frame (the restaurant cart window restores it).
        /// </summary>
        public System.Windows.Forms.FormWindowState FormWindowState { get; set; } = System.Windows.Forms.FormWindowState.Maximized;

        /// <summary>
        /// The order screen of the table open on this till (null while none is open).
        /// </summary>
        public ChineseFoodOrderViewModel ChineseFoodOrderViewModel { get; set; }

        /// <summary>
        /// The header over the floor (the cart's header: shop, cashier, exit).
        /// </summary>
        public ShoppingcartHeaderViewModel ShoppingcartHeaderViewModel
        {
            get { return ShoppingcartHeaderViewModel.Current; }
        }

        /// <summary>
        /// What a tap on a tile does (open the table, or choose the table to move to).
        /// </summary>
        public TableActionStatus TableActionStatus
        {
            get { return tableActionStatus; }
            set
            {
                tableActionStatus = value;
                NotifyPropertyChanged(o => o.TableActionStatus);
            }
        }

        /// <summary>
        /// The areas (the first entry, uid 0, is the whole shop).
        /// </summary>
        public ViewPager<RestaurantArea> Areas { get; private set; }

        /// <summary>
        /// The chosen area (null or uid 0: the whole shop).
        /// </summary>
        public RestaurantArea SelectedArea
        {
            get { return selectedArea; }
            set
            {
                selectedArea = value;
                NotifyPropertyChanged(o => o.SelectedArea);
                RefreshDisplay();
            }
        }

        /// <summary>
        /// The table tiles of the chosen area and filter.
        /// </summary>
        public ViewPager<ChieseFoodTableViewModel> Tables { get; private set; }

        /// <summary>
        /// The status filter (all, free and in use, ordered, paid, waiting to be cleared, waiting to pay, self orders).
        /// </summary>
        public TableInStatus SelectedStatus
        {
            get { return selectedStatus; }
            set
            {
                selectedStatus = value;
                NotifyPropertyChanged(o => o.SelectedStatus);
                RefreshDisplay();
            }
        }

        /// <summary>
        /// The number of tables under each filter of the chosen area.
        /// </summary>
        public IDictionary<short, int> StatusCounts
        {
            get { return statusCounts; }
            private set
            {
                statusCounts = value ?? new Dictionary<short, int>();
                NotifyPropertyChanged(o => o.StatusCounts);
            }
        }

        /// <summary>
        /// A host action of this till is on its way (the floor shows it busy).
        /// </summary>
        public bool Loading
        {
            get { return loading; }
            private set
            {
                loading = value;
                NotifyPropertyChanged(o => o.Loading);
            }
        }

        public IViewCommand SelectAreaCommand
        {
            get { return new ActionCommand(o => SelectedArea = o as RestaurantArea); }
        }

        public IViewCommand SelectStatusCommand
        {
            get
            {
                return new ActionCommand(o =>
                {
                    if (o is TableInStatus)
                    {
                        SelectedStatus = (TableInStatus)o;
                    }
                    else if (o != null && Enum.TryParse(o.ToString(), out TableInStatus status))
                    {
                        SelectedStatus = status;
                    }
                });
            }
        }

        public IViewCommand RefreshCommand
        {
            get { return new ActionCommand(o => RefreshDisplay()); }
        }

        /// <summary>
        /// Shows the floor busy until the host answers the action (or 10 seconds pass).
        /// </summary>
        public void SetLoading(Guid actionId)
        {
            loadingActionId = actionId;
            Loading = true;
            var timer = new Timer(state =>
            {
                if (loadingActionId == (Guid)state)
                {
                    SetLoadEnd((Guid)state);
                }
            }, actionId, 10000, Timeout.Infinite);
        }

        public void SetLoadEnd(Guid actionId)
        {
            if (loadingActionId == actionId)
            {
                Loading = false;
            }
        }

        /// <summary>
        /// Reads the tables of the chosen area again (after a host action or a change on another till).
        /// </summary>
        public void RefreshDisplay()
        {
            try
            {
                StatusCounts = ObjectsContainer.GetObject<ITableStatusRepository>().GetStatusCount(GetSelectedAreaUid());
                Tables.Refresh(false);
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("餐位图刷新失败！".Localize(), ex);
            }
        }

        /// <summary>
        /// Refreshes the tiles (a booking was added or changed).
        /// </summary>
        public void RefreshItemsDisplay()
        {
            RefreshDisplay();
        }

        /// <summary>
        /// Reads the areas again (the areas were synced) and then the tables.
        /// </summary>
        public void RefreshAllArea()
        {
            Areas.Refresh(true);
            if (selectedArea != null && selectedArea.UId > 0 && !(Areas.AllItems ?? new List<RestaurantArea>()).Any(o => o.UId == selectedArea.UId))
            {
                selectedArea = null;
            }
            RefreshDisplay();
        }

        /// <summary>
        /// A screen over the floor asks for the tiles to be read again (the reason goes to the log).
        /// </summary>
        public void RequestTableRefresh(string reason)
        {
            LoggerFactory.GetLogger().InfoFormat("{0} 刷新餐位图".Localize(), reason);
            RefreshDisplay();
        }

        /// <summary>
        /// The table statuses open longer than the serving time (ServingTimeout, in minutes, 30 by default) or with
        /// a dish to be rushed.
        /// </summary>
        public IEnumerable<long> GetUrgentProductionTableStatusUids()
        {
            var setting = ObjectsContainer.GetObject<ISystemSettingRepository>().GetValue(SystemSettingKey.ServingTimeout, "30");
            double minutes;
            if (!double.TryParse(setting, out minutes) || minutes <= 0)
            {
                minutes = 30;
            }
            return ObjectsContainer.GetObject<ITableStatusRepository>().GetUrgentProductionTableStatusUids(minutes * 60) ?? new List<long>();
        }

        private long? GetSelectedAreaUid()
        {
            return selectedArea == null || selectedArea.UId <= 0 ? (long?)null : selectedArea.UId;
        }

        private IEnumerable<RestaurantArea> LoadAreas(ViewPager<RestaurantArea> pager)
        {
            var areas = new List<RestaurantArea> { new RestaurantArea { UId = 0, Name = "全店".Localize() } };
            areas.AddRange(ObjectsContainer.GetObject<IRestaurantAreaRepsoitory>().GetRangesBySortNo(0) ?? new List<RestaurantArea>());
            pager.DatasCount = areas.Count;
            pager.AllItems = areas;
            return areas.Skip((pager.CurrentPageNum - 1) * pager.PageSize).Take(pager.PageSize);
        }

        private IEnumerable<ChieseFoodTableViewModel> LoadTables(ViewPager<ChieseFoodTableViewModel> pager)
        {
            var tiles = BuildTiles(GetSelectedAreaUid(), selectedStatus);
            pager.DatasCount = tiles.Count;
            pager.AllItems = tiles;
            return tiles.Skip((pager.CurrentPageNum - 1) * pager.PageSize).Take(pager.PageSize);
        }

        /// <summary>
        /// The tiles of an area under a filter: the tables with their statuses, the amounts of their orders, dish
        /// state, service bells, locks and bookings (the GPT parts build each tile).
        /// </summary>
        private List<ChieseFoodTableViewModel> BuildTiles(long? areaUid, TableInStatus status)
        {
            var repositories = TableRepositories.Create();
            var tables = (areaUid.HasValue
                ? repositories.RestaurantTableRepository.GetRangesByAreaSort(0, areaUid.Value)
                : repositories.RestaurantTableRepository.GetRangesByAreaSort(0)) ?? new List<RestaurantTable>();
            // the usable-table filter lists the free tables and the tables in use; the statuses are those of all states
            var statusFilter = status == TableInStatus.AllUsableTable ? TableInStatus.AllStatus : status;
            var statuses = (repositories.TableStatusRepository.GetRanges(areaUid, statusFilter) ?? new List<TableStatus>()).ToList();
            var paidStatuses = repositories.TableStatusRepository.GetPaidTableStatuses(areaUid) ?? new List<PaidTableStatus>();

            var tableData = LoadTableAmountData(statuses, paidStatuses, repositories);
            tableData.Tables = tables.ToList();
            tableData.Statuses = statuses;
            tableData.ServeOfFoodCounts = repositories.TableStatusRepository.GetServeOfFoodCount(statuses.Where(o => o.PendingOrderUid.HasValue).Select(o => o.PendingOrderUid.Value).Distinct()) ?? new List<ServeOfFoodCount>();
            tableData.UrgentProductionTableStatusUids = GetUrgentProductionTableStatusUids().ToList();
            var statusUids = statuses.Select(o => o.Uid).ToList();
            tableData.ServiceBells = statusUids.Count > 0 ? repositories.ServiceBellRepository.GetServiceBellsByTableStatusUids(statusUids) ?? new List<ServiceBell>() : new List<ServiceBell>();
            tableData.TableLocks = statusUids.Count > 0 ? repositories.TableStatusLockRepository.GetTableStatusLocks(statusUids) ?? new List<TableStatusLock>() : new List<TableStatusLock>();
            tableData.UserBusinessTimes = ObjectsContainer.GetObject<IUserBusinessTimeRepository>(false)?.GetAllUserBusinessTimes() ?? new List<UserBusinessTime>();
            appointmentTableStatuses = ObjectsContainer.GetObject<IAppointmentTableStatusRepository>(false)?.GetAll() ?? new List<AppointmentTableStatus>();

            var tiles = BuildTableViewModels(tableData, status, repositories);
            foreach (var tile in tiles.Where(o => o.Status != null))
            {
                ProcessPaidOrderAmounts(tile, tile.Status, tableData);
            }
            ApplyTableNameSuffixes(tiles);
            return tiles;
        }

        /// <summary>
        /// A free table shows its next booking of the current business period (the period the time of day falls in;
        /// the day when no period is set), the nearest one first; completed bookings are not shown.
        /// </summary>
        private void ShowAppointmentTable(ChieseFoodTableViewModel tableViewModel, IEnumerable<AppointmentTableStatus> appointments, IEnumerable<UserBusinessTime> businessTimes)
        {
            if (tableViewModel?.CurrentTable == null)
            {
                return;
            }
            tableViewModel.AppointmentTableStatus = GetShownAppointment(tableViewModel.CurrentTable.UId, appointments, businessTimes, DateTime.Now);
        }

        /// <summary>
        /// The booking a free table shows at a time: of the table's bookings not completed, those of the business
        /// period the time falls in (a period that ends before it begins runs past midnight), or of the day when
        /// no period holds the time; the nearest first.
        /// </summary>
        internal static AppointmentTableStatus GetShownAppointment(long tableUid, IEnumerable<AppointmentTableStatus> appointments, IEnumerable<UserBusinessTime> businessTimes, DateTime now)
        {
            var tableAppointments = (appointments ?? new List<AppointmentTableStatus>()).Where(o => o != null && o.TableUid == tableUid && !o.IsCompleted).ToList();
            if (tableAppointments.Count == 0)
            {
                return null;
            }
            DateTime begin = now.Date;
            DateTime end = now.Date.AddDays(1);
            foreach (var businessTime in businessTimes ?? new List<UserBusinessTime>())
            {
                var periodBegin = now.Date + businessTime.BeginTime.TimeOfDay;
                var periodEnd = now.Date + businessTime.EndTime.TimeOfDay;
                if (periodEnd <= periodBegin)
                {
                    if (now < periodEnd)
                    {
                        periodBegin = periodBegin.AddDays(-1);
                    }
                    else
                    {
                        periodEnd = periodEnd.AddDays(1);
                    }
                }
                if (now >= periodBegin && now < periodEnd)
                {
                    begin = periodBegin;
                    end = periodEnd;
                    break;
                }
            }
            return tableAppointments.Where(o => o.AppointmentTime >= begin && o.AppointmentTime < end)
                .OrderBy(o => Math.Abs((o.AppointmentTime - now).Ticks))
                .FirstOrDefault();
        }

        /// <summary>
        /// The message centre's self-service order message: the floor shows the self-ordered tables.
        /// </summary>
        private void SelectSelfOrder()
        {
            SelectedStatus = TableInStatus.SelfOrder;
        }

        /// <summary>
        /// Another till added dishes to an order: the amounts of the floor are read again.
        /// </summary>
        private void AddOrderReplenishment()
        {
            RefreshDisplay();
        }

        /// <summary>
        /// A kitchen ticket or bill that failed to print is reported on the floor.
        /// </summary>
        private Action<PrintErrorEventArgs> PrintFailedCallBack()
        {
            return args =>
            {
                if (args == null)
                {
                    return;
                }
                LoggerFactory.GetLogger().ErrorAsync("打印失败：".Localize() + args.Message);
                var notice = string.IsNullOrEmpty(args.Message) ? "打印失败，请检查打印机！".Localize() : args.Message;
                PeltaLin.Infrastructure.Threading.ThreadManager.OnUiThread(() => AppMessageBox.Show(notice), false);
            };
        }

        /// <summary>
        /// The part of a split order that stays on the table (not paid: its state is still unpaid).
        /// </summary>
        private static bool IsSplitRemainingOrder(PendingOrderExtend orderExtend)
        {
            return orderExtend?.Order != null && orderExtend.Order.State != PendingOrderState.Paid && (orderExtend.Payments == null || !orderExtend.Payments.Any());
        }

        /// <summary>
        /// The part of a split order that was paid online (paid, with its payments).
        /// </summary>
        private static bool IsSplitPaidOrder(PendingOrderExtend orderExtend)
        {
            return orderExtend?.Order != null && orderExtend.Order.State == PendingOrderState.Paid && orderExtend.Payments != null && orderExtend.Payments.Any();
        }

        /// <summary>
        /// An action of the host reached the till (an answer to this till's request, or an action another till
        /// pushed): the local data is already applied by the action, so the floor syncs what goes online, prints,
        /// logs and refreshes.
        /// </summary>
        private static void OnHostNotify(NotifyInformation notifyInformation)
        {
            if (notifyInformation == null)
            {
                return;
            }
            var requestCallbackData = notifyInformation.callbackParam as ActionRequestCallbackData;
            if (notifyInformation.notifyType == 3 && requestCallbackData != null)
            {
                // the host's reply to this till's request: the sender waiting on it goes on
                requestCallbackData.EndRequest(notifyInformation);
            }
            var floor = current;
            if (floor == null)
            {
                return;
            }
            if (notifyInformation.notifyType == 4)
            {
                // the first snapshot differs from this till's data: the host's data is taken
                (notifyInformation.callbackParam as Action<bool>)?.Invoke(true);
                return;
            }
            if (requestCallbackData != null)
            {
                floor.SetLoadEnd(requestCallbackData.ActionId);
            }
            var actionItem = notifyInformation.ActionItem;
            if (actionItem != null && notifyInformation.code == 0)
            {
                try
                {
                    floor.DoSyncAction(actionItem, notifyInformation.ActionData);
                    floor.DoUploadLogSensitiveData(actionItem, notifyInformation.ActionData, requestCallbackData);
                    floor.DoStockAction(actionItem, notifyInformation.ActionData, requestCallbackData);
                    if (requestCallbackData != null)
                    {
                        floor.DoPCCAction(actionItem, notifyInformation.ActionData, requestCallbackData);
                    }
                }
                catch (Exception ex)
                {
                    LoggerFactory.GetLogger().ErrorAsync("主机动作处理失败！".Localize(), ex);
                }
            }
            floor.RefreshDisplay();
        }
    }
}
