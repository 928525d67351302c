/*
 * Drives a dialog that lists cloud discount-code tasks for a date range, filters them by task
 * number, and hands a chosen task's products to the caller. The range defaults to a week on either
 * side of today, and the first query is queued to the dispatcher; SearchCommand reruns it.
 * LoadCloudTasks fetches one page of tasks, SetTaskList rebuilds TaskList, and ApplyTaskFilter
 * sets each item's IsVisible before raising HasTaskList and TaskVisibleChanged. The two import
 * commands page through the chosen task's products, optionally drop printed ones, and pass the
 * result to the confirm callback.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Threading;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.UIKit;

namespace PeltaLin.LabelPriceTagModule.ViewModels.DiscountCode
{
    public class CloudTaskViewModel : Bindable
    {
        /// <summary>
        /// This owner-supplied callback receives the selected task and its filtered products, and
        /// it is the only way imported products leave this class. When it is null, an import runs
        /// its queries and then does nothing.
        /// </summary>
        private readonly Action<DiscountCodeTaskItem, IEnumerable<DiscountCodeTaskProductItem>> confirmAction;
        private DateTime startDate;
        private DateTime endDate;
        private string searchText;
        private ObservableCollection<CloudTaskItemViewModel> taskList;
        private bool hasTaskListTip;

        public CloudTaskViewModel(Action<DiscountCodeTaskItem, IEnumerable<DiscountCodeTaskProductItem>> confirmAction)
        {
            this.confirmAction = confirmAction;
            StartDate = DateTime.Now.Date.AddDays(-7);
            EndDate = DateTime.Now.Date.AddDays(7);
            TaskList = new ObservableCollection<CloudTaskItemViewModel>();
            // The first load is queued with DispatcherPriority.Loaded rather than called inline,
            // so it does not run inside the constructor.
            PeltalinApplication.BeginInvoke(() => LoadCloudTasks(), DispatcherPriority.Loaded);
        }

        /// <summary>
        /// Raised at the end of every ApplyTaskFilter, which means after each reload and after each
        /// SearchText change.
        /// </summary>
        public event Action TaskVisibleChanged;

        public DateTime StartDate
        {
            get { return startDate; }
            set
            {
                if (startDate == value)
                {
                    return;
                }

                startDate = value;
                RaiseNotifyPropertyChanged("StartDate");
            }
        }

        public DateTime EndDate
        {
            get { return endDate; }
            set
            {
                if (endDate == value)
                {
                    return;
                }

                endDate = value;
                RaiseNotifyPropertyChanged("EndDate");
            }
        }

        public string SearchText
        {
            get { return searchText; }
            set
            {
                if (searchText == value)
                {
                    return;
                }

                searchText = value;
                RaiseNotifyPropertyChanged("SearchText");
                // Filtering is local: typing only re-evaluates the visibility of already loaded
                // items and never queries the service.
                ApplyTaskFilter();
            }
        }

        public ObservableCollection<CloudTaskItemViewModel> TaskList
        {
            get { return taskList; }
            private set
            {
                taskList = value;
                RaiseNotifyPropertyChanged("TaskList");
                RaiseNotifyPropertyChanged("HasTaskList");
            }
        }

        public bool HasTaskList
        {
            // Only visible items count, so a non-empty list whose items are all filtered out
            // reports false.
            get { return TaskList != null && TaskList.Any(o => o.IsVisible); }
        }

        public bool HasTaskListTip
        {
            get { return hasTaskListTip; }
            private set
            {
                if (hasTaskListTip == value)
                {
                    return;
                }

                hasTaskListTip = value;
                RaiseNotifyPropertyChanged("HasTaskListTip");
            }
        }

        public IViewCommand SearchCommand
        {
            get { return new ActionCommand(obj => LoadCloudTasks()); }
        }

        public IViewCommand AddAllProductsCommand
        {
            get { return new ActionCommand(obj => ImportTaskProducts(obj as CloudTaskItemViewModel, false)); }
        }

        /// <summary>
        /// Same as AddAllProductsCommand, except that products whose printState is 1 are dropped.
        /// </summary>
        public IViewCommand AddUnprintedProductsCommand
        {
            get { return new ActionCommand(obj => ImportTaskProducts(obj as CloudTaskItemViewModel, true)); }
        }

        private void ImportTaskProducts(CloudTaskItemViewModel selectedTask, bool onlyUnprinted)
        {
            // A command parameter that is not a CloudTaskItemViewModel casts to null and is
            // refused, and so is an item hidden by the filter.
            if (selectedTask == null || !selectedTask.IsVisible)
            {
                LabelPricePrintHelper.AppMessageBox_Show(LocalizeExtensions.Localize("未选择云端任务，请确认！"));
                return;
            }

            // QueryAllTaskProducts returns null on failure and an empty list when the task has no
            // products; both cases stop here.
            var taskProducts = QueryAllTaskProducts(selectedTask.SourceTask.uid);
            if (taskProducts == null || taskProducts.Count == 0)
            {
                LabelPricePrintHelper.AppMessageBox_Show(LocalizeExtensions.Localize("当前云端任务没有可导入商品，请确认！"));
                return;
            }

            // Null entries are always removed, and with onlyUnprinted items with printState 1 go
            // as well. For example, 10 products with 4 printed yield 6.
            taskProducts = onlyUnprinted
                ? taskProducts.Where(o => o != null && o.printState != 1).ToList()
                : taskProducts.Where(o => o != null).ToList();
            if (taskProducts.Count == 0)
            {
                LabelPricePrintHelper.AppMessageBox_Show(onlyUnprinted
                    ? LocalizeExtensions.Localize("当前云端任务没有可导入的未打印商品，请确认！")
                    : LocalizeExtensions.Localize("当前云端任务没有可导入商品，请确认！"));
                return;
            }

            if (confirmAction != null)
            {
                confirmAction(selectedTask.SourceTask, taskProducts);
            }
        }

        private void LoadCloudTasks()
        {
            // Only the date parts are used. The request stretches them to 00:00:00 on the start
            // day and 23:59:59 on the end day.
            var startDate = StartDate.Date;
            var endDate = EndDate.Date;
            DiscountCodeTaskPageResult pageResult = null;
            if (endDate.Date < startDate.Date)
            {
                LabelPricePrintHelper.AppMessageBox_Show(LocalizeExtensions.Localize("所选结束日期不能早于开始日期，请确认！"));
                return;
            }

            // Both ends are inclusive, so the start day plus 30 is the latest accepted end and
            // plus 31 is rejected. The constructor's default 14-day span passes.
            if (endDate.Date > startDate.Date.AddDays(30))
            {
                LabelPricePrintHelper.AppMessageBox_Show(LocalizeExtensions.Localize("所选日期区间应小于等于30天，请确认！"));
                return;
            }

            var msg = string.Empty;
            // pageResult and msg are assigned inside the delegate and read after the call. A false
            // result is treated as failure, and the delegate returns false when QueryTaskPage
            // returns null.
            var isSuccess = PosTouch.WaitingWorkerThread.LockForWPF(
                LocalizeExtensions.Localize("系统正在加载云端任务，请稍候！"),
                () =>
                {
                    var service = ObjectsContainer.GetObject<IDiscountCodeTaskServices>(false);
                    var requestModel = new DiscountCodeTaskPageRequestModel
                    {
                        startTaskDateTime = startDate.ToString("yyyy-MM-dd 00:00:00"),
                        endTaskDateTime = endDate.ToString("yyyy-MM-dd 23:59:59"),
                        currentPage = 1,
                        pageSize = 100
                    };

                    // Only page 1 with pageSize 100 is requested. Any further tasks show up only
                    // through HasTaskListTip.
                    pageResult = service.QueryTaskPage(requestModel, out msg);
                    return pageResult != null;
                },
                0);

            if (!isSuccess)
            {
                // A blank service message is replaced by a generic retry prompt, so the failure
                // box never ends with an empty reason.
                if (string.IsNullOrWhiteSpace(msg))
                {
                    msg = LocalizeExtensions.Localize("请稍后重试");
                }
                LabelPricePrintHelper.AppMessageBox_Show(LocalizeExtensions.Localize("查询云端任务失败：") + msg);
                return;
            }

            // A null result counts as 0 items. So totalSize 130 with 100 returned tasks, or any
            // positive totalSize with a null list, sets the tip.
            HasTaskListTip = pageResult.totalSize > (pageResult.result == null ? 0 : pageResult.result.Count);
            SetTaskList(pageResult.result);
        }

        private List<DiscountCodeTaskProductItem> QueryAllTaskProducts(long taskUid)
        {
            var msg = string.Empty;
            var products = new List<DiscountCodeTaskProductItem>();
            var isSuccess = PosTouch.WaitingWorkerThread.Lock(
                LocalizeExtensions.Localize("正在查询任务商品"),
                LocalizeExtensions.Localize("系统正在加载任务商品，请稍候！"),
                () =>
                {
                    // Up to 100 pages of 100 may be requested, but the page-1 check rejects totals
                    // above 5000, so an accepted task needs at most 50 pages.
                    for (var pageIndex = 1; pageIndex <= 100; pageIndex++)
                    {
                        var requestModel = new DiscountCodeTaskProductPageRequestModel
                        {
                            taskUid = taskUid,
                            currentPage = pageIndex,
                            pageSize = 100
                        };
                        var service = ObjectsContainer.GetObject<IDiscountCodeTaskServices>(false);
                        var queryResult = service.QueryTaskProductPage(requestModel, out msg);
                        if (queryResult == null)
                        {
                            return false;
                        }

                        // totalSize is checked only on the first page. The custom msg reaches the
                        // failure box because it is set after QueryTaskProductPage has written
                        // msg.
                        if (pageIndex == 1 && queryResult.totalSize > 5000)
                        {
                            msg = LocalizeExtensions.Localize("任务商品超过5000个，请缩小/拆分任务后再导入。");
                            return false;
                        }

                        if (queryResult.result != null)
                        {
                            products.AddRange(queryResult.result);
                        }

                        // The loop stops once the collected count reaches totalSize or a page
                        // comes back empty. For example, totalSize 250 gives pages of 100, 100 and
                        // 50; after page 3 the count is 250 and the loop ends.
                        if (products.Count >= queryResult.totalSize || queryResult.result == null || queryResult.result.Count == 0)
                        {
                            break;
                        }
                    }

                    return true;
                },
                0,
                false,
                true);

            if (!isSuccess)
            {
                if (string.IsNullOrWhiteSpace(msg))
                {
                    msg = LocalizeExtensions.Localize("请稍后重试");
                }
                LabelPricePrintHelper.AppMessageBox_Show(LocalizeExtensions.Localize("查询云端任务商品失败：") + msg);
                return null;
            }

            return products;
        }

        private void SetTaskList(IEnumerable<DiscountCodeTaskItem> tasks)
        {
            TaskList.Clear();
            if (tasks != null)
            {
                foreach (var task in tasks)
                {
                    // Null tasks, tasks with a negative taskState and tasks without a taskNo are
                    // never listed. A non-blank TaskNo is required because ApplyFilter calls
                    // IndexOf on it.
                    if (task == null || task.taskState < 0 || string.IsNullOrWhiteSpace(task.taskNo))
                    {
                        continue;
                    }
                    TaskList.Add(new CloudTaskItemViewModel(task));
                }
            }

            // Re-applies the current SearchText so that a reload keeps the user's filter.
            ApplyTaskFilter();
        }

        private void ApplyTaskFilter()
        {
            var searchKey = SearchText == null ? string.Empty : SearchText.Trim();
            foreach (var task in TaskList)
            {
                task.ApplyFilter(searchKey);
            }

            RaiseNotifyPropertyChanged("HasTaskList");
            if (TaskVisibleChanged != null)
            {
                TaskVisibleChanged();
            }
        }
    }
}
