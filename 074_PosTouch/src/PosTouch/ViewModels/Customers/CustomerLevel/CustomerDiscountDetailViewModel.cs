/*
 * Holds one row of a customer's discount history: time, discount amount, ticket uid, user id and
 * level name, each raising a property-change notification when set. Its search command loads the
 * full ticket for that row on a waiting worker and, when the lock call reports success, opens the
 * ticket detail page as a modal dialog over a history-tickets view model built for the same
 * customer.
 */
using PeltaLin;
using PeltaLin.Domain.Objects;
using PosTouch.ViewModels.TicketViewModels;
using PeltaLin.Core;
using PosTouch.Views;
using PosTouch.Views.Pages;
using System;
using System.Windows.Forms;

namespace PosTouch.ViewModels.Customers.CustomerLevel
{
    /// <summary>
    /// 畅博畅打优惠记录ViewModel
    /// </summary>
    public class CustomerDiscountDetailViewModel : BaseWinFormViewModel<CustomerDiscountDetailViewModel>
    {
        /// <summary>
        /// 消费者
        /// </summary>
        public Customer customer;
        private DateTime? time;
        /// <summary>
        /// 消费时间
        /// </summary>
        public DateTime? Time
        {
            get { return time; }
            set
            {
                time = value;
                this.NotifyPropertyChanged(o => o.Time);
            }
        }

        private decimal discountTotalAmount;
        /// <summary>
        /// 优惠金额
        /// </summary>
        public decimal DiscountTotalAmount
        {
            get { return discountTotalAmount; }
            set
            {
                discountTotalAmount = value;
                this.NotifyPropertyChanged(o => o.DiscountTotalAmount);
            }
        }

        private long ticketUid;
        /// <summary>
        /// 订单uid
        /// </summary>
        public long TicketUid
        {
            get { return ticketUid; }
            set
            {
                ticketUid = value;
                this.NotifyPropertyChanged(o => o.TicketUid);
            }
        }


        private int userId;
        /// <summary>
        /// 用户id
        /// </summary>
        public int UserId
        {
            get { return userId; }
            set
            {
                userId = value;
                this.NotifyPropertyChanged(o => o.UserId);
            }
        }

        private string levelName;

        /// <summary>
        /// 用户等级名称
        /// </summary>
        public string LevelName
        {
            get { return levelName; }
            set
            {
                levelName = value;
                this.NotifyPropertyChanged(o => o.LevelName);
            }
        }

        public IViewCommand SearchCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    // Filled through the out argument of the service call inside the worker
                    // lambda. The lambda captures this variable, so the failure branch below can
                    // show the service's message.
                    string msg = "";
                    var historyTicketsViewModel = new HistoryTicketsViewModel(this.customer);
                    var isLock = WaitingWorkerThread.Lock("查询订单详情".Localize(), "系统正在查询订单详情，请稍后...".Localize(), () =>
                    {
                        // The request is built from this row's UserId and is then given its
                        // TicketUid, so both properties must be set before the command runs.
                        var item = new PeltaLin.Domain.Objects.QueryTicketDetailRequestModel(UserId, string.Empty);
                        item.ticketUid = TicketUid;
                        historyTicketsViewModel.CurrentTicket = PeltaLin.Infrastructure.ObjectsContainer.GetObject<PeltaLin.Domain.Services.ICustomerServices>().GetTicketItemHistory(item, out msg);
                        return true;
                    });
                    // The detail page opens only when the lock call returns true. It is shown
                    // modally, and the form is disposed when the dialog closes.
                    if (isLock)
                    {
                        using (Form page = ViewLocatorFactory.GetViewLocator().GoWithForm(new HistoryTicketDetailPage(historyTicketsViewModel)))
                        {
                            page.ShowDialogEx();
                        }
                    }
                    else
                    {
                        AppMessageBox.Show("查询订单详情失败：".Localize() + msg);
                    }
                });
            }
        }
    }
}
