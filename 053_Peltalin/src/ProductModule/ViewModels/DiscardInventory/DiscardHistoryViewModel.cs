/*
 * Shows the discard (报损) history screen: it queries discard records for a date range, lists them,
 * and lets the user cancel, reverse, print or prepare a record for editing. The constructor fills
 * the filters, and `LoadHistory` queries on a background task and hands the response to
 * `InitData`, which rebuilds `HistoryItems` and selects the first row. `SelectedItem` is the
 * record that printing, cancelling, reversing and edit preparation act on. The rows appear to
 * point back to this view model, since each is built with `this` and its index.
 * `DiscardReasonProvider` holds a process-wide cache of discard reasons that stays in place until
 * `ClearCache` is called.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.UIKit.Controls;

using PosTouch;
using PosTouch.DAL;
using PosTouch.P;

namespace PeltaLin.ProductModule.ViewModels.DiscardInventory
{
    /// <summary>
    /// Caches discard reasons for the whole process so the database is read at most once between
    /// calls to `ClearCache`.
    /// </summary>
    internal static class DiscardReasonProvider
    {
        private static readonly object Locker = new object();
        /// <summary>
        /// Stays null until the first load; after that it is never null until `ClearCache` runs,
        /// because a null service result is stored as an empty list.
        /// </summary>
        private static List<DiscardReason> cachedReasons;

        /// <summary>
        /// Returns the shared cached list itself, not a copy, so a caller that changes it changes
        /// what every later caller receives.
        /// </summary>
        public static List<DiscardReason> GetReasons()
        {
            // This first check skips the lock once the reasons are loaded.
            if (cachedReasons != null) return cachedReasons;
            lock (Locker)
            {
                // Checked again inside the lock so that two threads that both saw null do not both
                // load the reasons.
                if (cachedReasons != null) return cachedReasons;
                // The service call runs inside a thread connection to the POS database, which the
                // `using` block releases afterwards.
                using (DBThreadConnection.GetThreadConnection(Databases.PosDb))
                {
                    cachedReasons = DiscardInventoryService.GetDiscardReason() ?? new List<DiscardReason>();
                }
            }
            return cachedReasons;
        }

        public static void ClearCache()
        {
            lock (Locker)
            {
                cachedReasons = null;
            }
        }
    }

    public class DiscardHistoryViewModel : Bindable
    {
        #region onceMore

        /// <summary>
        /// Field initializers run before the constructor body, so this is already set when the
        /// `StartDateTime` setter in the constructor may need to show an alert.
        /// </summary>
        internal IMessageController MessageController = InstanceFactory.Current.GetInstance<IMessageController>();

        /// <summary>
        /// Both dates start at today's midnight, so the first query covers only today.
        /// </summary>
        public DiscardHistoryViewModel( )
        {
            StartDateTime = DateTime.Now.Date;
            EndDateTime = DateTime.Now.Date;
            IsBakingDiscardHistory = PosClientContext.IndustryVersion == IndustryVersion.Baking;
            // The reverse permission is checked only once, here; `ReverseDiscard` reads the stored
            // flag.
            CanReverseDiscard = ModuleMainCommon.CashierAuthentication(enableChangeCashier: false, verify: new CashierAuthVerify(CashierAuthKey.Invokereverse));
            DiscardPriceTypes = ProductCommonAttributeService.GetCommonAttributeForDiscardPriceType();
            // The cashier filter is filled, with "all" (uid 0) selected, before the first query so
            // that query is not limited to one cashier.
            if (IsBakingDiscardHistory) LoadCashierFilterItems();
            LoadHistory();
        }

        /// <summary>
        /// Runs the query on a background task behind a waiting prompt, then passes the response to
        /// `InitData` on that same task.
        /// </summary>
        private void LoadHistory()
        {
            Task.Factory.StartNew(() =>
            {
                // Starts as an empty response; `InitData` treats a null or empty `data` list by
                // showing an empty history.
                QueryDiscardInventoriesResponseModel historyModel = new QueryDiscardInventoriesResponseModel();
                WaitingWorkerThread.Lock("报损记录查询".Localize(), "正在查询报损记录，请稍后...".Localize(), () =>
                {
                    var s = ObjectsContainer.GetObject<IDiscardInventoryServices>();
                    // Outside baking mode the query is limited to the current cashier, or has no
                    // cashier filter when no cashier is logged in.
                    long? cashierUid = Cashier.Current?.UId;
                    if (IsBakingDiscardHistory)
                        cashierUid = SelectedCashierUid > 0 ? SelectedCashierUid : (long?)null;
                    // The end time is moved to the last second of the end day, so an end date at
                    // midnight still includes that whole day. The product keyword is sent,
                    // trimmed, only in baking mode and only when it is not blank.
                    historyModel = s.QueryDiscardInventories(new QueryDiscardInventoriesRequestModel
                    {
                        startTime = StartDateTime,
                        endTime = EndDateTime.AddDays(1).AddSeconds(-1),
                        cashierUid = cashierUid,
                        productKeyword = IsBakingDiscardHistory && !String.IsNullOrWhiteSpace(ProductKeyword) ? ProductKeyword.Trim() : null
                    });
                    return true;
                });
                InitData(historyModel);
                return true;
            });
        }

        /// <summary>
        /// Rebuilds the history list from the response, newest first. Only status 1 and status 100
        /// records are kept.
        /// </summary>
        private void InitData(QueryDiscardInventoriesResponseModel historyModel)
        {
            using (DBThreadConnection.GetThreadConnection(Databases.PosDb))
            {
                int i = 0;
                List<Cashier> cashiers = null;
                if (IsBakingDiscardHistory)
                    cashiers = ObjectsContainer.GetObject<ICashierRepository>().GetAllCashier();
                if (historyModel != null && historyModel.data != null && historyModel.data.Any())
                {
                    historyModel.data = historyModel.data.OrderByDescending(T => T.createdDateTime).ToList();
                    List<DiscardHistoryItemViewModel> viewModels = new List<DiscardHistoryItemViewModel>();
                    foreach (var item in historyModel.data)
                    {
                        // Records with any other status are skipped. The index `i` grows only for
                        // kept records, so shown rows are numbered 0, 1, 2… with no gaps;
                        // `SelectItem` matches on this index.
                        if (item.status == 1 || item.status == 100)
                        {
                            var cashier = cashiers == null ? null : cashiers.FirstOrDefault(o => o.UId == item.cashierUid);
                            viewModels.Add(new DiscardHistoryItemViewModel(item, this, i++, cashier));
                        }
                    }
                    HistoryItems = new ObservableCollection<DiscardHistoryItemViewModel>(viewModels);
                    // The first, newest row is selected through its own command; if it has no
                    // command, nothing is selected.
                    if (HistoryItems != null && HistoryItems.Any() && HistoryItems.First().SelectCommand != null)
                    {
                        HistoryItems.First().SelectCommand.Execute(null);
                    }
                    else
                    {
                        SelectedItem = null;
                    }
                }
                else
                {
                    HistoryItems = new ObservableCollection<DiscardHistoryItemViewModel>();
                    SelectedItem = null;
                }
            }
        }

        #endregion

        #region Properties

        public ObservableCollection<DiscardHistoryItemViewModel> HistoryItems
        {
            get { return this.historyItems; }
            set
            {
                this.historyItems = value;
                RaiseNotifyPropertyChanged("HistoryItems");
            }
        }

        /// <summary>
        /// 选中项
        /// </summary>
        public DiscardHistoryItemViewModel SelectedItem
        {
            get { return this.selectedItem; }
            set
            {
                this.selectedItem = value;
                RaiseNotifyPropertyChanged("SelectedItem");
            }
        }

        public bool IsBakingDiscardHistory
        {
            get { return isBakingDiscardHistory; }
            set
            {
                isBakingDiscardHistory = value;
                RaiseNotifyPropertyChanged("IsBakingDiscardHistory");
            }
        }

        public ObservableCollection<DiscardHistoryCashierFilterItemViewModel> CashierFilterItems
        {
            get { return this.cashierFilterItems; }
            set
            {
                this.cashierFilterItems = value;
                RaiseNotifyPropertyChanged("CashierFilterItems");
            }
        }

        public long SelectedCashierUid
        {
            get { return this.selectedCashierUid; }
            set
            {
                this.selectedCashierUid = value;
                RaiseNotifyPropertyChanged("SelectedCashierUid");
            }
        }

        public string ProductKeyword
        {
            get { return this.productKeyword; }
            set
            {
                this.productKeyword = value;
                RaiseNotifyPropertyChanged("ProductKeyword");
            }
        }

        /// <summary>
        /// 开始日期
        /// </summary>
        public DateTime StartDateTime
        {
            get { return this.startDateTime; }
            set
            {
                // Dates too far in the past are moved forward by `CashierQueryRangeLimit`. The
                // user is told the allowed number of months, shown as 0 when no limit is set, and
                // the moved date is the one stored.
                var adjusted = CashierQueryRangeLimit.Clamp(value);
                if (adjusted != value)
                    MessageController.Alert(string.Format("仅可查询{0}个月内的数据！".Localize(),
                        CashierQueryRangeLimit.GetLimitMonths().GetValueOrDefault()), null, null, null);
                startDateTime = adjusted;
                RaiseNotifyPropertyChanged("StartDateTime");
            }
        }

        /// <summary>
        /// 结束日期
        /// </summary>
        public DateTime EndDateTime
        {
            get { return this.endDateTime; }
            set
            {
                // The end date is not limited or checked here; `SearchCommand` rejects a start
                // date later than the end date.
                this.endDateTime = value;
                RaiseNotifyPropertyChanged("EndDateTime");
            }
        }
        /// <summary>
        /// Price-type values from the common product attributes, loaded once in the constructor.
        /// </summary>
        internal List<long> DiscardPriceTypes;

        #endregion

        #region
        /// <summary>
        /// Fills the baking-mode cashier filter: first an "all" entry with uid 0, then the enabled
        /// cashiers (`Enable == 1`), ordered by job number and then name.
        /// </summary>
        private void LoadCashierFilterItems()
        {
            var items = new List<DiscardHistoryCashierFilterItemViewModel>();
            items.Add(new DiscardHistoryCashierFilterItemViewModel(0, "全部报损人员".Localize()));
            var cashiers = ObjectsContainer.GetObject<ICashierRepository>().GetAllCashier();
            if (cashiers != null && cashiers.Any())
            {
                foreach (var cashier in cashiers.Where(t => t != null && t.Enable == 1)
                    .OrderBy(t => t.JobNumber)
                    .ThenBy(t => t.Name))
                {
                    // The label is "Name JobNumber", trimmed, so a cashier without a job number
                    // shows just the name with no trailing space.
                    items.Add(new DiscardHistoryCashierFilterItemViewModel(cashier.UId,
                        string.Format("{0} {1}", cashier.Name, cashier.JobNumber).Trim()));
                }
            }
            CashierFilterItems = new ObservableCollection<DiscardHistoryCashierFilterItemViewModel>(items);
            SelectedCashierUid = 0;
        }

        #endregion

        #region Commands

        /// <summary>
        /// Sets quick date ranges that end today and include today. For example, "Three" starts two
        /// days back (3 days), "Week" starts six days back (7), "Month" starts 29 days back (30),
        /// and any other value acts like "Week". It does not reload the list; the user still runs a
        /// search.
        /// </summary>
        public IViewCommand DateSelectCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    string strParam = Convert.ToString(obj);
                    DateTime dtNow = DateTime.Now.Date;
                    switch (strParam)
                    {
                        case "One":
                            // Going through the `StartDateTime` setter means the range limit can
                            // shorten a long range and show an alert.
                            StartDateTime = dtNow;
                            break;
                        case "Three":
                            StartDateTime = dtNow.AddDays(-2);
                            break;
                        case "Week":
                            StartDateTime = dtNow.AddDays(-6);
                            break;
                        case "Month":
                            StartDateTime = dtNow.AddDays(-29);
                            break;
                        default:
                            StartDateTime = dtNow.AddDays(-6);
                            break;
                    }
                    EndDateTime = dtNow;
                });
            }
        }

        public IViewCommand CancelDiscardCommand
        {
            get { return new ActionCommand(CancelDiscard); }

        }

        /// <summary>
        /// Needs the edit permission; the permission is checked again on every read. With
        /// permission, editing is allowed when nothing is selected or when the selected record has
        /// no `OriginalDiscardInventoryId`.
        /// </summary>
        public bool CanEditDiscard
        {
            get
            {
                if (!ModuleMainCommon.CashierAuthentication(enableChangeCashier: false, verify: new CashierAuthVerify(CashierAuthKey.DiscardInventoryEdit)))
                    return false;
                var item = SelectedItem;
                return item == null || !item.OriginalDiscardInventoryId.HasValue;
            }
        }

        public bool CanReverseDiscard
        {
            get { return canReverseDiscard; }
            set
            {
                canReverseDiscard = value;
                RaiseNotifyPropertyChanged("CanReverseDiscard");
            }
        }

        public IViewCommand ReverseDiscardCommand
        {
            get { return new ActionCommand(ReverseDiscard); }
        }

        /// <summary>
        /// Checks that the start date is not after the end date before querying again with the
        /// current filters.
        /// </summary>
        public IViewCommand SearchCommand
        {
            get
            {
                return new ActionCommand((obj) =>
                {
                    if (StartDateTime > EndDateTime)
                    {
                        MessageController.Alert("起始日期大于结束日期,请重新选择！".Localize(), null, null, null);
                        return;
                    }
                    LoadHistory();
                });
            }
        }

        public IViewCommand PrintCommand
        {
            get
            {
                return new ActionCommand(_ =>
                {
                    // Does nothing when no record is selected or it has no product lines.
                    if (this.SelectedItem == null || this.SelectedItem.ProductItems == null)
                        return;
                    List<IDiscardInventoryItem> discardInventoryItems = new List<IDiscardInventoryItem>();
                    // Copies each product line into a print item, taking product fields from
                    // `BelongProduct` and the reason and unit uids from the line's discard record.
                    foreach (var item in this.SelectedItem.ProductItems)
                    {
                        V_DiscardInventoryItem discardInventoryItem = new V_DiscardInventoryItem()
                        {
                            Barcode = item.BelongProduct.barcode,
                            Name = item.ProductName,
                            Category = item.CategoryName,
                            Color = item.BelongProduct.attribute1,
                            Rule = item.BelongProduct.attribute2,
                            Reason = item.Reason,
                            Unit = item.UnitName,
                            Attribute6 = item.BelongProduct.attribute6,
                            BelongProduct = item.BelongProduct,
                            productUid = item.BelongProduct.uId,
                            quantity = item.Quantity,
                            buyPrice = item.BuyPrice,
                            sellPrice = item.SellPrice,
                            reasonUid = item.DiscardInventoryItem.reasonUid,
                            productUnitUid = item.DiscardInventoryItem.productUnitUid
                        };
                        discardInventoryItems.Add(discardInventoryItem);
                    }
                    // The ticket header is the account's company name plus the discard title,
                    // centred to the configured ticket width.
                    string ticketHeaderInfo = StringHelper.PushCenter(SecurityContext.Account.Company + "商品报损".Localize(), GlobalProperty.TicketPrintSize);
                    DiscardTemp discardTemp = DiscardTemp.Current;
                    // `DiscardTemp.Current` is a shared template, so it is cleared before this
                    // record's values are set.
                    discardTemp.ClearTemplate();
                    string cashierDisplay = FormatCashier(Cashier.Current);
                    // The record's own cashier print name is used when it has one; otherwise the
                    // currently logged-in cashier is printed.
                    string printDisplay = string.IsNullOrEmpty(this.SelectedItem.CashierPrintName)
                        ? cashierDisplay
                        : this.SelectedItem.CashierPrintName;
                    // Whether the cashier may reprint is worked out at print time and passed to
                    // the template as a flag.
                    discardTemp.SetParam(cashierDisplay, this.SelectedItem.DateTimeInfo, this.SelectedItem.Remark, discardInventoryItems, ModuleMainCommon.CashierAuthentication(enableChangeCashier: false, verify: new CashierAuthVerify(CashierAuthKey.RePrint)), printDisplay);
                    AppPrinter.getAppPrinter().AddTicketItem(ticketHeaderInfo, discardTemp, false);
                    AppMessageBox.Show("打印成功！".Localize(), System.Windows.Forms.FormStartPosition.CenterScreen);
                });
            }
        }

        /// <summary>
        /// Formats a cashier as "Name(JobNumber)", or returns an empty string when there is no
        /// cashier.
        /// </summary>
        internal static string FormatCashier(Cashier cashier)
        {
            if (cashier == null)
                return string.Empty;
            return string.Format("{0}({1})", cashier.Name, cashier.JobNumber);
        }

        #endregion

        #region 方法

        /// <summary>
        /// 撤销报损
        /// </summary>
        /// <param name="obj"></param>
        private void CancelDiscard(object obj)
        {
            if (selectedItem == null)
                return;
            // Only an explicit Cancel stops here; any other answer goes on with the cancellation.
            if (MessageController.OKCancel("确认撤销报损记？".Localize(), null, null, null, null) == MessageBoxResult.Cancel)
                return;
            string msg = string.Empty;
            if (WaitingWorkerThread.LockForWPF("正在撤销报损记录".Localize(), () =>
            {
                // Each request gets a new uid from `UIdGenerator`; the service reports any failure
                // text through `msg`.
                var request = new CancelDiscardRequestModel()
                {
                    cashierUid = Cashier.Current.UId,
                    discardInventoryId = this.selectedItem.Id,
                    uid = UIdGenerator.CreateNew()
                };
                var services = ObjectsContainer.GetObject<IDiscardInventoryServices>();
                return services.CancelDiscardInventory(request,ref msg);
            }))
            {
                // After removal, the row that moves into the removed row's index is selected. If
                // the removed row was last, the new last row is selected instead: with 3 rows and
                // index 2 removed, the count becomes 2, index 2 is out of range, and index 1 is
                // selected.
                int selectedIndex = this.HistoryItems.IndexOf(this.selectedItem);
                this.HistoryItems.Remove(this.selectedItem);
                if (this.HistoryItems.Count == 0)
                {
                    this.SelectedItem = null;
                    return;
                }
                else if (selectedIndex < 0 || selectedIndex >= this.HistoryItems.Count)
                {
                    selectedIndex = this.HistoryItems.Count - 1;
                }
                // Every row's flag is cleared first so exactly one row ends up marked as selected.
                foreach (var item in this.HistoryItems)
                {
                    item.IsSelect = false;
                }
                this.SelectedItem = this.HistoryItems[selectedIndex];
                this.SelectedItem.IsSelect = true;
            }
            else
            {
                // On failure an alert appears only when the service gave a message.
                if (!string.IsNullOrEmpty(msg))
                    MessageController.Alert("撤销报损记录失败".Localize() + "：" + msg, null, null, null);
            }
        }

        private void ReverseDiscard(object obj)
        {
            if (selectedItem == null)
                return;
            if (!CanReverseDiscard)
                return;
            // Reversing changes product stock, so it goes on only when the user answers Yes.
            if (MessageController.OKCancel(
                "冲销该单据会影响单据相关的商品库存，是否继续？".Localize(),
                "提示".Localize(),
                "是".Localize(),
                "否".Localize(),
                null) != MessageBoxResult.Yes)
                return;
            string msg = string.Empty;
            if (WaitingWorkerThread.LockForWPF("正在冲销报损记录".Localize(), () =>
            {
                var request = new ReverseDiscardRequestModel()
                {
                    cashierUid = Cashier.Current.UId,
                    discardInventoryId = this.selectedItem.Id,
                    submitType = this.selectedItem.SubmitType > 0 ? this.selectedItem.SubmitType : (this.selectedItem.Status == 100 ? 2 : 1),
                    uid = UIdGenerator.CreateNew()
                };
                var services = ObjectsContainer.GetObject<IDiscardInventoryServices>();
                return services.ReverseDiscardInventory(request, ref msg);
            }))
            {
                // On success the list is queried again through the search command, which also
                // checks the date order again.
                SearchCommand.Execute(null);
            }
            else
            {
                if (!string.IsNullOrEmpty(msg))
                    MessageController.Alert("冲销报损记录失败".Localize() + "：" + msg, null, null, null);
            }
        }

        /// <summary>
        /// Returns true when the selected record can go into editing. Records with a status other
        /// than 100 need no preparation. Status 100 records first load their linked data from the
        /// service by id.
        /// </summary>
        public bool TryPrepareSelectedItemForEdit(out string msg)
        {
            msg = string.Empty;
            if (this.SelectedItem == null)
            {
                msg = "未选择报损单".Localize();
                return false;
            }
            if (this.SelectedItem.Status != 100)
                return true;
            QueryDiscardInventoryByIdResponseModel responseModel = null;
            if (!WaitingWorkerThread.LockForWPF("正在获取报损修改数据".Localize(), () =>
            {
                var services = ObjectsContainer.GetObject<IDiscardInventoryServices>();
                responseModel = services.QueryDiscardInventoryById(new QueryDiscardInventoryByIdRequestModel
                {
                    discardInventoryId = this.SelectedItem.Id
                });
                // Counts as success only when the response exists, reports success and has data.
                return responseModel != null && responseModel.Status == ResponseStatus.Success && responseModel.data != null;
            }))
            {
                // The failure message comes from the response when it has one; otherwise a generic
                // failure message is used.
                if (responseModel != null && !string.IsNullOrEmpty(responseModel.GetMessage()))
                    msg = responseModel.GetMessage();
                if (string.IsNullOrEmpty(msg))
                    msg = "获取已审核报损关联数据失败".Localize();
                return false;
            }
            if (responseModel == null || responseModel.data == null)
            {
                msg = "获取已审核报损关联数据失败".Localize();
                return false;
            }
            // The loaded data is handed to the selected row before the caller goes on with
            // editing.
            this.SelectedItem.ApplyApprovedEditGroup(responseModel.data);
            return true;
        }

        /// <summary>
        /// 选中
        /// </summary>
        /// <param name="index"></param>
        public void SelectItem(long index)
        {
            if (this.HistoryItems != null && this.HistoryItems.Any())
            {
                foreach (var item in this.HistoryItems)
                {
                    item.IsSelect = item.Index == index;
                }
                this.SelectedItem = this.HistoryItems.FirstOrDefault(T => T.IsSelect == true);
            }
        }

        #endregion

        #region field

        private ObservableCollection<DiscardHistoryItemViewModel> historyItems;
        private DiscardHistoryItemViewModel selectedItem;
        private bool isBakingDiscardHistory;
        private ObservableCollection<DiscardHistoryCashierFilterItemViewModel> cashierFilterItems;
        private long selectedCashierUid;
        private string productKeyword;
        private DateTime startDateTime;
        private DateTime endDateTime;
        private bool canReverseDiscard;

        #endregion

    }
}
