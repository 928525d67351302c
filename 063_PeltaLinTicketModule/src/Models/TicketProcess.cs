/*
 * Base class for ticket operations that hold one source ticket with its items and payments and
 * offer a CanExecute/Execute pair. The constructor rejects a null ticket, and any item or payment
 * whose TicketUId differs from the ticket's UId, so subclasses can rely on the three belonging
 * together. Helpers let a subclass force the upload of a completed but unsent ticket, and make
 * separate copies of the ticket, items and payments before changing them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;

namespace PeltaLin.TicketModule.Models
{
    internal abstract class TicketProcess
    {
        #region 构造函数

        protected TicketProcess(Ticket ticketSource, IEnumerable<TicketItem> ticketItemsSource, IEnumerable<TicketPayment> ticketPaymentsSource)
        {
            if (ticketSource == null)
            {
                throw new ArgumentException();
            }

            // Null item or payment sequences are accepted and checked only when given; the
            // sequences are stored as passed and enumerated again by subclasses later.
            if (ticketItemsSource != null && ticketItemsSource.Any(o => o.TicketUId != ticketSource.UId))
            {
                throw new ArgumentException();
            }

            if (ticketPaymentsSource != null && ticketPaymentsSource.Any(o => o.TicketUId != ticketSource.UId))
            {
                throw new ArgumentException();
            }

            TicketSource = ticketSource;
            TicketItemsSource = ticketItemsSource;
            TicketPaymentsSource = ticketPaymentsSource;
        }

        #endregion

        #region 受保护的属性

        protected Ticket TicketSource { get; private set; }

        protected IEnumerable<TicketItem> TicketItemsSource { get; private set; }

        protected IEnumerable<TicketPayment> TicketPaymentsSource { get; private set; }

        #endregion

        #region 抽象方法

        public abstract bool CanExecute(out string message);

        public abstract bool Execute(out string message);

        #endregion

        #region 受保护的方法

        private ITicketPaymentRepository _ticketPaymentRepository =
                ObjectsContainer.GetObject<ITicketPaymentRepository>();

        /// <summary>
        /// Returns true without doing anything when the ticket is null, already sent (SentState 0)
        /// or not complete. Otherwise the upload must succeed, or the call fails with the upload
        /// message or a localized default.
        /// </summary>
        protected bool ReTicketAddIfNecessary(Ticket ticket, out string message)
        {
            message = string.Empty;

            //源单未提交且是完成单则强制提交
            if (ticket != null)
            {
                if (ticket.SentState != 0 &&
                    (ticket.IsComplete == 1))
                {
                    if (!ReTicketAdd(ticket, out message))
                    {
                        if (string.IsNullOrEmpty(message))
                        {
                            message = "单据上传失败！".Localize();
                        }

                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Submits the single ticket and, only if that succeeds, marks it sent in the local
        /// repository; the result is false if either step fails, and message comes from the
        /// submission.
        /// </summary>
        private bool ReTicketAdd(Ticket ticket, out string message)
        {
            bool result = false;
            message = "";
                var ticketlist = new List<Ticket>() {ticket};

                if (ObjectsContainer.GetObject<ITicketServices>().SubmitTicket_new(ticketlist, out message))
                {
                    result = ObjectsContainer.GetObject<ITicketRepository>().UpdateTicketSentState(ticket.UId, 0);
                }
            return result;
        }
        /// <summary>
        /// The ticket is copied through its own Clone, while items and payments are copied through
        /// JSON.
        /// </summary>
        protected Ticket CloneTicket(Ticket source)
        {
            if (source == null)
            {
                return null;
            }

            return source.Clone() as Ticket;
        }

        protected TicketItem CloneTicketItem(TicketItem source)
        {
            if (source == null)
            {
                return null;
            }

            return source.CloneByJson();
        }

        protected TicketPayment CloneTicketPayment(TicketPayment source)
        {
            if (source == null)
            {
                return null;
            }

            return source.CloneByJson();
        }

        protected T DeepClone<T>(T source)
        {
            var json = JsonConvert.SerializeObject(source);

            return JsonConvert.DeserializeObject<T>(json);
        }

        #endregion
    }
}
