/*
 * Backs the charge-account debt detail window. A lazily created shared instance is filled by
 * InitData from ChargePeopleInfo, which must be assigned first. It then pages through the person's
 * debt orders with a ViewPager whose LoadPage callback queries IChargeOrderServices. The store,
 * repayment-status, sub-account and date setters each call Search, which resets the pager to page
 * 1, and the IsLoad flag keeps them from touching the pager while InitData is still building it.
 * BuildData flattens each order and its refund tickets into rows carrying a running repaid total,
 * and the commands close the window or open modal history and balance windows.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.TicketChargeModule.Views;
using PeltaLin.UIKit;
using PosTouch;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace PeltaLin.TicketChargeModule.ViewModels
{
    /// <summary>
    /// 挂账欠款详情
    /// </summary>
    public class ChargeDetailViewModel : Bindable
    {
        /// <summary>
        /// Window this model closes and uses as owner for its child dialogs; it is assigned from
        /// outside, and while it is null the close command does nothing.
        /// </summary>
        public UIKit.Controls.WindowEx ChargeDetailWindow;

        private static ChargeDetailViewModel current;

        private int selectStoreUid;

        /// <summary>
        /// Status 3 is not among the selectable codes; -1 makes LoadPage send no status filter at
        /// all.
        /// </summary>
        private int selectPayType; // -1-所有，0-未还款，1-部分还款，2-已还清，4-已到期，5-未到期欠款

        private long selecSubjectUid;

        private decimal creditLimit;

        private decimal amountInArrear;

        private decimal availableAmount;

        private decimal expiredOrderMoney;

        private DateTime beginTime;

        private DateTime endTime;

        private ViewPager<ChargeTicketDetailViewModel> tickets;

        /// <summary>
        /// Resolved once at construction and used by InitSubjectUids; LoadPage resolves its own
        /// local instance instead of using this field.
        /// </summary>
        private IChargeOrderServices chargeOrderServices = ObjectsContainer.GetObject<IChargeOrderServices>();

        public ChargeDetailViewModel()
        {
        }

        /// <summary>
        /// Shared instance, created on first read and reused afterwards; InitData resets its
        /// filters, totals and pager on each call.
        /// </summary>
        public static ChargeDetailViewModel Current
        {
            get
            {
                if (current == null)
                {
                    current = new ChargeDetailViewModel();
                }
                return current;
            }
        }

        /// <summary>
        /// 可选门店
        /// </summary>
        public Dictionary<int, string> Stores { get; set; }
        /// <summary>
        /// 是否已加载完毕
        /// </summary>
        private bool IsLoad { get; set; }
        /// <summary>
        /// 初始化数据
        /// </summary>
        public void InitData()
        {
            // IsLoad stays false until the pager exists: the BeginTime, EndTime and selection
            // setters below all call Search, which would otherwise dereference a null or previous
            // Tickets.
            IsLoad = false;
            // Default range is the last 30 days up to now; LoadPage later pushes the upper bound
            // one more day forward.
            this.BeginTime = DateTime.Now.AddDays(-30);
            this.EndTime = DateTime.Now;
            InitStores();
            InitPayTypes();
            InitSubjectUids();
            // ChargePeopleInfo must be assigned before InitData; without it the totals keep
            // whatever values they had before.
            if (ChargePeopleInfo != null)
            {
                CreditLimit = ChargePeopleInfo.ChargeLimit;
                AvailableAmount = ChargePeopleInfo.AvailableAmount;
                // Arrears are derived rather than read, e.g. a limit of 5000 with 3200 still
                // available gives 1800 owed.
                AmountInArrear = ChargePeopleInfo.ChargeLimit - ChargePeopleInfo.AvailableAmount;
                ExpiredOrderMoney = ChargePeopleInfo.ExpiredOrderMoney;
                AccountBalance = ChargePeopleInfo.AccountBalance;
            }

            // A new pager on every call, starting on page 1 with 8 rows per page; LoadPage is the
            // callback that fetches each page.
            Tickets = new ViewPager<ChargeTicketDetailViewModel>();
            Tickets.CurrentPageNum = 1;
            Tickets.PageSize = 8;

            Tickets.LoadPage = LoadPage;
            IsLoad = true;
        }

        /// <summary>
        /// 初始化可选门店列表
        /// </summary>
        private void InitStores()
        {
            // Key 0 stands for every store and matches the SelectStoreUid > 0 test in LoadPage;
            // other keys are the UserIds of RepayViewModel.Current.AllBrotherUsers, and a repeated
            // UserId would make Dictionary.Add throw.
            Stores = new Dictionary<int, string>();
            this.Stores.Add(0, "全部门店".Localize());
            if (RepayViewModel.Current.AllBrotherUsers != null && RepayViewModel.Current.AllBrotherUsers.Count() > 0)
            {
                foreach (var user in RepayViewModel.Current.AllBrotherUsers)
                {
                    this.Stores.Add(user.UserId, user.Company);
                }
            }
        }
        /// <summary>
        /// 选择门店
        /// </summary>
        public int SelectStoreUid
        {
            get { return selectStoreUid; }
            // Each filter setter stores the value, raises the notification and calls Search, which
            // only acts once IsLoad is true.
            set
            {
                selectStoreUid = value;
                RaiseNotifyPropertyChanged("selectStoreUid");
                Search();
            }
        }


        /// <summary>
        /// 支付方式
        /// </summary>
        public Dictionary<int, string> PayTypes { get; set; }
        /// <summary>
        /// 初始化支付方式
        /// </summary>
        private void InitPayTypes()
        {
            PayTypes = new Dictionary<int, string>();
            PayTypes.Add(-1, "全部还款状态".Localize());
            PayTypes.Add(0, "未还款".Localize());
            PayTypes.Add(1, "部分还款".Localize());
            PayTypes.Add(2, "已还清".Localize());
            PayTypes.Add(4, "已到期".Localize());
            PayTypes.Add(5, "未到期欠款".Localize());
            // Assigning -1 here goes through the setter, but its Search is skipped because IsLoad
            // is still false during InitData.
            SelectPayType = -1;
        }
        /// <summary>
        /// 选择支付方式
        /// </summary>
        public int SelectPayType
        {
            get { return selectPayType; }
            set
            {
                selectPayType = value;
                RaiseNotifyPropertyChanged("SelectPayType");
                Search();
            }
        }



        /// <summary>
        /// 子账户
        /// </summary>
        public Dictionary<long, string> SubjectUids { get; set; }
        /// <summary>
        /// 初始化子账户
        /// </summary>
        private void InitSubjectUids()
        {
            // Entry 0 means no sub-account filter; LoadPage sends subSubjectUid only for keys
            // above 0.
            SubjectUids = new Dictionary<long, string>
            {
                { 0, "全部子账户" }
            };

            // Only the first page of sub-accounts is requested; with no ChargePeopleInfo the query
            // is made with subject uid 0.
            QuerySubSubjectInfoBySubUidRequestModel requestData = new QuerySubSubjectInfoBySubUidRequestModel()
            {
                curPage = 1,
                subjectUid = ChargePeopleInfo?.SubjectUid ?? 0
            };
            var responseResultMsg = string.Empty;
            QuerySubSubjectInfoBySubUidResponseModel responseData = null;
            bool exec = chargeOrderServices.QuerySubSubjectInfoBySubUid(requestData, out responseData, out responseResultMsg);
            // A failed call, a null response or an empty result leaves just the all-sub-accounts
            // entry, and the returned message is not shown.
            if (exec && responseData != null)
            {
                if (responseData.result?.Any() == true)
                {
                    foreach (var item in responseData.result)
                    {
                        SubjectUids.Add(item.uid, item.name);
                    }
                }
            }
            // Resets the selection to all sub-accounts each time the list is rebuilt.
            SelecSubjectUid = 0;
        }
        /// <summary>
        /// 选择子账户
        /// </summary>
        public long SelecSubjectUid
        {
            get { return selecSubjectUid; }
            set
            {
                selecSubjectUid = value;
                RaiseNotifyPropertyChanged("SelecSubjectUid");
                Search();
            }
        }


        /// <summary>
        /// 分页加载数据
        /// </summary>
        /// <param name="page"></param>
        /// <returns></returns>
        private IEnumerable<ChargeTicketDetailViewModel> LoadPage(ViewPager<ChargeTicketDetailViewModel> page)
        {
            // Pager callback: builds one page of rows from the current filter fields and reports
            // the server's total row count through page.DatasCount.
            List<ChargeTicketDetailViewModel> list = new List<ChargeTicketDetailViewModel>();
            // Without a charge person, or with SubjectUid 0, no request is made and the page comes
            // back empty.
            if (this.ChargePeopleInfo == null || this.ChargePeopleInfo.SubjectUid == 0)
            {
                return list;
            }
            IChargeOrderServices chargeOrderServices = ObjectsContainer.GetObject<IChargeOrderServices>();
            GetPersonDebtSubjectDetail responseData = new GetPersonDebtSubjectDetail();
            string msg = "";
            // The query runs inside WaitingWorkerThread.LockForWPF with a waiting message; exec is
            // the service call's return value, and responseData and msg are captured from the
            // delegate.
            bool exec = WaitingWorkerThread.LockForWPF("查询挂账人挂账明细，请稍等。。。".Localize(), delegate
            {
                GetPersonDebtSubjectDetailRequestModel request = new GetPersonDebtSubjectDetailRequestModel()
                {
                    subjectUid = ChargePeopleInfo.SubjectUid,
                    startTime = this.BeginTime,
                    endTime = this.EndTime.AddDays(1),
                    pageSize = page.PageSize,
                    curPage = page.CurrentPageNum,
                };
                // -1 means every status, so refundState is sent only for 0 and above.
                if (selectPayType > -1)
                {
                    request.refundState = selectPayType;
                }
                // Status 4 also sends the current time as endExpiredTime.
                if (selectPayType == 4)//已到期
                {
                    request.endExpiredTime = DateTime.Now;
                }
                // A value of 0 in the store or sub-account selection means no filter, so those
                // request fields stay unset.
                if (SelectStoreUid > 0)
                {
                    request.orderCreateUserId = SelectStoreUid;
                }
                if (selecSubjectUid > 0)
                {
                    request.subSubjectUid = selecSubjectUid;
                }
                return chargeOrderServices.GetPersonDebtSubjectDetail(request, out responseData, out msg);

            });
            if (exec)
            {
                // A non-empty message is shown even when the call succeeded, and rows are still
                // built from whatever response came back.
                if (!string.IsNullOrEmpty(msg))
                {
                    AppMessageBox.Show(msg.Localize(), System.Windows.Forms.FormStartPosition.CenterScreen);
                }
                if (responseData != null)
                {
                    // The pager's total row count comes from the server's totalSize, while the
                    // list holds only this page's rows.
                    page.DatasCount = responseData.totalSize;
                    list = BuildData(responseData);
                }
            }
            return list;
        }
        /// <summary>
        /// 组装列表数据
        /// </summary>
        /// <param name="responseData"></param>
        /// <returns></returns>
        private List<ChargeTicketDetailViewModel> BuildData(GetPersonDebtSubjectDetail responseData)
        {
            // An order with no refund tickets yields one row; otherwise it yields one row per
            // ticket, each carrying the repaid total up to that ticket.
            List<ChargeTicketDetailViewModel> list = new List<ChargeTicketDetailViewModel>();
            if (responseData == null || responseData.result == null)
            {
                return list;
            }
            foreach (var item in responseData.result)
            {
                if (item.debtOrderRefundTicketList != null && item.debtOrderRefundTicketList.Count > 0)
                {
                    // An order still at status 0 also gets a leading row of its own, with no
                    // ticket and zero repaid, ahead of its ticket rows.
                    if (item.status == 0)
                    {
                        list.Add(new ChargeTicketDetailViewModel(item, null, 0));
                    }
                    // A single ticket passes its own refundAmount as the repaid total.
                    if (item.debtOrderRefundTicketList.Count == 1)
                    {
                        var ef = item.debtOrderRefundTicketList.FirstOrDefault();
                        list.Add(new ChargeTicketDetailViewModel(item, ef, ef.refundAmount));
                    }
                    else
                    {
                        // Tickets are replayed oldest first, so each row's total covers everything
                        // repaid up to that ticket.
                        var tickets = item.debtOrderRefundTicketList.OrderBy(T => T.sysCreateTime);
                        decimal repayTotal = 0;
                        foreach (var refundItem in tickets)
                        {
                            // Source 3 tickets subtract from the running total. Example: tickets
                            // of 100 and 30 followed by a source 3 ticket of 30 give totals of
                            // 100, 130 and 100; with 200 owed, the rows then show 100, 70 and 100
                            // remaining.
                            if (refundItem.source == "3")
                            {
                                repayTotal -= refundItem.refundAmount;
                            }
                            else
                            {
                                repayTotal += refundItem.refundAmount;
                            }
                            list.Add(new ChargeTicketDetailViewModel(item, refundItem, repayTotal));
                        }
                    }
                }
                else
                {
                    list.Add(new ChargeTicketDetailViewModel(item, null, 0));
                }
            }
            return list;
        }

        /// <summary>
        /// 信用额度
        /// </summary>
        public decimal CreditLimit
        {
            get { return creditLimit; }
            set
            {
                creditLimit = value;
                RaiseNotifyPropertyChanged("CreditLimit");
            }
        }
        /// <summary>
        /// 欠款总额
        /// </summary>
        public decimal AmountInArrear
        {
            get { return amountInArrear; }
            set
            {
                amountInArrear = value;
                RaiseNotifyPropertyChanged("AmountInArrear");
            }
        }
        /// <summary>
        /// 可用额度
        /// </summary>
        public decimal AvailableAmount
        {
            get { return availableAmount; }
            set
            {
                availableAmount = value;
                RaiseNotifyPropertyChanged("AvailableAmount");
            }
        }
        /// <summary>
        /// 到期订单金额
        /// </summary>
        public decimal ExpiredOrderMoney
        {
            get { return expiredOrderMoney; }
            set
            {
                expiredOrderMoney = value;
                RaiseNotifyPropertyChanged("ExpiredOrderMoney");
            }
        }
        /// <summary>
        /// 挂账余额
        /// </summary>
        public decimal AccountBalance { get; set; }


        /// <summary>
        /// 挂账人信息
        /// </summary>
        public ChargePeopleInfoViewModel ChargePeopleInfo { get; set; }


        /// <summary>
        /// 筛选项-开始时间
        /// </summary>
        public DateTime BeginTime
        {
            get { return beginTime; }
            set
            {
                // Changing either date re-runs Search, which returns to page 1.
                beginTime = value;
                RaiseNotifyPropertyChanged("BeginTime");
                Search();
            }
        }
        /// <summary>
        /// 筛选项-结束时间
        /// </summary>
        public DateTime EndTime
        {
            get { return endTime; }
            set
            {
                endTime = value;
                RaiseNotifyPropertyChanged("EndTime");
                Search();
            }
        }

        /// <summary>
        /// 挂账记录
        /// </summary>
        public ViewPager<ChargeTicketDetailViewModel> Tickets
        {
            get { return tickets; }
            set
            {
                tickets = value;
                RaiseNotifyPropertyChanged("Tickets");
            }
        }
        /// <summary>
        /// 刷新明细列表
        /// </summary>
        public IViewCommand RefrehCommand
        {
            get
            {
                // The parameter is the requested page number in any form Convert.ToString can
                // render; a non-numeric value, or the page already shown, leaves the pager
                // untouched.
                return new ActionCommand((obj) =>
                {
                    int num = 1;
                    if (int.TryParse(Convert.ToString(obj), out num) && this.Tickets.CurrentPageNum != num)
                    {
                        this.Tickets.CurrentPageNum = num;
                    }
                });
            }
        }
        /// <summary>
        /// 查询 
        /// </summary>
        public void Search()
        {
            // Returns to page 1 for a new filter; while IsLoad is false, before InitData finishes,
            // it does nothing.
            if (IsLoad)
            {
                Tickets.CurrentPageNum = 1;
            }
        }
        /// <summary>
        /// 关闭挂账详情窗体
        /// </summary>
        public IViewCommand CloseCommand
        {
            get
            {
                // Each read of these command properties builds a new ActionCommand.
                return new ActionCommand((obj) =>
                {
                    if (ChargeDetailWindow != null)
                    {
                        ChargeDetailWindow.Close();
                    }
                });
            }
        }
        /// <summary>
        /// 挂账客户还款记录
        /// </summary>
        public IViewCommand ShowRepayDetailCommand
        {
            get
            {
                return new ActionCommand((obj) =>
                {
                    // Opens only when a charge person with a positive SubjectUid is set; otherwise
                    // the command does nothing, unlike ShowBalanceChangeLog, which shows a
                    // message.
                    if (ChargePeopleInfo != null && ChargePeopleInfo.SubjectUid > 0)
                    {
                        RepayHistoryWindow win = new RepayHistoryWindow(new RepayHistoryViewModel(ChargePeopleInfo.SubjectUid));
                        win.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                        win.SizeToContent = SizeToContent.WidthAndHeight;
                        win.SetOwner(ChargeDetailWindow);
                        win.ShowDialog();
                        // Runs after the modal history dialog is dismissed, so RepayViewModel
                        // reloads afterwards.
                        RepayViewModel.Current.Refresh();
                    }
                });
            }
        }
        /// <summary>
        /// 账户余额变动日志-查询窗口
        /// </summary>
        public void ShowBalanceChangeLog()
        {
            if (ChargePeopleInfo != null && ChargePeopleInfo.SubjectUid > 0)
            {
                var win = new ChargeBalanceWindow(new ChargeBalanceViewModel(ChargePeopleInfo));
                win.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                // The balance log opens maximized and modal, owned by the detail window, and
                // RepayViewModel is refreshed after it closes.
                win.WindowState = WindowState.Maximized;
                win.SetOwner(ChargeDetailWindow);
                win.ShowDialog();
                RepayViewModel.Current.Refresh();
            }
            else
            {
                // Without a valid charge person, an error box owned by the detail window is shown
                // instead.
                UIKit.Controls.MessageBox.Show(Window.GetWindow(ChargeDetailWindow), "挂账人信息异常！".Localize(), "系统消息".Localize(), UIKit.Controls.MessageBoxButton.OK);
            }
        }
    }
}
