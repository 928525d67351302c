/*
 * Represents one ticket in a customer's ticket history list and loads that ticket's full detail on
 * demand. The constructor derives the state label, amounts, table card number and time from the
 * summary ticket. Selecting a row, or running the search command, calls
 * RequestTicketDetailHistory. That method tries the local database, then the customer service API,
 * then the summary ticket itself. It hands the chosen ticket to the owning history view on the UI
 * thread. The owning history view is shared state: it supplies the sibling rows and receives the
 * current ticket.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.UIKit.Controls;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Threading;

namespace PeltaLin.CustomerModule.CustomerHistory
{
    public class CustomerTicketViewModel : Bindable
    {
        /// <summary>
        /// 所属窗口层级用于弹框
        /// </summary>
        public Window window { get; set; }

        /// <summary>
        /// historyTicketsView may be null. In that case commands still run queries, but no detail
        /// is pushed anywhere and no dialog opens.
        /// </summary>
        public CustomerTicketViewModel(TicketAddRequestModel.Ticket ticket, CustomerTicketHistoryViewModel historyTicketsView = null)
        {
            _historyTicketsView = historyTicketsView;
            Sn = ticket.sn;
            TicketState = "销售".Localize();
            // Refund codes 1 and 3 both mark the row as a refund, setting State as well as
            // TicketState.
            if (ticket.refund == 1 || ticket.refund == 3)
            {
                State = "退款".Localize();
                TicketState = "退单".Localize();
            }
            // Checked after refund, so a reversed refund ends up with the reversed label while
            // State keeps the refund text.
            if (ticket.reversed == 1)
            {
                IsReversed = true;
                TicketState = "作废".Localize();
            }
            TotalAmount = ticket.totalAmount;
            TicketUserId = ticket.userId;
            PetName = ticket.petName;
            Ticket = ticket;
            PayCardAmount = 0;
            CardPayAmount = 0;
            PayAmount = 0;
            // With both card amounts zeroed just above, PayAmount always equals the ticket total
            // at construction. For example, a total of 58 gives a PayAmount of 58.
            PayAmount = ticket.totalAmount - PayCardAmount - CardPayAmount;
            // Falls back to an empty string when the ticket has no table info or no card number.
            TableCardNo = ticket.ticketOnTable?.tableCardNo ?? "";
            DateTime = ticket.datetime;
        }

        #region 属性配置信息

        public string TableCardNo 
        {
            get
            {
                return tableCardNo;
            }
            set
            {
                this.tableCardNo = value;
                this.RaiseNotifyPropertyChanged("TableCardNo");
            }
        }

        private string tableCardNo;

        /// <summary>
        /// 会员卡余额支付金额
        /// </summary>
        public decimal? PayCardAmount 
        {
            get
            {
                return payCardAmount;
            }
            set
            {
                this.payCardAmount = value;
                this.RaiseNotifyPropertyChanged("PayCardAmount");
            }

        }

        /// <summary>
        /// 云卡支付金额
        /// </summary>
        public decimal? CardPayAmount
        {
            get
            {
                return cardPayAmount;
            }
            set
            {
                this.cardPayAmount = value;
                this.RaiseNotifyPropertyChanged("CardPayAmount"); ;
            }
        }

        /// <summary>
        /// 其他支付金额
        /// </summary>
        public decimal? PayAmount
        {
            get
            {
                return payAmount;
            }
            set
            {
                this.payAmount = value;
                this.RaiseNotifyPropertyChanged("PayAmount");
            }
        }

        public string PayMethodName
        {
            get
            {
                return payMethodName;
            }
            set
            {
                this.payMethodName = value;
                this.RaiseNotifyPropertyChanged("PayMethodName");
            }
        }

        public DateTime? DateTime
        {
            get
            {
                return dateTime;
            }
            set
            {
                this.dateTime = value;
                this.RaiseNotifyPropertyChanged("DateTime");
            }
        }

        public TicketAddRequestModel.Ticket Ticket { get; set; }

        public string Sn
        {
            get
            {
                return sn;
            }
            set
            {
                sn = value;
                this.RaiseNotifyPropertyChanged("Sn");
            }
        }

        public int? TicketUserId
        {
            get
            {
                return ticketUserId;
            }
            set
            {
                this.ticketUserId = value;
                this.RaiseNotifyPropertyChanged("TicketUserId");
            }
        }


        public string State
        {
            get
            {
                return state;
            }
            set
            {
                state = value;
                this.RaiseNotifyPropertyChanged("State");
            }
        }

        public bool IsReversed
        {
            get
            {
                return isReversed;
            }
            set
            {
                isReversed = value;
                this.RaiseNotifyPropertyChanged("IsReversed");
            }
        }
        public string TicketState
        {
            get
            {
                return ticketState;
            }
            set
            {
                ticketState = value;
                this.RaiseNotifyPropertyChanged("TicketState");
            }
        }



        private string cashierName;
        public string CashierName
        {
            get
            {
                return cashierName;
            }
            set
            {
                cashierName = value;
                this.RaiseNotifyPropertyChanged("CashierName");
            }
        }

        private string storeName;
        public string StoreName
        {
            get
            {
                return storeName;
            }
            set
            {
                storeName = value;
                this.RaiseNotifyPropertyChanged("StoreName");
            }
        }

        private string guidersNames;
        public string GuidersNames
        {
            get
            {
                return guidersNames;
            }
            set
            {
                guidersNames = value;
                this.RaiseNotifyPropertyChanged("GuidersNames");
            }
        }

        private decimal totalAmount;
        public decimal TotalAmount
        {
            get
            {
                return totalAmount;
            }
            set
            {
                totalAmount = value;
                this.RaiseNotifyPropertyChanged("TotalAmount");
            }
        }

        private string petName;
        public string PetName
        {
            get
            {
                return petName;
            }
            set
            {
                petName = value;
                this.RaiseNotifyPropertyChanged("PetName");
            }
        }

        private bool isSelect;
        public bool IsSelect
        {
            get
            {
                return isSelect;
            }
            set
            {
                isSelect = value;
                this.RaiseNotifyPropertyChanged("IsSelect");
                // Every assignment of true starts a detail query, even when the row was already
                // selected. Assigning false only updates the flag.
                if (isSelect)
                {
                    RequestTicketDetailHistory();
                }
            }
        }

        private int no;
        public int No
        {
            get
            {
                return no;
            }
            set
            {
                no = value;
                this.RaiseNotifyPropertyChanged("No");
            }
        }
        /// <summary>
        /// Gives access to sibling rows for exclusive selection and is the target that receives the
        /// loaded ticket.
        /// </summary>
        private CustomerTicketHistoryViewModel _historyTicketsView;


        #endregion

        #region 鼠标选中触发查询订单事项项命令
        public IViewCommand CheckCommand
        {
            get
            {
                // A new command object is built on every read of the property.
                return new ActionCommand((obj) =>
                {
                    // The null check guards only the loop. IsSelect = true, and with it the detail
                    // query, runs even without a history view. If this row is in the list, it is
                    // cleared first and then set again.
                    if (_historyTicketsView != null)
                    foreach(var tikList in _historyTicketsView.TicketListModels)
                    {
                        tikList.IsSelect = false;
                    }
                    IsSelect = true;
                });
            }
        }

        public IViewCommand SearchCommand
        {
            get
            {
                // The query runs before the history-view check. Without a view it still executes,
                // but the dialog is skipped. The dialog opens only when the query found items.
                return new ActionCommand((obj) =>
                {
                    //如果查询成功显示弹框
                    if (RequestTicketDetailHistory() && _historyTicketsView != null)
                    {
                        CustomerHistoryTicketDetailView.ShowDialog(_historyTicketsView,_historyTicketsView.window);
                    }
                });
            }
        }

        private decimal? payCardAmount;

        private decimal? cardPayAmount;

        private decimal? payAmount;

        private string payMethodName;

        private DateTime? dateTime;

        private string sn;

        private int? ticketUserId;

        private string state;

        private bool isReversed;

        private string ticketState;
        #endregion

        #region 查询订单事项内容

        /// <summary>
        /// 查询订单事项内容
        /// </summary>
        private bool RequestTicketDetailHistory()
        {
            // Both locals are written inside the loading callback and read after LoadingWindow
            // returns. Together with its result, they decide whether the caller succeeds and
            // whether a message is shown.
            string msg = "";
            bool isSuccess = false;

            // The dialog owner is this row's window, which may differ from the history view's
            // window used by SearchCommand.
            var _dialog = InstanceFactory.Current.GetInstance<IMessageController>();
            _dialog.SetOwner(this.window);
            var result = _dialog.LoadingWindow("系统正在查询订单详情，请稍后...".Localize(), () =>
            {
                var stopWatch = Stopwatch.StartNew();
                var queryStrategy = "";
                try
                {
                    var ticketRepos = ObjectsContainer.GetObject<ITicketRepository>();
                    var ticketService = ObjectsContainer.GetObject<ITicketServices>();

                    // 1. 先查本地数据库（包含未同步的新销售订单）
                    //    mb-953: 本地优先后，断网开单无需单据上报也能看到订单详情
                    var localTicket = ticketRepos.GetByTicketSn(Sn);
                    TicketAddRequestModel.Ticket localTicketReq = null;
                    // A local ticket is converted to the request model so that all three sources
                    // produce the same type. The company is taken from the signed-in account.
                    if (localTicket != null)
                    {
                        queryStrategy = "local";
                        var localRequest = ticketService.ConvertTicketsToRequest(new List<Ticket>() { localTicket }, false);
                        localTicketReq = localRequest?.tickets?.FirstOrDefault();
                        if (localTicketReq != null)
                        {
                            localTicketReq.userCompany = SecurityContext.Account.Company;
                        }
                    }

                    // 2. 没有商品明细时再请求API（兜底）
                    var useTicket = localTicketReq;
                    // The API is called only when the local lookup gave no ticket or a ticket with
                    // no items. Any message it returns lands in msg.
                    if (!HasTicketItems(useTicket))
                    {
                        var customerServices = ObjectsContainer.GetObject<ICustomerServices>();
                        queryStrategy = "api";
                        // A null user id is sent as 0.
                        useTicket = customerServices.GetTicketItemHistory(new QueryTicketDetailRequestModel((long)(TicketUserId ?? 0), Sn), out msg);
                    }

                    // 3. 兜底：传入的详细订单可以直接使用
                    if (!HasTicketItems(useTicket) && HasTicketItems(Ticket))
                    {
                        // Last resort: the summary ticket passed to the constructor is used when
                        // it already carries items. Filling userCompany here changes that shared
                        // ticket object itself.
                        queryStrategy = "historyList";
                        useTicket = Ticket;
                        if (string.IsNullOrEmpty(useTicket.userCompany)) 
                        {
                            useTicket.userCompany = StoreName;
                        }
                    }

                    // Success means only that the chosen ticket has at least one item.
                    isSuccess = HasTicketItems(useTicket);
                    // Runs even on failure, so the history view receives a null or empty ticket
                    // and its detail is replaced.
                    SetCurrentTicketOnUIThread(useTicket);
                    // queryStrategy names the last source tried: "local", "api" or "historyList".
                    // It stays empty only if the code throws before any source is assigned.
                    LoggerFactory.GetLogger().InfoFormatAsync("会员历史单据详情查询完成，sn:{0}, source:{1}, hasItems:{2}, elapsed:{3}ms", Sn, queryStrategy, isSuccess, stopWatch.ElapsedMilliseconds);
                }
                catch (Exception ex)
                {
                    LoggerFactory.GetLogger().ErrorFormatAsync("会员历史单据详情查询出错，sn:{0}, error:{1}", Sn, ex.ToString());
                    // An exception message replaces any API message. isSuccess keeps whatever
                    // value it had before the throw.
                    msg = ex.Message;


                }
                return isSuccess;
            });
            // A message box appears only when there is text to show. A failed lookup with no
            // message fails silently.
            if (result != true && !string.IsNullOrEmpty(msg))
            {
                UIKit.Controls.MessageBox.Show(Window.GetWindow(window), msg, "提醒".Localize(), UIKit.Controls.MessageBoxButton.OK);
            }
            // A null result from LoadingWindow counts as false. Both the dialog result and
            // isSuccess must be true.
            return (bool)(result ?? false) && isSuccess;
        }

        private bool HasTicketItems(TicketAddRequestModel.Ticket ticket)
        {
            // Null-safe: a null ticket or null item list counts as empty.
            return ticket?.ticketItems?.Any() == true;
        }

        private void SetCurrentTicketOnUIThread(TicketAddRequestModel.Ticket ticket)
        {
            // The loading callback may run on a worker thread. In that case the update is
            // marshalled synchronously with Invoke. It runs inline when already on the UI thread
            // or when there is no application dispatcher.
            var dispatcher = Application.Current?.Dispatcher;
            if (dispatcher != null && !dispatcher.CheckAccess())
            {
                dispatcher.Invoke(new Action(() => SetCurrentTicket(ticket)));
                return;
            }

            SetCurrentTicket(ticket);
        }

        private void SetCurrentTicket(TicketAddRequestModel.Ticket ticket)
        {
            // Sets CurrentTicket before InitData so that both hold the same ticket. Without a
            // history view, nothing happens.
            if (_historyTicketsView != null)
            {
                _historyTicketsView.CurrentTicket = ticket;
                _historyTicketsView.InitData(ticket);
            }
        }


        #endregion
    }
}
