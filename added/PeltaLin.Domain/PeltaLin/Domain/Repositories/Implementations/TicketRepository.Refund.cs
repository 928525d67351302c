using System;
using System.Collections.Generic;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Persistence;

namespace PeltaLin.Domain.Repositories.Implementations
{
    /// <summary>
    /// The refund side of TicketRepository: saving a refund ticket and reading a ticket's payments.
    /// </summary>
    public partial class TicketRepository
    {
        /// <summary>
        /// Saves the refund ticket of the request with its payments and items in one transaction.
        /// </summary>
        public bool AddTicket(TicketRefundServiceRequestModel data, out string msg)
        {
            msg = string.Empty;
            if (data == null || data.Ticket == null)
            {
                msg = "no refund ticket";
                return false;
            }
            using (DBThreadConnection connection = DBConnectionFactory.Create(Databases.MAIN))
            using (TransactionWrapper transaction = connection.BeginTransaction())
            {
                try
                {
                    AddTicket(transaction, data.Ticket, data.Payments, data.TicketItems ?? new List<TicketItem>());
                    transaction.Commit();
                    return true;
                }
                catch (Exception ex)
                {
                    LoggerFactory.GetLogger().ErrorAsync("保存退款小票出错", ex);
                    transaction.Rollback();
                    msg = ex.Message;
                }
            }
            return false;
        }

        /// <summary>
        /// After the refund went through: writes the refund ticket's remark and people count.
        /// </summary>
        public bool UpdateTicketWithRefundEnded(TicketRefundServiceRequestModel data, out string msg)
        {
            msg = string.Empty;
            if (data == null || data.Ticket == null)
            {
                msg = "no refund ticket";
                return false;
            }
            bool updated = UpdateTicketInfo(data.Ticket);
            if (!updated)
            {
                msg = "更新单据信息失败";
            }
            return updated;
        }

        public IEnumerable<TicketPayment> GetTicketPaymentByTicketId(long ticketUid)
        {
            return new TicketPaymentRepository().GetTicketPaymentsByTicketUId(ticketUid);
        }
    }
}
