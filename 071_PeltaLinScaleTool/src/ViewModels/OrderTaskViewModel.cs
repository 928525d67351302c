/*
 * Drives the paged order task list. LoadCommand registers for device refresh callbacks, builds the
 * page-size labels and loads every task matching the chosen execute state into AllOrderTasks.
 * RefreshCurrentGrid then slices that list into OrderTasks for the current page. Changing the
 * state filter reloads from the repository, while page changes, page-size changes and the two date
 * sorts only re-slice the list already held. RefreshTaskAction patches rows in place on the UI
 * thread or reloads everything, and UnloadCommand unregisters it and drops the lists.
 */
using PeltaLin.Core;
using PeltaLin.ScaleTool.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace PeltaLin.ScaleTool.ViewModels
{
    public class OrderTaskViewModel : Bindable
    {
        public DateTime StartDateTime { get; set; }
        public DateTime EndDateTime { get; set; }

        public List<OrderTaskItemViewModel> OrderTasks { get; set; }

        public List<OrderTaskItemViewModel> AllOrderTasks { get; set; }

        private OrderTaskDetailViewModel currOrderTaskDetailViewModel;
        public OrderTaskDetailViewModel CurrOrderTaskDetailViewModel
        {
            get { return currOrderTaskDetailViewModel; }
            set
            {
                currOrderTaskDetailViewModel = value;
                RaiseNotifyPropertyChanged("CurrOrderTaskDetailViewModel");
            }
        }

        /// <summary>
        /// Setting the filter raises the three radio flags and then reloads. LoadData must run
        /// before RefreshCurrentGrid because the grid slices AllOrderTasks. The page index is kept,
        /// so a shorter result can leave the current page empty.
        /// </summary>
        private ScaleDownloadState executeChooseStatus;
        public ScaleDownloadState ExecuteChooseStatus
        {
            get { return executeChooseStatus; }
            set
            {
                executeChooseStatus = value;
                RaiseNotifyPropertyChanged("ExecuteChooseStatus");
                RaiseNotifyPropertyChanged("AllExecute");
                RaiseNotifyPropertyChanged("HaveExecute");
                RaiseNotifyPropertyChanged("UnExecute");
                LoadData();
                RefreshCurrentGrid();
            }
        }

        public bool AllExecute
        {
            get { return this.ExecuteChooseStatus == ScaleDownloadState.AllExecute; }
        }

        public bool HaveExecute
        {
            get { return this.ExecuteChooseStatus == ScaleDownloadState.HaveExecute; }
        }

        public bool UnExecute
        {
            get { return this.ExecuteChooseStatus == ScaleDownloadState.UnExecute; }
        }

        /// <summary>
        /// Goes through the property setter so that a state change reloads and re-slices the list.
        /// </summary>
        internal void DownloadStateChanged(ScaleDownloadState state)
        {
            ExecuteChooseStatus = state;
        }

        /// <summary>
        /// Maps a page-size mode to rows per page; for example, mode 1 gives 50. PageCurrCountModes
        /// holds the same keys as display labels.
        /// </summary>
        private Dictionary<int, int> pageCurrCountModes = new Dictionary<int, int>()
        {
            {0,20},
            {1,50},
            {2,100}
        };

        public Dictionary<int, string> PageCurrCountModes { get; set; }

        private int selectPageCountMode;
        public int SelectPageCountMode
        {
            get { return selectPageCountMode; }
            set
            {
                selectPageCountMode = value;
                RaiseNotifyPropertyChanged("SelectPageCountMode");

                // The key test uses the label dictionary built in LoadCommand, while the row count
                // comes from the private map. The page index is not reset, so switching from 20 to
                // 100 rows while on page 3 starts the slice at row 200.
                if (PageCurrCountModes.ContainsKey(selectPageCountMode))
                {
                    PageCurrCount = this.pageCurrCountModes[selectPageCountMode];
                    RefreshCurrentGrid();
                }
            }
        }

        private int pageTotalSize;

        public int PageTotalSize
        {
            get { return pageTotalSize; }
            set
            {
                pageTotalSize = value;
                RaiseNotifyPropertyChanged("PageTotalSize");
            }
        }

        private int pageCurrCount;
        public int PageCurrCount
        {
            get { return pageCurrCount; }
            set
            {
                pageCurrCount = value;
                RaiseNotifyPropertyChanged("PageCurrCount");
            }
        }

        private int currModeIndex;

        public int CurrModeIndex
        {
            get { return currModeIndex; }
            set
            {
                currModeIndex = value;
                RaiseNotifyPropertyChanged("CurrModeIndex");
            }
        }


        /// <summary>
        /// The parameter is the 1-based page number chosen in the view.
        /// </summary>
        public IViewCommand PageIndexChangedCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    CurrModeIndex = Convert.ToInt32(obj);
                    RefreshCurrentGrid();
                });
            }
        }

        public IViewCommand LoadCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    // Registering here lets device results reach this list while it is shown.
                    MainWindowModel.Current.RefreshTaskAction = RefreshTaskAction;
                    PageCurrCountModes = new Dictionary<int, string>();
                    foreach (var m in this.pageCurrCountModes)
                    {
                        PageCurrCountModes.Add(m.Key, m.Value + "条/页");
                    }
                    RaiseNotifyPropertyChanged("PageCurrCountModes");

                    CurrOrderTaskDetailViewModel = null;
                    this.EndDateTime = DateTime.Now;
                    this.StartDateTime = EndDateTime.AddMonths(-1);
                    RaiseNotifyPropertyChanged("EndDateTime");
                    RaiseNotifyPropertyChanged("StartDateTime");
                    // The field is set without notification so that the page index is already 1
                    // for LoadData and the slice; the notification follows afterwards. On first
                    // load selectPageCountMode still holds its default 0, which gives 20 rows per
                    // page.
                    currModeIndex = 1;
                    this.PageCurrCount = this.pageCurrCountModes[selectPageCountMode];
                    LoadData();
                    RaiseNotifyPropertyChanged("CurrModeIndex");
                    RefreshCurrentGrid();
                });
            }
        }


        public IViewCommand UnloadCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    // Unregistering first and then nulling both lists makes the null check in
                    // RefreshTaskAction discard any update that is still queued.
                    MainWindowModel.Current.RefreshTaskAction = null;
                    AllOrderTasks?.Clear();
                    OrderTasks?.Clear();
                    AllOrderTasks = null;
                    OrderTasks = null;
                    PageCurrCountModes?.Clear();
                    CurrOrderTaskDetailViewModel = null;
                });
            }
        }

        private void LoadData()
        {
            IScaleToolRepository repository = InstanceFactory.Current.GetInstance<IScaleToolRepository>();
            // HaveExecute filters to status 1 and UnExecute to status 0. Any other state passes
            // null.
            int? status = null;
            if (this.executeChooseStatus == ScaleDownloadState.HaveExecute)
            {
                status = 1;
            }
            else if (this.executeChooseStatus == ScaleDownloadState.UnExecute)
            {
                status = 0;
            }

            var orderTasks = repository.GetOrderTasks(status);
            List<OrderTaskItemViewModel> models = new List<OrderTaskItemViewModel>();
            if (orderTasks != null && orderTasks.Any())
            {
                // Serial numbers here run across the whole list; RefreshCurrentGrid later
                // renumbers each page from 1.
                int sector = 1;
                foreach (var item in orderTasks)
                {
                    OrderTaskItemViewModel model = new OrderTaskItemViewModel()
                    {
                        SerialNumber = sector++,
                        uid = item.uid,
                        OrderTaskNumber = item.orderNumber,
                        
                        ruleUid = item.ruleUid,
                        scaleNumber = item.scaleNumber,
                        scaleName = item.scaleName,
                        brandName = item.brandName,
                        modelName = item.modelName,
                        ipAddress = item.ipAddress,
                        portNumber = item.portNumber,

                        operateType = item.operateType,
                        priceType = item.priceType,
                        productNum = item.productNum,
                        ExecuteStatus = item.status,
                        remark = item.remark,
                        finishedDatetime = item.finishedDatetime,
                        scheduleRemark = item.scheduleRemark,
                        scheduleDatetime = item.scheduleDatetime,
                        createDatetime = item.createDatetime,
                        Action = ShowDetailAction
                    };
                    models.Add(model);
                }
            }

            // An empty or null result still leaves an empty list, so later slicing and lookups
            // have a list to work on.
            this.AllOrderTasks = new List<OrderTaskItemViewModel>(models);
            this.PageTotalSize = AllOrderTasks.Count;
        }

        public void RefreshTaskAction(PeltaLin.POSExternalDeviceServiceFramework.Scales.BarcodeScales.ScaleToolDeviceSetting deviceSetting)
        {
            // The update is queued on the application dispatcher so that the lists and bound rows
            // change on the UI thread.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // Null lists mean the view was unloaded, so the update is dropped.
                if (this.AllOrderTasks == null || this.OrderTasks == null)
                {
                    return;
                }
                // A call without a device setting triggers a full reload and re-slice instead of a
                // single-row patch.
                if (deviceSetting == null)
                {
                    LoadData();
                    RefreshCurrentGrid();
                    return;
                }
                // Rows are matched by uid. The second lookup, in AllOrderTasks, covers tasks that
                // are not on the shown page.
                var currItem = this.OrderTasks.FirstOrDefault(T => T.uid == deviceSetting.Uid);
                if (currItem != null)
                {
                    currItem.ExecuteStatus = deviceSetting.status;
                    currItem.finishedDatetime = deviceSetting.finishedDatetime;
                    currItem.scheduleRemark = deviceSetting.TransferMessage;
                }

                currItem = this.AllOrderTasks.FirstOrDefault(T => T.uid == deviceSetting.Uid);
                if (currItem != null)
                {
                    currItem.ExecuteStatus = deviceSetting.status;
                    currItem.finishedDatetime = deviceSetting.finishedDatetime;
                    currItem.scheduleRemark = deviceSetting.TransferMessage;
                }

                // If the patched task is the one whose detail is open, its finished time is
                // refreshed in the same slash format as the row strings. A missing finished time
                // gives an empty string.
                if (currItem != null && this.CurrOrderTaskDetailViewModel != null && this.CurrOrderTaskDetailViewModel.ItemViewModel.uid == currItem.uid)
                {
                    this.CurrOrderTaskDetailViewModel.FinishedDatetimeStr = !currItem.finishedDatetime.HasValue ? "" : currItem.finishedDatetime.Value.ToString("yyyy/MM/dd HH:mm").Replace('-', '/');
                }
            }));
        }

        public void ShowDetailAction(OrderTaskItemViewModel item)
        {
            // The detail receives a close callback that sets this property back to null.
            CurrOrderTaskDetailViewModel = new OrderTaskDetailViewModel(item, () =>
            {
                CurrOrderTaskDetailViewModel = null;
            });
        }

        private void RefreshCurrentGrid()
        {
            // Pages are 1-based, so with 20 rows per page, page 3 starts at index 40. For 45
            // tasks, 40 + 20 is not below 45, so the last branch takes GetRange(40, 5). For 100
            // tasks the middle branch takes GetRange(40, 20).
            int start = PageCurrCount * (CurrModeIndex - 1);//当前页起始索引
            // A page index of 0 or below, or a start past the end of the list, yields an empty page.
            if (start < 0 || start > AllOrderTasks.Count)
            {
                OrderTasks = new List<OrderTaskItemViewModel>();
            }
            else if ((start + PageCurrCount) < AllOrderTasks.Count)
            {
                OrderTasks = AllOrderTasks.GetRange(start, PageCurrCount);
            }
            else
            {
                // start may equal Count, which gives an empty page.
                OrderTasks = AllOrderTasks.GetRange(start, AllOrderTasks.Count - start);
            }

            // Serial numbers restart at 1 on each page, overwriting the list-wide numbering from
            // LoadData. GetRange shares row objects with AllOrderTasks, so the new numbers show in
            // both lists.
            int sector = 1;
            foreach (var product in OrderTasks)
            {
                product.SerialNumber = sector++;
            }

            // OrderTasks is replaced rather than changed, so only this notification tells the view
            // to rebind.
            RaiseNotifyPropertyChanged("OrderTasks");
        }

        bool IsScheduleSort { get; set; }

        /// <summary>
        /// Each call flips the order, starting with ascending on the first call. Tasks without a
        /// schedule time sort before all others when ascending and after them when descending. The
        /// current page index is kept.
        /// </summary>
        internal void ResetScheduleDatetimeSort()
        {
            this.IsScheduleSort = !IsScheduleSort;
            if (this.IsScheduleSort)
            {
                AllOrderTasks = AllOrderTasks.OrderBy(T => T.scheduleDatetime).ToList();
            }
            else
            {
                AllOrderTasks = AllOrderTasks.OrderByDescending(T => T.scheduleDatetime).ToList();
            }

            RefreshCurrentGrid();
        }

        bool IsCreateSort { get; set; }
        /// <summary>
        /// Uses the same toggle as the schedule sort, keyed on the creation time.
        /// </summary>
        internal void ResetCreateDatetimeSort()
        {
            this.IsCreateSort = !IsCreateSort;
            if (this.IsCreateSort)
            {
                AllOrderTasks = AllOrderTasks.OrderBy(T => T.createDatetime).ToList();
            }
            else
            {
                AllOrderTasks = AllOrderTasks.OrderByDescending(T => T.createDatetime).ToList();
            }

            RefreshCurrentGrid();
        }
    }
}
