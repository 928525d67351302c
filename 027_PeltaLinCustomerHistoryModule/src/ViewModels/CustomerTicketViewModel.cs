/*
 * Backs one row of a customer's ticket history list. The constructor copies a ticket request model
 * into bindable properties and derives the row's state text and amounts. Selecting the row, either
 * through CheckCommand or by setting IsSelect, loads the ticket's details under a loading window.
 * It looks the ticket up by Sn in the local repository and falls back to the customer service
 * query. The loaded ticket is handed to the parent history view model, and SearchCommand then
 * opens the detail dialog over the parent's window. The parent is optional; without it, details
 * are still requested but nothing receives them.
 */
using PeltaLin.Core;
using PeltaLin.CustomerHistoryModule.Views;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.UIKit.Controls;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Linq;
using Ticket = PeltaLin.Domain.Objects.TicketAddRequestModel.Ticket;

namespace PeltaLin.CustomerHistoryModule.ViewModels
{
    public class CustomerTicketViewModel : Bindable
    {
        /// <summary>
        /// Owner for the loading window in RequestTicketDetailHistory. The constructor does not set
        /// it, so it stays null unless the caller assigns it.
        /// </summary>
        public Window window { get; set; }
        string tableCardNo;
        public string TableCardNo
        {
            get { return tableCardNo; }
            set { tableCardNo = value; RaiseNotifyPropertyChanged("TableCardNo"); }
        }

        decimal? payCardAmount;
        public decimal? PayCardAmount
        {
            get { return payCardAmount; }
            set { payCardAmount = value; RaiseNotifyPropertyChanged("PayCardAmount"); }
        }

        decimal? cardPayAmount;
        public decimal? CardPayAmount
        {
            get { return cardPayAmount; }
            set { cardPayAmount = value; RaiseNotifyPropertyChanged("CardPayAmount"); }
        }

        decimal? payAmount;
        public decimal? PayAmount
        {
            get { return payAmount; }
            set { payAmount = value; RaiseNotifyPropertyChanged("PayAmount"); }
        }

        string payMethodName ;
        public string PayMethodName
        {
            get { return payMethodName; }
            set { payMethodName=value;RaiseNotifyPropertyChanged("PayMethodName"); }
        }

        DateTime? dateTime;
        public DateTime? DateTime
        {
            get { return dateTime; }
            set { dateTime = value; RaiseNotifyPropertyChanged("DateTime"); }
        }
        public Ticket Ticket { get; set; }

        /// <summary>
        /// Optional parent list. It supplies the sibling rows to deselect, receives the loaded
        /// ticket, and owns the detail dialog.
        /// </summary>
        private CustomerTicketHistoryViewModel _historyTicketsView;


        string sn;
        public string Sn
        {
            get { return sn; }
            set
            {
                sn = value;
                RaiseNotifyPropertyChanged("Sn");
            }
        }
        int? ticketUserId;
        public int? TicketUserId
        {
            get { return ticketUserId; }
            set
            {
                ticketUserId = value;
                RaiseNotifyPropertyChanged("TicketUserId");
            }
        }
        string state;
        public string State
        {
            get { return state; }
            set
            {
                state = value;
                RaiseNotifyPropertyChanged("State");
            }
        }

        bool isReversed;
        public bool IsReversed
        {
            get { return isReversed; }
            set
            {
                isReversed = value;
                RaiseNotifyPropertyChanged("IsReversed");
            }
        }

        string ticketState;
        public string TicketState
        {
            get { return ticketState; }
            set
            {
                ticketState = value;
                RaiseNotifyPropertyChanged("TicketState");
            }
        }

        string cashierName;
        public string CashierName
        {
            get { return cashierName; }
            set
            {
                cashierName = value;
                RaiseNotifyPropertyChanged("CashierName");
            }
        }

        string storeName;
        public string StoreName
        {
            get { return storeName; }
            set
            {
                storeName = value;
                RaiseNotifyPropertyChanged("StoreName");
            }
        }

        string guidersNames;
        public string GuidersNames
        {
            get { return guidersNames; }
            set
            {
                guidersNames = value;
                RaiseNotifyPropertyChanged("GuidersNames");
            }
        }

        decimal totalAmount;
        public decimal TotalAmount
        {
            get { return totalAmount; }
            set
            {
                totalAmount = value;
                RaiseNotifyPropertyChanged("TotalAmount");
            }
        }

        string petName;
        public string PetName
        {
            get { return petName; }
            set
            {
                petName = value;
                RaiseNotifyPropertyChanged("PetName");
            }
        }

        bool isSelect;
        public bool IsSelect
        {
            get { return isSelect; }
            set
            {
                isSelect = value;
                RaiseNotifyPropertyChanged("IsSelect");
                // Every assignment of true starts a new detail request, even when the row was
                // already selected. Assigning false only raises the notification.
                if (isSelect)
                {
                    RequestTicketDetailHistory();
                }
            }
        }

        /// <summary>
        /// Not assigned by this class; the row number comes from whoever builds the list.
        /// </summary>
        public int No
        {
            get { return no; }
            set { no = value; RaiseNotifyPropertyChanged("No"); }
        }
        int no;
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="ticket"></param>
        public CustomerTicketViewModel(Ticket ticket,CustomerTicketHistoryViewModel historyTicketsView=null)
        {
            _historyTicketsView = historyTicketsView;
            this.Sn = ticket.sn;
            // Defaults to the sale label. Refund codes 1 or 3 replace it with the refund label.
            // reversed == 1 is checked last, so a reversed refund shows the void label while State
            // still holds the refund text. For other refund codes State stays null.
            this.TicketState = "销售".Localize();
            if (ticket.refund == 1 || ticket.refund == 3)
            {
                this.State = "退款".Localize();
                this.TicketState = "退单".Localize();
            }
            if (ticket.reversed==1)
            {
                this.IsReversed = true;
                this.TicketState = "作废".Localize();
            }
            this.TotalAmount = ticket.totalAmount;
            this.TicketUserId = ticket.userId;
            this.PetName = ticket.petName;
            Ticket = ticket;
            // Starts all three amounts at zero before the derivation below.
            PayCardAmount = default(decimal);
            CardPayAmount = default(decimal);
            PayAmount= default(decimal);
            #region 支付金额 刷卡 和现金
            // Because both subtracted amounts are zero here, a ticket with totalAmount 120 ends
            // with PayCardAmount 120, CardPayAmount 0 and PayAmount 120.
            PayCardAmount = ticket.totalAmount - PayCardAmount;
            PayAmount = PayCardAmount - CardPayAmount;
            #endregion
            // Falls back to an empty string when the ticket has no table or the table has no card
            // number.
            TableCardNo = ticket.ticketOnTable?.tableCardNo??"";
            DateTime = ticket.datetime;
        }

        public IViewCommand CheckCommand
        {
            get
            {
                // A new command object is created on each property read. It clears IsSelect on
                // every row in the parent list, this one included, then sets it here. Only the
                // final true triggers the detail load, because false assignments do nothing beyond
                // notifying.
                return new ActionCommand(obj =>
                {
                    if (_historyTicketsView?.TicketListModels != null)
                    {
                        foreach (var ticket in _historyTicketsView.TicketListModels)
                        {
                            ticket.IsSelect = false;
                        }
                    }
                    IsSelect = true;
                });
            }
        }
        public IViewCommand SearchCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    // The detail request is started before the dialog check, so it runs even when
                    // there is no parent to show the dialog.
                    RequestTicketDetailHistory();
                    if (_historyTicketsView == null)
                        return;
                    // The dialog is bound to the parent view model, whose CurrentTicket is filled
                    // by SetCurrentTicket.
                    CustomerHistoryTicketDetailView.ShowDialog(_historyTicketsView, _historyTicketsView.window);
                });
            }
        }


        private void RequestTicketDetailHistory()
        {
            string msg = "";
            var messageController = InstanceFactory.Current.GetInstance<IMessageController>();
            // Sets the owner before showing the loading window; it may be null when window was
            // never assigned.
            messageController.SetOwner(window);//设置当前弹出框所属窗口
            messageController.LoadingWindow("系统正在查询订单详情，请稍后...".Localize(), () =>
            {
                //取出前台Ticket订单
                PeltaLin.Domain.Repositories.ITicketRepository ticketRepository=ObjectsContainer.GetObject<PeltaLin.Domain.Repositories.ITicketRepository>();
                ITicketServices ticketServices = ObjectsContainer.GetObject<ITicketServices>();
                // Looks in the local ticket store by serial number first. The remote customer
                // service is used only when nothing is found.
                PeltaLin.Domain.Objects.Ticket  ticketDBModel = ticketRepository.GetByTicketSn(Sn);
                Ticket ticket = null;
                if (ticketDBModel!=null)
                {
                    // Wraps the single record in a list for the converter and takes its first
                    // result. Any null along the chain leaves ticket null.
                    ticket = ticketServices.ConvertTicketsToRequest(new List<Domain.Objects.Ticket>() { ticketDBModel },false)?.tickets?.FirstOrDefault();
                    if (ticket != null)
                        ticket.userCompany = SecurityContext.Account.Company;//打印订单页面，会展示公司的名称、Logo等信息， 在后台窗口都可以正常展示， 但是切换到前台如果没有点击设置功能的话打印页面无法变出相关的问题。
                }
                else
                {
                    ICustomerServices customerServices = ObjectsContainer.GetObject<ICustomerServices>();
                    // When TicketUserId is null, the query is sent with user id 0 together with
                    // the serial number.
                    ticket = customerServices.GetTicketItemHistory(
                        new QueryTicketDetailRequestModel(TicketUserId??0, Sn), ref msg);
                }
                // A null ticket is still passed on, so the parent receives null when neither
                // source returns a result.
                SetCurrentTicket(ticket);
                // The callback reports true whichever branch ran and whether or not a ticket was
                // found.
                return true;
            });
        }


        /// <summary>
        /// 设置当前ticket
        /// </summary>
        /// <param name="ticket"></param>
        void SetCurrentTicket(Ticket ticket)
        {
            // CurrentTicket is assigned before InitData runs with the same ticket. Without a
            // parent, the loaded ticket is dropped.
            if (_historyTicketsView!=null)
            {
                _historyTicketsView.CurrentTicket = ticket;
                _historyTicketsView.InitData(ticket);
            }
        } 

    }
}
