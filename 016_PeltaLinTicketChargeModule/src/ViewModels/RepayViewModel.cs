using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Threading;
using PeltaLin.Infrastructure;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.TicketChargeModule.ViewModels
{
    /// <summary>
    /// Single shared view model for the repay window. It holds the search box text and an expired,
    /// unrepaid filter, and fills a ViewPager of ChargePeopleInfoViewModel rows from
    /// IChargeOrderServices.GetDebtSubjectForClient. InitData must run before paging: it takes the
    /// current box text as the search keyword, starts loading all BrotherUsers in the background
    /// and creates the pager wired to LoadPage. The search and refresh commands work only by
    /// changing the pager's page number or calling its Refresh.
    /// </summary>
    public class RepayViewModel : Bindable
    {
        /// <summary>
        /// Handed to every row view model and closed by CloseCommand; it may be null.
        /// </summary>
        public WindowEx RepayWindow;
        static RepayViewModel current;
        private string inputKey;
        /// <summary>
        /// The keyword actually sent to the service, kept apart from InputKey, which LoadPage
        /// empties after each load.
        /// </summary>
        private string searchKey;
        private bool isQueryExpiredNoRefund;
        /// <summary>
        /// The private constructor and Current make one instance that keeps its state between
        /// window openings; InitData replaces the pager but leaves the filter flag as it was.
        /// </summary>
        private RepayViewModel() { }
        public static RepayViewModel Current
        {
            get
            {
                if (current == null)
                {
                    current = new RepayViewModel();
                }
                return current;
            }
        }
        public string InputKey
        {
            get
            {
                return inputKey;
            }
            set
            {
                inputKey = value;
                RaiseNotifyPropertyChanged("InputKey");
            }
        }
        public bool IsQueryExpiredNoRefund
        {
            get { return isQueryExpiredNoRefund; }
            set { isQueryExpiredNoRefund = value; RaiseNotifyPropertyChanged("IsQueryExpiredNoRefund"); }
        }

        /// <summary>
        /// Filled by the background task started in InitData, so it can still be null just after
        /// InitData returns.
        /// </summary>
        public IEnumerable<BrotherUser> AllBrotherUsers { get; set; }
        public void InitData()
        {
            searchKey = InputKey;
            Task.Factory.StartNew(() =>
            {
                var userService = ObjectsContainer.GetObject<IBrotherUserServices>();
                AllBrotherUsers = userService.QueryAllBrotherUsers();
            });
            // Starts on page 1 with 10 rows per page.
            ChargePeopleInfos = new ViewPager<ChargePeopleInfoViewModel>();
            ChargePeopleInfos.CurrentPageNum = 1;
            ChargePeopleInfos.PageSize = 10;
            ChargePeopleInfos.LoadPage = new Func<ViewPager<ChargePeopleInfoViewModel>, IEnumerable<ChargePeopleInfoViewModel>>(LoadPage);
        }
        /// <summary>
        /// Builds one page of rows: the service call runs inside LockForWPF with a waiting message,
        /// then each result becomes a row view model bound to RepayWindow.
        /// </summary>
        IEnumerable<ChargePeopleInfoViewModel> LoadPage(ViewPager<ChargePeopleInfoViewModel> page)
        {
            var ChargePeopleInfoViewModels = new List<ChargePeopleInfoViewModel>();
            var chargeOrderServices = ObjectsContainer.GetObject<IChargeOrderServices>();
            //查询服务端数据
            var responseData = new GetDebtSubjectForClient();
            string msg = "";
            // Taken once before the lock so the end-of-day bound is computed from a single moment.
            var dtNow = DateTime.Now;
            var result = PosTouch.WaitingWorkerThread.LockForWPF(LocalizeExtensions.Localize("查询挂账人信息，请稍等。。。"), () =>
            {
                var requestData = new GetDebtSubjectForClientRequestModel
                {
                    keyword = searchKey,
                    curPage = page.CurrentPageNum,
                    pageSize = page.PageSize,
                    queryExpiredNoRefund = IsQueryExpiredNoRefund,
                };
                // With the filter on, only debtors with charges expired by today at 23:59:59 are
                // asked for.
                if (IsQueryExpiredNoRefund)
                {
                    requestData.endExpiredTime = new DateTime(dtNow.Year, dtNow.Month, dtNow.Day, 23, 59, 59);
                }
                return chargeOrderServices.GetDebtSubjectForClient(requestData, out responseData, out msg);
            });
            // On a failed call or a null response, DatasCount keeps its old value and an empty
            // list is returned.
            if (result && responseData != null)
            {
                page.DatasCount = responseData.totalSize;
                if (responseData.result != null && responseData.result.Count > 0)
                {
                    foreach (var listinfo in responseData.result)
                    {
                        //UI层面Model转换
                        ChargePeopleInfoViewModels.Add(new ChargePeopleInfoViewModel(listinfo, RepayWindow));
                    }
                }
            }
            // The box is cleared after every load; the keyword searched stays in searchKey, so
            // later page changes and refreshes keep to it.
            InputKey = string.Empty;
            return ChargePeopleInfoViewModels;
        }
        ViewPager<ChargePeopleInfoViewModel> chargePeopleInfos;
        public ViewPager<ChargePeopleInfoViewModel> ChargePeopleInfos
        {
            get
            {
                return chargePeopleInfos;
            }
            set
            {
                chargePeopleInfos = value;
                this.RaiseNotifyPropertyChanged("ChargePeopleInfos");
            }
        }
        /// <summary>
        /// The command parameter is read as a page number: "3" while on page 1 sets CurrentPageNum
        /// to 3, while text that is not a number or the current page changes nothing.
        /// </summary>
        public IViewCommand RefrehCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    int tmp = 1;
                    if (int.TryParse(Convert.ToString(obj), out tmp))
                    {
                        if (ChargePeopleInfos.CurrentPageNum != tmp)
                        {
                            ChargePeopleInfos.CurrentPageNum = tmp;
                        }
                    }
                });
            }
        }
        public void Refresh()
        {
            this.ChargePeopleInfos.Refresh();
        }
        /// <summary>
        /// Makes the box text the new keyword and goes back to page 1.
        /// </summary>
        public IViewCommand SearchCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    searchKey = InputKey;
                    ChargePeopleInfos.CurrentPageNum = 1;
                });
            }
        }
        public void ShowDetail(long subjectUid)
        {
            // Returns without effect when there is no pager or it has no items.
            if (ChargePeopleInfos == null || ChargePeopleInfos.Items == null || ChargePeopleInfos.Items.Count == 0)
            {
                return;
            }
            var singleChargePeopleInfoViewModel = ChargePeopleInfos.Items.FirstOrDefault(T => T.SubjectUid == subjectUid);
        }
        public IViewCommand CloseCommand
        {
            get
            {
                // Does nothing when no window has been assigned.
                return new ActionCommand(obj =>
                {
                    if (RepayWindow != null)
                    {
                        RepayWindow.Close();
                    }
                });
            }
        }
    }
}
