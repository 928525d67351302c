/*
 * Lets the user pick one production plan from an ERP query over a date range and passes it back to
 * the label price tag page. The constructor sets the range and an optional preselected plan, then
 * defers InitData to the dispatcher, and InitData loads the list through LoadStockFlowList.
 * SearchCommand checks the dates and then reloads. Each loaded row points back to this model, so
 * selecting a row calls AddToStockFlowDic to clear the others, and ConfirmCommand packages the
 * selected row for the page.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.PluginManage;
using PeltaLin.UIKit;
using PosTouch;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;

namespace PeltaLin.LabelPriceTagModule
{
    public class ScreenPlanListViewModel : Bindable
    {
        /// <summary>
        /// A non-empty Dictionary&lt;long, string&gt; restores the page's last date range and
        /// preselects the plan whose uid equals its first key. Any other argument, null included,
        /// starts from today's midnight up to the current time and leaves SelectPlanUid at 0.
        /// </summary>
        public ScreenPlanListViewModel(LabelPriceTagViewModel viewModel, object obj)
        {
            this.PageViewModel = viewModel;

            var resultDic = obj as Dictionary<long, string>;
            if (resultDic?.Count > 0)
            {
                this.StartDate = this.PageViewModel.PageStartDate;
                this.EndDate = this.PageViewModel.PageEndDate;
                this.SelectPlanUid = resultDic.FirstOrDefault().Key;
            }
            else
            {
                this.StartDate = DateTime.Now.Date;
                this.EndDate = DateTime.Now;
            }
            // Loaded priority makes the first load run after the constructor returns, once the
            // view has loaded.
            PeltalinApplication.BeginInvoke(() =>
            {
                this.InitData();
            }, DispatcherPriority.Loaded);
        }

        private LabelPriceTagViewModel PageViewModel { get; set; }

        /// <summary>
        /// InitData sets this image once and raises its change notification itself, because the
        /// property has no notifying setter.
        /// </summary>
        public System.Windows.Media.ImageSource ImgNotStockFlow { get; set; }

        public bool IsSearchTextValue
        {
            get
            {
                return !string.IsNullOrEmpty(this.searchText);
            }
        }

        private string searchText;
        /// <summary>
        /// Also notifies IsSearchTextValue, which is derived from this field. Changing the text
        /// does not reload; the filter takes effect on the next load.
        /// </summary>
        public string SearchText
        {
            get
            {
                return this.searchText;
            }
            set
            {
                this.searchText = value;
                this.RaiseNotifyPropertyChanged("SearchText");
                this.RaiseNotifyPropertyChanged("IsSearchTextValue");
            }
        }

        private DateTime startDate;
        public DateTime StartDate
        {
            get
            {
                return this.startDate;
            }
            set
            {
                this.startDate = value;
                this.RaiseNotifyPropertyChanged("StartDate");
            }
        }

        private DateTime endDate;
        public DateTime EndDate
        {
            get
            {
                return this.endDate;
            }
            set
            {
                this.endDate = value;
                this.RaiseNotifyPropertyChanged("EndDate");
            }
        }

        /// <summary>
        /// Derived from the list, so LoadStockFlowList raises its notification explicitly. It is
        /// false both when the service returned nothing (list null) and when filtering left no rows
        /// (empty list).
        /// </summary>
        public bool IsExistStockFlow
        {
            get
            {
                return this.productPlanList?.Count > 0;
            }
        }

        private List<PlanListItemViewModel> productPlanList;
        public List<PlanListItemViewModel> ProductPlanList
        {
            get
            {
                return this.productPlanList;
            }
            set
            {
                this.productPlanList = value;
                this.RaiseNotifyPropertyChanged("ProductPlanList");
            }
        }

        /// <summary>
        /// Compares calendar dates only, so times are ignored. With the start on day D, an end on
        /// D+30 passes, while D+31 or any day before D is rejected with a message and nothing is
        /// loaded.
        /// </summary>
        public IViewCommand SearchCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    if (DateTime.Compare(this.endDate.Date, this.startDate.Date) < 0)
                    {
                        LabelPricePrintHelper.AppMessageBox_Show("所选结束日期不能早于开始日期，请确认！".Localize());
                        return;
                    }
                    if (DateTime.Compare(this.endDate.Date, this.startDate.Date.AddDays(30)) > 0)
                    {
                        LabelPricePrintHelper.AppMessageBox_Show("所选日期区间应小于等于30天，请确认！".Localize());
                        return;
                    }
                    this.LoadStockFlowList();
                });
            }
        }

        public IViewCommand CloseCommand
        {
            get
            {
                return new ActionCommand((obj) =>
                {
                    LabelPricePrintHelper.RunCommand(this.PageViewModel.CloseSubViewCommand, null);
                });
            }
        }

        /// <summary>
        /// Only the first selected row is used. Selecting a row through its setter clears the
        /// others.
        /// </summary>
        public IViewCommand ConfirmCommand
        {
            get
            {
                return new ActionCommand((obj) =>
                {
                    // No selection when the last load cleared the list to null.
                    var selectItem = this.ProductPlanList?.FirstOrDefault(T => T.IsSelected);
                    if (selectItem == null)
                    {
                        return;
                    }
                    if (selectItem.PlanItemList?.Count > 0)
                    {
                        // 组装成一个实体
                        ProductPlanForErp productPlan = new ProductPlanForErp();
                        productPlan.Uid = selectItem.Uid;
                        productPlan.OrderNo = selectItem.OrderNo;
                        // Copies the item list so the payload does not share the row's list
                        // instance.
                        productPlan.PlanItemList = new List<ProductPlanListItem>(selectItem.PlanItemList);

                        // Saves the range on the page. The constructor reads it back when it is
                        // given a non-empty dictionary.
                        this.PageViewModel.PageStartDate = this.StartDate;
                        this.PageViewModel.PageEndDate = this.EndDate;

                        LabelPricePrintHelper.RunCommand(this.PageViewModel.ScreenConfirmCommand, productPlan);
                    }
                    else
                    {
                        // A selected plan with a null or empty item list is refused with a message
                        // and is not confirmed.
                        LabelPricePrintHelper.AppMessageBox_Show("未选择任何生产计划单，请确认！".Localize());
                    }
                });
            }
        }

        private void InitData()
        {
            this.LoadStockFlowList();
            this.ImgNotStockFlow = LabelPriceTagMainViewModel.GetImageSourceWithDefaultResources("Images.Print.NotStockFlow.png");
            this.RaiseNotifyPropertyChanged("ImgNotStockFlow");
        }

        /// <summary>
        /// Acts only when a row becomes selected: every other row that is still selected is set to
        /// false, which calls back in here with false and stops.
        /// </summary>
        internal void AddToStockFlowDic(bool isSelected, long uid, string name)
        {
            if (isSelected)
            {
                foreach (var item in this.ProductPlanList)
                {
                    if (item.Uid != uid && item.IsSelected)
                    {
                        item.IsSelected = false;
                    }
                }
            }
        }

        /// <summary>
        /// Uid to preselect on each load, taken from the constructor's dictionary; 0 when no
        /// dictionary was given.
        /// </summary>
        private long SelectPlanUid { get; set; }

        private void LoadStockFlowList()
        {
            string msg = null;
            // The lambda returns false on a service message or an exception, and the catch copies
            // the exception text into msg. The condition below reads the call's result together
            // with msg to decide whether to show the failure message.
            if (WaitingWorkerThread.LockForWPF("系统正在加载生产计划单，请稍候！".Localize(), () =>
            {
                try
                {
                    IRFIDProductBindingServices client = ObjectsContainer.GetObject<IRFIDProductBindingServices>();

                    // Formatting and parsing again widens the range to whole days. A start at
                    // 15:30 becomes 00:00:00 of that day, and the end becomes 23:59:59 of its day.
                    var beginTime = StartDate.ToString("yyyy-MM-dd 00:00:00");
                    var endTime = EndDate.ToString("yyyy-MM-dd 23:59:59");
                    var request = new QueryProductPlanListERPRequestModel
                    {
                        beginTime = Convert.ToDateTime(beginTime),
                        endTime = Convert.ToDateTime(endTime),
                        state = 1,
                    };
                    var productPlanList = client.QueryERPProductPlanListPages(request, out msg);
                    if (!string.IsNullOrEmpty(msg))
                    {
                        LabelPricePrintHelper.AppMessageBox_Show(msg);
                        return false;
                    }

                    var list = new List<PlanListItemViewModel>();
                    if (productPlanList != null && productPlanList.Count > 0)
                    {
                        foreach (var item in productPlanList)
                        {
                            if (item.state == 1)
                            {
                                // Preselected when its uid matches SelectPlanUid. A missing uid
                                // never matches and becomes Uid 0.
                                var itemViewModel = new PlanListItemViewModel(item.uid == this.SelectPlanUid ? true : false)
                                {
                                    Uid = item.uid ?? 0,
                                    OrderNo = item.number,
                                    CreatedDateTime = item.createTime,
                                    Remark = item.remark,
                                    ParentModel = this,
                                    PlanItemList = item.itemList,
                                };
                                // Filters by case-sensitive substring of the order number; an
                                // empty search text keeps every row.
                                if (string.IsNullOrEmpty(this.searchText) || itemViewModel.OrderNo.Contains(this.searchText))
                                {
                                    itemViewModel.ShowTitle = itemViewModel.OrderNo + "   " + "（开放时间：".Localize();
                                    itemViewModel.ShowContent = itemViewModel.CreatedDateTime.ToString("yyyy.MM.dd HH:mm") + "）";

                                    list.Add(itemViewModel);
                                }
                            }
                        }
                        // A new list is assigned because the property notifies only on assignment.
                        this.ProductPlanList = list;
                    }
                    else
                    {
                        this.ProductPlanList = null;
                    }
                    this.RaiseNotifyPropertyChanged("IsExistStockFlow");
                    return true;

                }
                catch (Exception ex)
                {
                    msg = ex.Message;
                    // Logs the full exception; the user sees only its message.
                    LoggerFactory.GetLogger().ErrorAsync("查询生产计划单出错：".Localize() + ex.ToString());
                    return false;
                }
            }) == false && !string.IsNullOrEmpty(msg))
            {
                LabelPricePrintHelper.AppMessageBox_Show("查询失败：".Localize() + msg);
            }
        }
    }
}
