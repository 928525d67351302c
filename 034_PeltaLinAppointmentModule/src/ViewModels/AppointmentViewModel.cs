/*
 * Drives the appointment screen in one of two layouts, chosen by a stored page-style setting that
 * is read in the constructor and rewritten by PageStyle. Layout 0 is a time layout: Search queries
 * a date range, builds a seven-day date strip, and SearchAppointmentPlan splits the results by
 * plan or hands them to the guider view. Any other value gives a paged list: InitGuiders loads the
 * guider filter, then SearchForList pages through results 20 at a time. Both paths overwrite the
 * shared datas list, so the time-layout views read whichever query ran last. The commands open the
 * cancel-record, add and date-picker child windows, or close the window.
 */
using PeltaLin.AppointmentModule.Views;
using PeltaLin.Core;
using PeltaLin.Domain;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.UIKit.Controls;
using PosTouch;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;

namespace PeltaLin.AppointmentModule.ViewModels
{
   /// <summary>
   /// Binding source for the appointment window; the industry-version properties below are computed
   /// on every read and never raise change notifications.
   /// </summary>
   public class AppointmentViewModel : Bindable
    {
       /// <summary>
       /// Holds the cancel-record child window once it is shown, so CancelAppointmentCommand can
       /// avoid opening a second copy while the first is still open.
       /// </summary>
       INavigationWindowService navigationAppointmentCancelRecordPageService;

        /// <summary>
        /// The pet information area is shown only in the Pet industry version and collapsed in
        /// every other version.
        /// </summary>
        public Visibility PetInfoShow
        {
            get
            {
                if(PosClientContext.IndustryVersion != IndustryVersion.Pet)
                {
                    return Visibility.Collapsed;
                }
                return Visibility.Visible;
            }
        }

        public bool HasPrepayAount
        {
            get
            {
                return PosClientContext.IndustryVersion == IndustryVersion.Brazilbarbershop||PosClientContext.IndustryVersion == IndustryVersion.Pet;
            }
        }

        /// <summary>
        /// Layout 0 is the time layout; any other stored value, not just 1, selects the list
        /// layout. The PageStyle setter raises change events for both flags.
        /// </summary>
        public bool IsCommonTimeStyleVisible
        {
            get
            {
                return PageStyle == 0;
            }
        }

        public bool IsCommonListStyleVisible
        {
            get
            {
                return PageStyle != 0;
            }
        }

        public bool HasGuiderInfo
        {
            get
            {
                return PosClientContext.IndustryVersion != IndustryVersion.Retail&&
                    PosClientContext.IndustryVersion != IndustryVersion.CounterBusiness&&
                    PosClientContext.IndustryVersion != IndustryVersion.AppointmentV2;
            }
        }

        public bool OpenAppointmentCancel { get; set; }
       string searchKey;
       /// <summary>
       /// Set while Search runs, to the begin time of the first result whose status is not 1;
       /// SearchForDateTime uses it as the day to open, falling back to the start of the searched
       /// range.
       /// </summary>
       DateTime? searchCustomDateTime;
        DateTime? customDateTime;
       ObservableCollection<AppointmentDataViewModel> appointmentDataViewModels;

        ObservableCollection<AppointmentPlanViewModel> appointmentPlanViewModels;

        ObservableCollection<AppointmentPlanPeriodViewModel> appointmentPlanPeriodViewModels;

        bool isChange;

        bool isRemember;

        AppointmentPlanPeriodViewModel currentAppointmentPlanPeriodViewModel;
        bool isSelectGuider;
        AppointmentForGuiderViewModel appointmentForGuiderViewModel;
        bool isSelect;
        /// <summary>
        /// Page size for QueryAppointmentByPage; the paging stop check in SearchForList compares
        /// the loaded count against totalSize.
        /// </summary>
        const int PageSize = 20;
        Dictionary<int, string> dicAppointmentPageStyle;
        int pageStyle;
        Dictionary<long, string> dicGuiders;
        long currentGuiderUid;
        DateTime? startDateTime;
        DateTime? endDateTime;
        ObservableCollection<GuiderAppointmentViewModel> guiderAppointmentViewModels;
        /// <summary>
        /// One-based number of the next page to request; SearchForList advances it after each
        /// request and resets it to 1 on a fresh load.
        /// </summary>
        int currentPage;
        /// <summary>
        /// Total match count returned by the paged query through its out parameter, used to stop
        /// paging once every row is loaded.
        /// </summary>
        int totalSize;


        public AppointmentViewModel()
        {
            dicAppointmentPageStyle = new Dictionary<int, string>()
            {
                {0," 时间平铺界面".Localize()},
                {1," 列表界面".Localize()},
            };
            // The list layout defaults to the last seven days including today, for example the 4th
            // through now when today is the 10th.
            startDateTime = DateTime.Now.Date.AddDays(-6);
            endDateTime = DateTime.Now;
            currentPage = 1;
            // AppointmentV2 and Retail default to the list layout ("1") and the other versions to
            // the time layout ("0"). If the stored value does not parse, TryParse leaves pageStyle
            // at 0, which selects the time layout.
            int.TryParse(InstanceFactory.Current.GetInstance<ISystemSettingRepository>().GetValue(SystemSettingKey.AppointmentPageStyle, (PosClientContext.IndustryVersion == IndustryVersion.AppointmentV2 || PosClientContext.IndustryVersion == IndustryVersion.Retail) ? "1" : "0"), out pageStyle);
            // SearchCommand is get-only, so it has to be assigned here, before InitData loads the
            // first data.
            SearchCommand = new ActionCommand(SearchForKey);
            InitData();

        }



        /// <summary>
        /// Loads data for the current layout; both the constructor and the PageStyle setter call
        /// it, so changing the style reloads immediately.
        /// </summary>
        private void InitData()
        {
            if (pageStyle == 0)
            {
                // First-load mode keeps an empty result and builds the date strip anyway, instead
                // of showing the not-found message.
                Search(true, true);
                // Versions without guider info have no plan/guider choice, so the guider view is
                // selected up front.
                if (!HasGuiderInfo)
                {
                    IsSelectGuider = true;
                }
            }
            else
            {
                //列表式预约界面需要查询导购列表
                InitGuiders();
                SearchForList(true);
            }

        }

        /// <summary>
        /// Queries appointments for a range (by default today to seven days ahead), stores them in
        /// datas, and rebuilds the seven-day strip. isFrist keeps an empty result instead of
        /// treating it as a failure. isSelect re-selects the current date and, if CustomDateTime is
        /// set, reloads the plan view for it.
        /// </summary>
        public void Search(bool isSelect = true,bool isFrist = false, DateTime? beginDate = null,DateTime? endDate = null)
        {

          
            DateTime dtBeginDate = beginDate ?? DateTime.Now.Date;
            DateTime dtEndDate = endDate ?? DateTime.Now.Date.AddDays(7);
            // Cleared first so that a stale date from an earlier search cannot leak into
            // SearchForDateTime when this query returns nothing.
            searchCustomDateTime = null;
            string msg = "";
            if (WaitingWorkerThread.Lock("获取预约信息".Localize(),"正在获取预约信息，请稍后...".Localize(), () =>
             {
                 var result = ObjectsContainer.GetObject<IAppointmentServices>().QueryAppointment(dtBeginDate, dtEndDate, SearchKey, out msg);

                 if (PosClientContext.IndustryVersion == IndustryVersion.OrnamentalGardener)
                 {
                     // In the OrnamentalGardener version only appointments without an
                     // appointmentType are kept.
                     result?.RemoveAll(T => T.appointmentType != null);
                 }

                 if (result == null || result?.Count == 0)
                 {
                     // Outside first-load mode an empty result returns false, so datas keeps its
                     // previous contents and the not-found message is shown.
                     if (!isFrist)
                     {
                         return false;
                     }
                 }
                 datas = result;
                 searchCustomDateTime = datas?.FirstOrDefault(o => o.status != 1)?.beginDateTime;
                 return true;

             }))
            {
                AppointmentDataViewModels = new ObservableCollection<AppointmentDataViewModel>();
                // The strip always covers today and the following six days, whatever range was
                // queried. Each day shows the number of results that begin on that date.
                for (int i = 0; i < 7; i++)
                {
                    AppointmentDataViewModel appointmentDataViewModel = new AppointmentDataViewModel(this);
                    appointmentDataViewModel.Data = DateTime.Now.AddDays(i).Date;
                    appointmentDataViewModel.AppointmentCount = datas?.FindAll(o => o.beginDateTime?.Date == appointmentDataViewModel.Data)?.Count ?? 0;
                    AppointmentDataViewModels.Add(appointmentDataViewModel);
                }
            

            if (isSelect)
            {
                if (AppointmentDataViewModels != null && AppointmentDataViewModels.Count > 0)
                {
                    foreach (var item in AppointmentDataViewModels)
                    {
                        // Selects the strip entry matching CurrentSelectDate, or today when no
                        // date has been chosen yet.
                        if (item.Data == (CurrentSelectDate ?? DateTime.Now.Date))
                        {
                            item.Select();
                        }
                    }
                }
                if (CustomDateTime != null)
                {
                    // This return ends the method; the not-found message is only in the else
                    // branch, so it is not reached here.
                    SearchAppointmentPlan((DateTime)CustomDateTime);
                    return;
                }
            }
            }
            else
            {
                ViewController.Current.ShowMessage("没有找到对应信息!".Localize());
            }
        }

        public IViewCommand ClearCommand
        {
            get
            {
                // Clearing SearchKey goes through its setter, which reloads the time layout when
                // the key becomes empty.
                return new ActionCommand(obj =>
                {
                    SearchKey = "";
                });
            }
        }

        public IViewCommand CancelAppointmentCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    // A new cancel-record page is opened only when none has been shown yet or the
                    // previous one was closed; otherwise the command does nothing.
                    if(navigationAppointmentCancelRecordPageService == null || navigationAppointmentCancelRecordPageService.IsWindowClosed())
                    {

                    AppointmentCancelRecordPage appointmentCancelRecordPage = new AppointmentCancelRecordPage(new AppointmentCancelRecordViewModel());
                   // The child page takes its size from the appointment window, falling back to
                   // 1024×768 when that window is not available.
                   appointmentCancelRecordPage.Height = ViewController.Current.AppointmentWindowService?.CurrentWindow?.Height ?? 768;
                    appointmentCancelRecordPage.Width = ViewController.Current.AppointmentWindowService?.CurrentWindow?.Width ?? 1024;
                    ViewController.Current.AppointmentWindowService.ShowChildWindow(appointmentCancelRecordPage, true, out navigationAppointmentCancelRecordPageService);
                     }
                });
            }
        }

        /// <summary>
        /// Runs a non-first-load search over the given days, then opens the plan view on the first
        /// result date that is not status 1, or on beginDate when there is none. The strip
        /// selection is cleared afterwards, because the opened day may lie outside the seven-day
        /// strip.
        /// </summary>
        void SearchForDateTime(DateTime beginDate, DateTime endDate)
        {
            Search(false, false, beginDate.Date, endDate.Date);
            var date = searchCustomDateTime ?? beginDate;
            SearchAppointmentPlan(date);
            IsSelect = true;
            CurrentSelectDate = date;
            CustomDateTime = date;
            if (AppointmentDataViewModels != null && AppointmentDataViewModels.Count > 0)
            {
                foreach (var item in AppointmentDataViewModels)
                {
                    item.IsSelect = false;
                }
            }
        }

        public IViewCommand SearchCommand { get; }

        public void SearchForKey() {
            // Keyword search covers from now to one month ahead; SearchForDateTime cuts both ends
            // to whole dates.
            SearchForDateTime(DateTime.Now, DateTime.Now.AddMonths(1));
        }

        /// <summary>
        /// The most recent query result, shared by the time layout and the list layout; each search
        /// replaces it.
        /// </summary>
        List<AppointmentModel> datas { get; set; }


        /// <summary>
        /// 输入搜索的内容
        /// </summary>
        public string SearchKey
        {
            get
            {
                return searchKey;
            }
            set
            {
                searchKey = value;
                //清空搜索内容后重新拉预约数据
                if (string.IsNullOrEmpty(searchKey) && pageStyle == 0)
                {
                    Search(true, true);
                }
                RaiseNotifyPropertyChanged("SearchKey");
            }
        }


      /// <summary>
      /// 获取预约信息
      /// </summary>
      /// <param name="dateTime"></param>
        public void SearchAppointmentPlan(DateTime dateTime)
        {
            // The guider view gets the current datas and, through Refresh, re-runs a first-load
            // Search after it changes something.
            AppointmentForGuiderViewModel = new AppointmentForGuiderViewModel(dateTime, datas);
            AppointmentForGuiderViewModel.Refresh = () =>
            {
                Search(true, true);
            };

            AppointmentPlanViewModels = new ObservableCollection<AppointmentPlanViewModel>();
            var plans = ObjectsContainer.GetObject<IAppointmentPlanRepository>().GetAllAppointmentPlan();

            // With no plans, control goes to the guider view and the method returns before any
            // plan selection. Inside the command, the guider view opens only if it has guiders or
            // the version is Brazilbarbershop.
            if (plans.Count() == 0)
            {
                //如果没有工艺方案则默认显示老师
                ShowAppointmentForH5Command.Execute(true);
                return;
            }
            foreach (var plan in plans)
            {
                AppointmentPlanViewModel appointmentPlanViewModel = new AppointmentPlanViewModel(this);
                appointmentPlanViewModel.AppointmentPlanUid = plan.uid;
                appointmentPlanViewModel.AppointmentPlanName = plan.planName;
                appointmentPlanViewModel.AppointmentTime = dateTime;
                // Each plan gets the appointments that match both its uid and the chosen calendar
                // day; plans with no matches keep AppointmentModels unset.
                var data = datas?.FindAll(o => o.appointmentplanUid == plan.uid && dateTime.Date == o.beginDateTime?.Date);
                if (data != null && data.Count > 0)
                {
                    appointmentPlanViewModel.AppointmentModels = new ObservableCollection<AppointmentModel>();
                    foreach (var ap in data)
                    {
                        appointmentPlanViewModel.AppointmentModels.Add(ap);
                    }
                }
                AppointmentPlanViewModels.Add(appointmentPlanViewModel);
            }
            // The guider view is chosen when the first result already names a reserved guider, or
            // when the version has no guider info. For example, a first result with
            // beReservedorUid 5 gives the guider view, while 0 falls through to plan selection.
            IsSelectGuider = (datas?.FirstOrDefault()?.beReservedorUid ?? 0) > 0 || !HasGuiderInfo;
            CurrentAppointmentPlanUid = datas?.FirstOrDefault(o => o.appointmentplanUid > 0)?.appointmentplanUid;
            if (IsSelectGuider)
            {
                ShowAppointmentForH5Command.Execute(true);
            }
            else
            {
                if ((CurrentAppointmentPlanUid ?? 0) != 0)
                {
                    // Selects the plan of the first result that has a plan, so the view opens
                    // where existing bookings are.
                    AppointmentPlanViewModels?.FirstOrDefault(o => o.AppointmentPlanUid == CurrentAppointmentPlanUid)?.SelectCommand.Execute(null);
                }
                else
                {
                    // With no plan in the data, Brazilbarbershop opens the guider view and every
                    // other version selects the first plan.
                    if(PosClientContext.IndustryVersion == IndustryVersion.Brazilbarbershop)
                    {
                        ShowAppointmentForH5Command.Execute(true);
                        IsSelectGuider = true;
                    }
                    else
                    {
                        AppointmentPlanViewModels?.FirstOrDefault()?.SelectCommand.Execute(null);
                    }
                }
            }
        }

        /// <summary>
        /// 当前选择的日期
        /// </summary>
       public DateTime? CurrentSelectDate { get; set; }

        /// <summary>
        /// 当前选择的工艺方案
        /// </summary>
      public long? CurrentAppointmentPlanUid { get; set; }

     
      /// <summary>
      /// 自定义显示日期
      /// </summary>
        public DateTime? CustomDateTime
        {
            get
            {
                return customDateTime;
            }
            set
            {
                customDateTime = value;
                RaiseNotifyPropertyChanged("CustomDateTime");
            }
        }

        /// <summary>
       /// 日期列表
       /// </summary>
        public ObservableCollection<AppointmentDataViewModel> AppointmentDataViewModels
        {
            get
            {
                return appointmentDataViewModels;
            }
            set
            {
                appointmentDataViewModels = value;
                RaiseNotifyPropertyChanged("AppointmentDataViewModels");
            }
        }

       /// <summary>
       /// 工艺方案列表
       /// </summary>
        public ObservableCollection<AppointmentPlanViewModel> AppointmentPlanViewModels
        {
            get
            {
                return appointmentPlanViewModels;
            }
            set
            {
                appointmentPlanViewModels = value;
                RaiseNotifyPropertyChanged("AppointmentPlanViewModels");
            }
        }

        /// <summary>
        /// 预约时间段列表
        /// </summary>
        public ObservableCollection<AppointmentPlanPeriodViewModel> AppointmentPlanPeriodViewModels
        {
            get
            {
                return appointmentPlanPeriodViewModels;
            }
            set
            {
                appointmentPlanPeriodViewModels = value;
                RaiseNotifyPropertyChanged("AppointmentPlanPeriodViewModels");
            }
        }

        /// <summary>
        /// 将顶部日期与底部日期的展示方式联动判断
        /// </summary>
        public bool IsChange
        {
            get
            {
                return isChange;
            }
            set
            {
                isChange = value;
                RaiseNotifyPropertyChanged("IsChange");
            }
        }

        public bool IsRemember
        {
            get
            {
                return isRemember;
            }
            set
            {
                isRemember = value;
                RaiseNotifyPropertyChanged("IsRemember");
            }
        }


        /// <summary>
        /// 当前选择时间段
        /// </summary>
        public AppointmentPlanPeriodViewModel CurrentAppointmentPlanPeriodViewModel
        {
            get
            {
                return currentAppointmentPlanPeriodViewModel;
            }
            set
            {
                currentAppointmentPlanPeriodViewModel = value;
                RaiseNotifyPropertyChanged("CurrentAppointmentPlanPeriodViewModel");
            }
        }


        public IViewCommand BackCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    // DialogResult is set to false before the window closes, so the caller sees a
                    // cancelled result.
                    ViewController.Current.AppointmentWindowService.CurrentWindow.DialogResult = false;
                    ViewController.Current.AppointmentWindowService.CloseWindow();
                    }
                );
            }
        }

        public bool IsSelectGuider
        {
            get
            {
                return isSelectGuider;
            }
            set
            {
                isSelectGuider = value;
                RaiseNotifyPropertyChanged("IsSelectGuider");
            }
        }

        public IViewCommand ShowAppointmentForH5Command
        {
            get
            {
                // Each read of this property builds a new command object, so Execute calls made
                // from this class do not share any command state.
                return new ActionCommand(obj =>
                {
                    if (PosClientContext.IndustryVersion != IndustryVersion.Brazilbarbershop)
                    {
                        // Outside Brazilbarbershop the command does nothing when the guider view
                        // has no guiders to show.
                        if (AppointmentForGuiderViewModel == null || AppointmentForGuiderViewModel.GuiderViewModels == null || !AppointmentForGuiderViewModel.GuiderViewModels.Any())
                        {
                            return;
                        }
                    }
                    if (IsSelectGuider)
                    {
                        // When the guider view is already selected, it is refreshed only for an
                        // explicit true parameter; a null parameter counts as false.
                        if (!(bool)(obj ?? false))
                        {
                            return;
                        }
                    }
                    IsSelectGuider = true;
                    if (AppointmentPlanViewModels != null && AppointmentPlanViewModels.Count > 0)
                    {
                        // Switching to the guider view clears the selection on every plan entry so
                        // that only one mode appears active.
                        foreach (var item in AppointmentPlanViewModels)
                        {
                            item.IsSelect = false;
                        }
                    }

                });
            }
        }

        public AppointmentForGuiderViewModel AppointmentForGuiderViewModel
        {
            get
            {
                return appointmentForGuiderViewModel;
            }
            set
            {
                appointmentForGuiderViewModel = value;
                RaiseNotifyPropertyChanged("AppointmentForGuiderViewModel");
            }
        }

        public bool IsSelect
        {
            get
            {
                return isSelect;
            }
            set
            {
                isSelect = value;
                RaiseNotifyPropertyChanged("IsSelect");
            }


        }

        public IViewCommand ShowCustomDateCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    // The day picker opens on the current custom date and allows ten years before
                    // and after it, in any month.
                    var chooseDate = SelectDateTimeService.SelectDay(CustomDateTime, DateTimeRange.Year.CreateBeforeAndAfterYear(10),
                       DateTimeRange.Month.All,
                       null, ViewController.Current.AppointmentWindowService.CurrentWindow, "Theme.DateTimePickerWindow.SelectDayStyle1");
                    if (chooseDate != null)
                    {
                        // Searches the picked day only, because SearchForDateTime cuts both ends
                        // to whole dates.
                        SearchForDateTime(chooseDate.Value, chooseDate.Value.AddDays(1));
                    }
                });
            }
        }

        public bool IsShowSetting
        {
            get
            {
                return PosClientContext.IndustryVersion == IndustryVersion.AppointmentV2||
                    PosClientContext.IndustryVersion == IndustryVersion.Retail;
            }
        }

        public Dictionary<int, string> DicAppointmentPageStyle
        {
            get
            {
                return dicAppointmentPageStyle;
            }
            set
            {
                dicAppointmentPageStyle = value;
                RaiseNotifyPropertyChanged("DicAppointmentPageStyle");
            }
        }

        public int PageStyle
        {
            get
            {
                return pageStyle;
            }
            set
            {
                pageStyle = value;
                // The new style is saved before InitData reloads, so the next time the screen
                // opens it starts in the same layout.
                InstanceFactory.Current.GetInstance<ISystemSettingRepository>().Set(SystemSettingKey.AppointmentPageStyle, value.ToString(),"");
                InitData();
                RaiseNotifyPropertyChanged("PageStyle");
                RaiseNotifyPropertyChanged("IsCommonTimeStyleVisible");
                RaiseNotifyPropertyChanged("IsCommonListStyleVisible");
            }
        }

        private void InitGuiders()
        {
            // Entry 0 stands for all guiders; SearchForList applies a guider filter only for uids
            // above 0, so 0 leaves the query unfiltered.
            var guiders = InstanceFactory.Current.GetInstance<IGuiderRepository>().GetGuiders();
            DicGuiders = new Dictionary<long, string>()
            {
                { 0,"全部导购".Localize()}
            };
            if (guiders != null && guiders.Any())
            {
                foreach (var item in guiders)
                {
                    // Guider UIds must be distinct, because Dictionary.Add throws on a repeated
                    // key. Each label is the job number and name joined by a slash.
                    DicGuiders.Add(item.UId, item.JobNumber + "/" + item.Name);
                }
            }


        }

        public Dictionary<long, string> DicGuiders
        {
            get
            {
                return dicGuiders;
            }
            set
            {
                dicGuiders = value;
                RaiseNotifyPropertyChanged("DicGuiders");
            }
        }

        public long CurrentGuiderUid
        {
            get
            {
                return currentGuiderUid;
            }
            set
            {
                currentGuiderUid = value;
                RaiseNotifyPropertyChanged("CurrentGuiderUid");
            }
        }

        public DateTime? StartDateTime
        {
            get
            {
                return startDateTime;
            }
            set
            {
                startDateTime = value;
                RaiseNotifyPropertyChanged("StartDateTime");
            }
        }

        public DateTime? EndDateTime
        {
            get
            {
                return endDateTime;
            }
            set
            {
                endDateTime = value;
                RaiseNotifyPropertyChanged("EndDateTime");
            }
        }

        public ObservableCollection<GuiderAppointmentViewModel> GuiderAppointmentViewModels
        {
            get
            {
                return guiderAppointmentViewModels;
            }
            set
            {
                guiderAppointmentViewModels = value;
                RaiseNotifyPropertyChanged("GuiderAppointmentViewModels");
            }
        }

        /// <summary>
        /// Loads one page of the list and adds its rows. isLoad resets to page 1 and a new
        /// collection. Without isLoad, the next page is appended until totalSize rows are loaded.
        /// Example with 45 matches: pages 1 to 3 add 20, 20 and 5 rows, and the fourth call returns
        /// at once.
        /// </summary>
        public void SearchForList(bool isLoad)
        {
            try
            {
                if (isLoad)
                {
                    currentPage = 1;
                }
                // When the collection is null the comparison is false, so the query still runs.
                if (currentPage > 1 && totalSize <= GuiderAppointmentViewModels?.Count)
                {
                    return;
                }
                if (currentPage == 1)
                {
                    GuiderAppointmentViewModels = new ObservableCollection<GuiderAppointmentViewModel>();
                    totalSize = 0;
                }
                searchCustomDateTime = null;
                string msg = "";
                var controller = InstanceFactory.Current.GetInstance<IMessageController>();
                controller.SetOwner(ViewController.Current?.AppointmentWindowService?.CurrentWindow);
                if (controller.LoadingWindow("正在获取预约信息，请稍后...".Localize(), () =>
                {
                    var stat = new QueryAppointmentRequestModel();
                    stat.pageSize = PageSize;
                    // The request uses the current page number, and the post-increment moves
                    // currentPage on to the next page even if the query then fails.
                    stat.currentPage = currentPage++;

                    var condition = new AppointmentModel();
                    condition.beginDateTime = startDateTime?.Date;
                    // The end date is moved to the start of the following day so that the whole
                    // end day is included. With no end date, today is used.
                    condition.endDateTime = (endDateTime ?? DateTime.Now).Date.AddDays(1);
                    condition.munalInputStr = searchKey;
                    if (currentGuiderUid > 0)
                    {
                        condition.beReservedorUid = currentGuiderUid;
                    }
                    condition.orderByType = 0;
                    stat.condition = condition;

                    // totalSize is written through the out parameter during the query, which the
                    // paging stop check on the next call relies on.
                    var result = InstanceFactory.Current.GetInstance<IAppointmentServices>().QueryAppointmentByPage(stat, out totalSize, out msg);
                    datas = result;
                    return true;

                }) == true)
                {
                    //查询最近挂单
                    var hangOrderRepository = InstanceFactory.Current.GetInstance<IHangOrderRepository>();
                    //查询操作多次预约单状态
                    var cards = PosTouch.DAL.AppointmentStatusService.GetAll();
                    //查询多次预约券对应的挂单
                    var hangOrders = hangOrderRepository.GetAllHangOrdersForAppointment();
                    if (datas != null && datas.Any())
                    {
                        foreach (var data in datas)
                        {
                            GuiderAppointmentViewModel guiderAppointmentViewModel = new GuiderAppointmentViewModel(data);
                            // Rows reload the list through this method; the bool the row passes
                            // decides between a fresh load and the next page.
                            guiderAppointmentViewModel.Refresh = SearchForList;
                            if (data.beReservedorUid > 0)
                            {
                                guiderAppointmentViewModel.GuiderUid = data.beReservedorUid ?? 0;
                                // A uid that is not in DicGuiders leaves GuiderName null.
                                DicGuiders.TryGetValue(guiderAppointmentViewModel.GuiderUid, out string guiderName);
                                guiderAppointmentViewModel.GuiderName = guiderName;
                            }
                            guiderAppointmentViewModel.Status = data.status;

                            var appointmentStatus = cards?.FirstOrDefault(o => o.AppointmentUId == data.uid);
                            //预约状态已使用，却还有挂单则是代表正在使用预约券进入收银界面了
                            if (appointmentStatus != null && hangOrders?.FirstOrDefault(o => o.AppointmentTicketUId == appointmentStatus.AppointmentTicketUId) != null)
                            {
                                // Status -1 marks an appointment whose ticket has a hang order,
                                // which overrides the server status for display.
                                guiderAppointmentViewModel.Status = -1;
                            }
                            GuiderAppointmentViewModels.Add(guiderAppointmentViewModel);
                        }
                    }

                }
                else
                {
                    ViewController.Current.ShowMessage("没有找到对应信息!".Localize());
                }
            }
            catch(Exception ex)
            {
                // Exceptions are only logged asynchronously, so rows added before the failure stay
                // on screen and no message is shown.
                Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
            }
        }



        /// <summary>
        /// Opens the add-appointment page with a 30-minute slot starting now, with customer search
        /// turned off. The list reloads from page 1 only when the page closes with DialogResult
        /// true.
        /// </summary>
        public void AddAppointmnet()
        {
            AddAppointmentViewModel addAppointmentViewModel = new AddAppointmentViewModel(null, false);
            addAppointmentViewModel.IsSearch = false;
            addAppointmentViewModel.IsSearchCustomer = false;
            addAppointmentViewModel.AppointmentTime = DateTime.Now;
            addAppointmentViewModel.AppointmentEndTime = DateTime.Now.AddMinutes(30);
            var addAppointmentPageForGuider = new AddAppointmentForGuiderPage(addAppointmentViewModel);
            ViewController.Current.AppointmentWindowService.ShowChildWindow(addAppointmentPageForGuider, true);
            if (addAppointmentPageForGuider.CurrentWindow.DialogResult == true)
            {
                SearchForList(true);
            }
        }

    }
}
