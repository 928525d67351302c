/*
 * Loads a charge subject's balance change log page by page for display. The constructor keeps the
 * people info, builds a header line and the store name, sets a default date window, and creates a
 * ViewPager of 10 items per page whose LoadPage callback is this class's LoadPage. LoadPage
 * queries the charge order service behind a localized waiting message, writes the total count back
 * into the pager, and passes the response to BuildData, which makes one item view model per log
 * entry. SearchCommand and RefrehCommand only change the pager's CurrentPageNum, and Refresh calls
 * the pager's Refresh(false); loading itself is left to the pager.
 */
using PeltaLin.Core;
using PeltaLin.Domain;
using PeltaLin.Domain.Services;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure;
using PeltaLin.TicketChargeModule.Views;
using System;
using System.Collections.Generic;
using System.Windows;

namespace PeltaLin.TicketChargeModule.ViewModels
{
    public class ChargeBalanceViewModel : Bindable
    {
        /// <summary>
        /// CloseCommand closes this window only when it is non-null, and nothing in this class
        /// assigns it.
        /// </summary>
        public ChargeBalanceWindow ChargeBalanceWindow;

        /// <summary>
        /// Stays null when the constructor receives null, and LoadPage then returns an empty page
        /// without calling the service.
        /// </summary>
        private ChargePeopleInfoViewModel chargePeopleInfo { get; set; }

        public ChargePeopleInfoViewModel ChargePeopleInfo
        {
            get
            {
                return chargePeopleInfo;
            }
        }

        /// <summary>
        /// Holds name, job status and phone joined by single spaces. It stays null when no people
        /// info was given.
        /// </summary>
        public string DebtSubjectDetail
        {
            get;
            set;
        }

        /// <summary>
        /// Copied from SecurityContext.Account.Company, and only when people info was given.
        /// </summary>
        public string StoreName
        {
            get;
            set;
        }

        /// <summary>
        /// 充值余额列表
        /// </summary>
        private ViewPager<ChargeBalanceItemViewModel> chargeBalanceItems;

        public ViewPager<ChargeBalanceItemViewModel> ChargeBalanceItems
        {
            get { return chargeBalanceItems; }
            set { chargeBalanceItems = value; RaiseNotifyPropertyChanged("ChargeBalanceItems"); }
        }
        public void Refresh()
        {
            // Depends on ChargeBalanceItems being set, which the constructor always does.
            this.ChargeBalanceItems.Refresh(false);
        }
        /// <summary>
        /// 加载分页
        /// </summary>
        /// <param name="page"></param>
        /// <returns></returns>
        private IEnumerable<ChargeBalanceItemViewModel> LoadPage(ViewPager<ChargeBalanceItemViewModel> page)
        {
            var recallItems = new List<ChargeBalanceItemViewModel>();
            // A SubjectUid of 0 counts as no subject, so no query is sent.
            if (chargePeopleInfo == null || chargePeopleInfo.SubjectUid == 0)
            {
                return recallItems;
            }
            var chargeOrderServices = ObjectsContainer.GetObject<IChargeOrderServices>();
            string msg = "";
            QuerySubjectBalanceChangeLogResponseModel responseData = null;
            // The delegate returns the service's success flag. A false result, or a null response
            // even when it succeeds, yields an empty list and leaves DatasCount unchanged.
            if (!PosTouch.WaitingWorkerThread.LockForWPF((LocalizeExtensions.Localize("查询账户余额变动信息，请稍等。。。")),
            delegate
            {
                // Uses the BeginTime and EndTime in effect at load time, together with the page's
                // size and current page number.
                QuerySubjectBalanceChangeLogRequestModel requestData = new QuerySubjectBalanceChangeLogRequestModel()
                {
                    subjectUid = chargePeopleInfo.SubjectUid,
                    startTime = BeginTime,
                    endTime = EndTime,
                    pageSize = page.PageSize,
                    curPage = page.CurrentPageNum,
                };
                return chargeOrderServices.QuerySubjectBalanceChangeLog(requestData, out responseData, out msg);
            }) || responseData == null)
            {
                return recallItems;
            }
            // A missing result or totalSize sets the count to 0.
            page.DatasCount = (responseData.result?.totalSize ?? 0);
            recallItems = BuildData(responseData);
            return recallItems;
        }

        private List<ChargeBalanceItemViewModel> BuildData(QuerySubjectBalanceChangeLogResponseModel responseData)
        {
            List<ChargeBalanceItemViewModel> recallItems = new List<ChargeBalanceItemViewModel>();
            // A null at any level of the response gives an empty list rather than an exception.
            if (responseData == null || responseData.result == null || responseData.result.result == null)
            {
                return recallItems;
            }
            foreach (var item in responseData.result.result)
            {
                // Each item gets a reference back to this view model.
                recallItems.Add(new ChargeBalanceItemViewModel(this, item));
            }
            return recallItems;
        }

        private DateTime beginTime;

        public DateTime BeginTime
        {
            get { return beginTime; }
            set { beginTime = value; RaiseNotifyPropertyChanged("BeginTime"); }
        }

        private DateTime endTime;

        public DateTime EndTime
        {
            get { return endTime; }
            set { endTime = value; RaiseNotifyPropertyChanged("EndTime"); }
        }

        public IViewCommand RefrehCommand
        {
            get
            {
                return new ActionCommand((obj) =>
                {
                    var targetPage = 1;
                    // Parses the command parameter as a page number. For example, "3" while on
                    // page 1 moves to page 3. A non-numeric parameter, or the page already shown,
                    // changes nothing.
                    if (int.TryParse(Convert.ToString(obj), out targetPage) && this.ChargeBalanceItems.CurrentPageNum != targetPage)
                    {
                        this.ChargeBalanceItems.CurrentPageNum = targetPage;
                    }
                });
            }
        }
        public IViewCommand CloseCommand
        {
            get
            {
                return new ActionCommand((obj) =>
                {
                    if (this.ChargeBalanceWindow != null)
                    {
                        this.ChargeBalanceWindow.Close();
                    }
                });
            }
        }
        public IViewCommand SearchCommand
        {
            get
            {
                return new ActionCommand((obj) =>
                {
                    // Always goes back to page 1, so a new search starts from the first page.
                    this.ChargeBalanceItems.CurrentPageNum = 1;
                });
            }
        }
        public ChargeBalanceViewModel(ChargePeopleInfoViewModel chargePeopleInfo)
        {
            if (chargePeopleInfo != null)
            {
                this.chargePeopleInfo = chargePeopleInfo;
                DebtSubjectDetail = string.Format("{0} {1} {2}", chargePeopleInfo.ChargePeopleName, chargePeopleInfo.ChargePeopleJobStatus, chargePeopleInfo.ChargePeopleTel);
                StoreName = SecurityContext.Account.Company;
            }
            // The default window runs from 30 days before now to one day after now, so it covers
            // all of today.
            DateTime now = DateTime.Now;
            BeginTime = now.AddDays(-30);
            EndTime = now.AddDays(1);
            this.ChargeBalanceItems = new ViewPager<ChargeBalanceItemViewModel>();
            this.ChargeBalanceItems.CurrentPageNum = 1;
            this.ChargeBalanceItems.PageSize = 10;
            // The callback is attached after page number and size are set.
            this.ChargeBalanceItems.LoadPage = (page) => { return LoadPage(page); };
        }
    }
}
