/*
 * Lets the user pick a date range, loads the price-adjustment schedules in that range through
 * IPriceScheduleServices, and shows them as checkable items. The chosen schedule uids and the
 * product uids they adjust go back to the parent ScaleTransferViewModel. The constructor takes its
 * range from the dates remembered on the TransferProductViewModel, or uses defaults, and defers
 * the first load to Loaded priority. That first load passes obj through as the list of schedule
 * uids to pre-check. SearchCommand checks the range before reloading. ConfirmCommand writes the
 * range back to the product view model and sends a two-element object array, the shape
 * TransferProductViewModel.SetPriceScheduleList accepts.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services.Implementations;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.UIKit;
using PosTouch;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace PeltaLin.ExtDeviceModule.ViewModels
{
    public class TransPriceScheViewModel : Bindable
    {
        /// <summary>
        /// obj is expected to be a List&lt;long&gt; of schedule uids that should start checked;
        /// anything else is read as an empty selection.
        /// </summary>
        internal TransPriceScheViewModel(ScaleTransferViewModel viewModel, object obj)
        {
            PageViewModel = viewModel;
            var productVM = PageViewModel.ContentViewModel as TransferProductViewModel;
            if (productVM != null)
            {
                // DateTime.MinValue is TransferProductViewModel's marker for "no range chosen
                // yet". For a current day D, the default start is midnight of D-1 and the default
                // end is 23:59:59 on D, because AddDays(1).Date is midnight of D+1 and one second
                // is then subtracted.
                if (productVM.PriceScheStartDate == DateTime.MinValue)
                {
                    productVM.PriceScheStartDate = DateTime.Now.AddDays(-1).Date;
                }
                if (productVM.PriceScheEndDate == DateTime.MinValue)
                {
                    productVM.PriceScheEndDate = DateTime.Now.AddDays(1).Date.AddSeconds(-1);
                }
                // The backing fields are set directly, so no PropertyChanged is raised for
                // StartDate or EndDate here.
                startDate = productVM.PriceScheStartDate;
                endDate = productVM.PriceScheEndDate;
            }
            else
            {
                startDate = DateTime.Now.AddDays(-1).Date;
                endDate = DateTime.Now.AddDays(1).Date.AddSeconds(-1);
            }


            // The first query runs later through the dispatcher at Loaded priority, not inside the
            // constructor.
            PeltalinApplication.BeginInvoke(() => {
                InitData(obj);
            }, System.Windows.Threading.DispatcherPriority.Loaded);
        }

        void InitData(object obj)
        {
            // The 'as' cast turns any non-list argument into null, which LoadPriceScheduleList
            // replaces with an empty list.
            LoadPriceScheduleList(obj as List<long>);

            // ImgNotPriceSche has a plain setter, so its change notice has to be raised by hand.
            ImgNotPriceSche = CommonResourceManager.ConvertBitmapToBitmapImage((System.Drawing.Bitmap)ResourceManager.GetImageWithDefaultResources("Images.Print.NotStockFlow.png"));
            RaiseNotifyPropertyChanged(nameof(ImgNotPriceSche));
        }

        private ScaleTransferViewModel PageViewModel { get; set; }
        public System.Windows.Media.ImageSource ImgNotPriceSche { get; set; }

        DateTime startDate;
        public DateTime StartDate
        {
            get { return startDate; }
            set
            {
                startDate = value;
                RaiseNotifyPropertyChanged(nameof(StartDate));
            }
        }
        DateTime endDate;
        public DateTime EndDate
        {
            get { return endDate; }
            set
            {
                endDate = value;
                RaiseNotifyPropertyChanged(nameof(EndDate));
            }
        }
        /// <summary>
        /// Gives false when the list is null, because the null-conditional Count is null and null
        /// &gt; 0 is false. It has no notifier of its own; LoadPriceScheduleList raises it after
        /// replacing the list.
        /// </summary>
        public bool IsExistPriceSchedule
        {
            get { return priceScheduleList?.Count > 0; }
        }
        ObservableCollection<PriceScheduleItemViewModel> priceScheduleList;
        public ObservableCollection<PriceScheduleItemViewModel> PriceScheduleList
        {
            get { return priceScheduleList; }
            set
            {
                priceScheduleList = value;
                RaiseNotifyPropertyChanged(nameof(PriceScheduleList));
            }
        }
        /// <summary>
        /// Each read of this property builds a new command.
        /// </summary>
        public IViewCommand SearchCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    // Only the date parts are compared. With start on day 1, an end on day 31
                    // passes because it equals start plus 30 days and the comparison is 0. An end
                    // on day 32 is rejected, and so is any end before day 1.
                    if (DateTime.Compare(endDate.Date, startDate.Date) < 0)
                    {
                        PageViewModel.messageController?.Alert(LocalizeExtensions.Localize("所选结束日期不能早于开始日期，请确认！"));
                        return;
                    }
                    //时间范围最大天数为30天
                    if (DateTime.Compare(endDate.Date, startDate.Date.AddDays(30)) > 0)
                    {
                        PageViewModel.messageController?.Alert(LocalizeExtensions.Localize("所选日期区间应小于等于30天，请确认！"));
                        return;
                    }

                    // No selection is passed, so every item in the reloaded list starts unchecked.
                    LoadPriceScheduleList();
                });
            }
        }
        public IViewCommand CloseCommand
        {
            get
            {
                return new ActionCommand(obj => 
                {
                    PageViewModel?.CloseSubViewCommand();
                });
            }
        }
        /// <summary>
        /// Builds two deduplicated lists: the uids of checked schedules and the product uids in
        /// their AdjustResults. A checked item whose AdjustResults is null adds nothing to either
        /// list.
        /// </summary>
        public IViewCommand ConfirmCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    List<long> prodectUidList = new List<long>();
                    List<long> priceUidList = new List<long>();
                    foreach (var item in PriceScheduleList ?? Enumerable.Empty<PriceScheduleItemViewModel>())  
                    {
                        if (item.IsSelected && item.AdjustResults != null)
                        {
                            if (!priceUidList.Contains(item.Uid))
                            {
                                priceUidList.Add(item.Uid);
                            }

                            foreach (var productDetail in item.AdjustResults)
                            {
                                if (!prodectUidList.Contains(productDetail.productUid))
                                {
                                    prodectUidList.Add(productDetail.productUid);
                                }
                            }
                        }
                    }

                    // Nothing is sent back unless at least one schedule qualifies; otherwise the
                    // user gets an alert and the sub-view stays open.
                    if (priceUidList.Count > 0)
                    {
                        // Position matters: SetPriceScheduleList reads index 0 as schedule uids
                        // and index 1 as product uids.
                        object[] objs = new object[]{ priceUidList, prodectUidList};
                        var productVM = PageViewModel.ContentViewModel as TransferProductViewModel;
                        if (productVM != null)
                        {
                            // Storing the range lets the next TransPriceScheViewModel reopen with
                            // the same dates, since its constructor reads these properties.
                            productVM.PriceScheStartDate = startDate;
                            productVM.PriceScheEndDate = endDate;
                        }

                        PageViewModel?.ScreenConfirmCommand(TransferSubType.PriceSche, objs);
                    }
                    else
                    {
                        PageViewModel.messageController?.Alert(LocalizeExtensions.Localize("未选择任何调价单，请确认！"));
                    }
                });
            }
        }

        /// <summary>
        /// Runs the query inside WaitingWorkerThread.LockForWPF, which shows a wait message. The
        /// lambda records an error text in msg and returns false on failure. When LockForWPF
        /// reports failure and msg is set, the text is shown as an alert.
        /// </summary>
        void LoadPriceScheduleList(List<long> selectPriceList = null)
        {
            string msg = null;
            selectPriceList = selectPriceList ?? new List<long>();
            if (!WaitingWorkerThread.LockForWPF(LocalizeExtensions.Localize("系统正在加载调价单列表，请稍候！"), () => {
                try
                {
                    // Formatting and parsing back drops the time of day, so the query covers the
                    // whole start day from 00:00:00 through the whole end day to 23:59:59.
                    string start = startDate.ToString("yyyy-MM-dd 00:00:00");
                    string end = endDate.ToString("yyyy-MM-dd 23:59:59");
                    ObservableCollection<PriceScheduleItemViewModel> objects = new ObservableCollection<PriceScheduleItemViewModel>();

                    var priceService = ObjectsContainer.GetObject<IPriceScheduleServices>();
                    // Only the first page of up to 500 schedules is requested.
                    var request = new QueryProductPriceSchedulesRequest()
                    {
                        startExecutionTime = Convert.ToDateTime(start),
                        endExecutionTime = Convert.ToDateTime(end),
                        pageSize = 500,
                        currentPage = 1
                    };
                    List<QueryProductPriceScheduleDetail> dataPriceSchList = priceService.QueryProductPriceScheduleDetails(request);
                    if (dataPriceSchList != null && dataPriceSchList.Count > 0)
                    {
                        foreach (var item in dataPriceSchList)
                        {
                            // The label joins the execution time, the product count and the
                            // remark. Each item is pre-checked when its uid is in selectPriceList.
                            objects.Add(new PriceScheduleItemViewModel()
                            {
                                Uid = item.uid,
                                ShowString = item.executionTime.ToString("yyyy.MM.dd HH:mm") + LocalizeExtensions.Localize(" 调价 ") + item.productNum + LocalizeExtensions.Localize(" 款商品 ：") + item.remark,
                                IsSelected = selectPriceList.Contains(item.uid),
                                AdjustResults = item.adjustResults
                            });
                        }
                    }
                    // The whole collection is replaced rather than edited, so the view rebinds.
                    // IsExistPriceSchedule is computed, so its change is raised explicitly.
                    PriceScheduleList = objects;
                    RaiseNotifyPropertyChanged(nameof(IsExistPriceSchedule));


                    return true;
                }
                catch (Exception e)
                {
                    // Only the exception message reaches the alert; the full exception text goes
                    // to the log.
                    msg = e.Message;
                    LoggerFactory.GetLogger().ErrorAsync(LocalizeExtensions.Localize("查询调价单列表出错：") + e.ToString());
                    return false;
                }
            }, 0)) { if (!string.IsNullOrEmpty(msg)) { PageViewModel.messageController?.Alert(LocalizeExtensions.Localize("查询失败：") + msg); } };
        }

        /// <summary>
        /// One row in the schedule list. Only IsSelected raises change notices; the other
        /// properties are set once when the row is built.
        /// </summary>
        public class PriceScheduleItemViewModel:Bindable
        {
            public long Uid { get; set; }
            public string ShowString { get; set; }
            private bool isSelected;
            public List<ProductPriceScheduleDetail> AdjustResults { get; set; }
            public bool IsSelected
            {
                get { return isSelected; }
                set { isSelected = value; RaiseNotifyPropertyChanged(nameof(IsSelected)); }
            }
        }
    }
}
