/*
 * Wraps one ticket request record as a row for a ticket list, working out its status labels and
 * amounts in the constructor. The owner supplies two callbacks, RefreshSelect and Check, and both
 * are invoked null-safely. CheckCommand first calls RefreshSelect, then marks this row selected,
 * then fetches the ticket's details. The details come from the ticket repository when a ticket
 * with this serial number is found there, converted into a request record. Otherwise they come
 * from the customer service history query, keyed by user id and serial number. Either result is
 * handed to Check, inside a LockForWPF call that shows a waiting message.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using PosCheckout;
using PeltaLin.Core;
using PosTouch;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using System.Linq;
using PeltaLin.Domain.Objects.Tickets;

namespace PeltaLin.TicketModule.ViewModels
{
    public class TicketViewModel : Bindable
    {


        private string tableCardNo;

        private decimal? payCardAmount;

        private decimal? cardPayAmount;

        private decimal? payAmount;

        private string payMethodName;


        /// <summary>
        /// Public settable window reference; the code shown never reads it.
        /// </summary>
        public Window window { get; set; }

        public Action RefreshSelect { get; set; }

        public Action<TicketAddRequestModel.Ticket> Check { get; set; }

        public TicketViewModel(TicketAddRequestModel.Ticket ticket)
        {
            // The refund check comes first, so a ticket flagged both as refunded and as reversed
            // is shown as a refund.
            this.Sn = ticket.sn;
            // Only refund values 1 and 3 count as a refund; any other value falls through to the
            // reversed check.
            if (ticket.refund == 1 || ticket.refund == 3)
            {
                this.State = "退款".Localize();
                this.TicketState = "退单".Localize();
            }
            else if (ticket.reversed == 1)
            {
                this.State = "反结账".Localize();
                this.TicketState = "作废".Localize();
            }
            else
            {
                // For a plain sale, State is never assigned and stays null; only TicketState gets
                // a label.
                this.TicketState = "销售".Localize();
            }
            this.TotalAmount = ticket.totalAmount;
            this.TicketUserId = ticket.userId;
            this.PetName = ticket.petName;
            this.Ticket = ticket;
            // Both card amounts start at zero, so PayAmount equals the total; for a total of 50 it
            // becomes 50 - 0 - 0 = 50.
            PayCardAmount = 0;
            CardPayAmount = 0;
            PayAmount = 0;
            // Because totalAmount is a non-null decimal and both card amounts were just set to 0,
            // this result is never null.
            decimal? totalPayAmount = ticket.totalAmount - PayCardAmount - CardPayAmount;
            PayAmount = totalPayAmount;
            // A ticket with no table record gets an empty string instead of null.
            this.TableCardNo = ticket.ticketOnTable?.tableCardNo ?? "";
        }

        public string TableCardNo
        {
            get { return this.tableCardNo; }

            set
            {
                this.tableCardNo = value;

                this.RaiseNotifyPropertyChanged("TableCardNo");
            }
        }

        public decimal? PayCardAmount
        {
            get { return this.payCardAmount; }

            set
            {
                this.payCardAmount = value;

                this.RaiseNotifyPropertyChanged("PayCardAmount");
            }
        }

        public decimal? CardPayAmount
        {
            get { return this.cardPayAmount; }

            set
            {
                this.cardPayAmount = value;

                this.RaiseNotifyPropertyChanged("CardPayAmount");
            }
        }
        public decimal? PayAmount
        {
            get { return this.payAmount; }
            set
            {
                this.payAmount = value;

                this.RaiseNotifyPropertyChanged("PayAmount"); 
            }
        }

        public string PayMethodName
        {
            get { return this.payMethodName; }

            set
            {
                this.payMethodName = value;

                this.RaiseNotifyPropertyChanged("PayMethodName");
            }
        }

        /// <summary>
        /// Keeps the original request record that this row was built from.
        /// </summary>
        public TicketAddRequestModel.Ticket Ticket { get; set; }

        private string sn;
        public string Sn
        {
            get { return this.sn; }

            set
            {
                this.sn = value;

                this.RaiseNotifyPropertyChanged("Sn");
             }

         }

        private int? ticketUserId;
        public int? TicketUserId
        {
            get { return this.ticketUserId; }

            set
            {
                this.ticketUserId = value;

                this.RaiseNotifyPropertyChanged("TicketUserId");
            }
        }

        private string state;
        public string State
        {
            get { return this.state; }

            set
            {
                this.state = value;

                this.RaiseNotifyPropertyChanged("State");
            }

        }

        private string ticketState;
        public string TicketState
        {
            get { return this.ticketState; }

            set
            {
                this.ticketState = value;

                this.RaiseNotifyPropertyChanged("TicketState");
            }

        }

        private string cashierName;
        public string CashierName
        {
            get { return this.cashierName; }

            set
            {
                this.cashierName = value;

                this.RaiseNotifyPropertyChanged("CashierName");
            }
        }

        private string storeName;
        public string StoreName
        {
            get { return this.storeName; }

            set
            {
                this.storeName = value;

                this.RaiseNotifyPropertyChanged("StoreName");
            }

        }

        private string guidersNames;
        public string GuidersNames
        {
            get { return this.guidersNames; }

            set
            {
                this.guidersNames = value;

                this.RaiseNotifyPropertyChanged("GuidersNames");
            }
        }

        private decimal totalAmount;
        public decimal TotalAmount
        {
            get { return this.totalAmount; }

            set
            {
                this.totalAmount = value;

                this.RaiseNotifyPropertyChanged("TotalAmount");
            }
        }

        private string petName;
        public string PetName
        {
            get { return this.petName; }

            set
            {
                this.petName = value;

                this.RaiseNotifyPropertyChanged("PetName");
            }
        }

        /// <summary>
        /// This flag is set to true by CheckCommand and is never reset in this class.
        /// </summary>
        private bool isSelect;
        public bool IsSelect
        {
            get { return this.isSelect; }
            set
            {
                this.isSelect = value;

                this.RaiseNotifyPropertyChanged("IsSelect");
            }
        }

        private int no;
        public int No
        {
            get { return no; }
            set
            {
                no = value;

                this.RaiseNotifyPropertyChanged("No");
            }
        }

        public IViewCommand CheckCommand
        {
            get
            {
                return new ActionCommand(delegate(object obj)
                {
                    // RefreshSelect runs before IsSelect is set, so any flags the owner clears in
                    // that callback do not undo this row's selection.
                    this.RefreshSelect?.Invoke();
                    this.IsSelect=true;
                    // This call is made on every click, even when the row is already selected.
                    RequestTicketDetailHistory();
                });
            }
        }

        /// <summary>
        /// The delegate's bool return is what LockForWPF receives; false is returned only when the
        /// conversion yields no ticket.
        /// </summary>
        private void RequestTicketDetailHistory()
        {
            string msg="";
            WaitingWorkerThread.LockForWPF("系统正在查询订单详情，请稍后...".Localize(), delegate
            {
                ITicketRepository ticketRepository=ObjectsContainer.GetObject<ITicketRepository>(false);
                ITicketServices ticketServices=ObjectsContainer.GetObject<ITicketServices>(false);
                // The lookup uses only the serial number held by this row.
                Domain.Objects.Ticket ticket = ticketRepository.GetByTicketSn(Sn);
                if (ticket != null)
                {
                    // The list holds just this one ticket, so FirstOrDefault takes its converted
                    // record; the false flag is passed through unchanged to
                    // ConvertTicketsToRequest.
                    TicketAddRequestModel request = ticketServices.ConvertTicketsToRequest(new List<Domain.Objects.Ticket>{ticket},false);
                    TicketAddRequestModel.Ticket ticketAddRequestModelTicket = request?.tickets?.FirstOrDefault();
                    if (ticketAddRequestModelTicket == null) return false;
                    // The account's company is set on the record before it is passed to Check.
                    ticketAddRequestModelTicket.userCompany = SecurityContext.Account.Company;
                    Check?.Invoke(ticketAddRequestModelTicket);
                }
                else
                {
                    // This branch runs when the repository has no ticket with this serial number.
                    ICustomerServices customerServices=ObjectsContainer.GetObject<ICustomerServices>(false);
                    // A null TicketUserId is sent as 0. The message from the out parameter is not
                    // used afterwards.
                    TicketAddRequestModel.Ticket ticketAddRequestModelTicket=customerServices.GetTicketItemHistory(new PeltaLin.Domain.Objects.QueryTicketDetailRequestModel(TicketUserId ?? 0, Sn), out msg);
                    // Whatever the history query returns, including null, is passed straight to
                    // Check.
                    Check?.Invoke(ticketAddRequestModelTicket);
                }
                return true;
            });
        }
    }
}
