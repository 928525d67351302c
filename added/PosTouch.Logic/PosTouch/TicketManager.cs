using System;
using System.Collections.Generic;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Persistence;

namespace PosTouch
{
    /// <summary>
    /// The till's tickets (小票管理类, over TicketManagerBase's conversions): saving a sold ticket with
    /// its payments and lines, and the stock its products are left with.
    /// </summary>
    internal partial class TicketManager : TicketManagerBase
    {
        /// <summary>
        /// Saves the ticket, its payments and its lines in one transaction of the till's database, then
        /// sets the stock of the products to the values in pStocks (product uid to the stock left). The
        /// parked orders the ticket settles (markNOs) are removed by the checkout afterwards.
        /// replaceExisting: the ticket replaces one saved before (the repository rewrites a ticket of the
        /// same uid either way). updateStock: write pStocks. False when the ticket could not be saved;
        /// nothing is then changed.
        /// </summary>
        internal static bool AddTicketAndUpdateStock(Ticket ticket, List<TicketPayment> payments, List<TicketItem> ticketItems,
            Dictionary<long, decimal> pStocks, List<long> markNOs, bool replaceExisting, bool updateStock)
        {
            var ticketRepository = ObjectsContainer.GetObject<ITicketRepository>(false);
            using (DBThreadConnection connection = DBConnectionFactory.Create(Databases.MAIN))
            using (TransactionWrapper transaction = connection.BeginTransaction())
            {
                try
                {
                    ticketRepository.AddTicket(transaction, ticket, payments ?? new List<TicketPayment>(), ticketItems ?? new List<TicketItem>());
                    transaction.Commit();
                }
                catch (Exception ex)
                {
                    LoggerFactory.GetLogger().ErrorAsync("保存小票出错", ex);
                    transaction.Rollback();
                    return false;
                }
            }
            if (updateStock && pStocks != null && pStocks.Count > 0)
            {
                ObjectsContainer.GetObject<IProductRepository>(false).ModifyStockByProductId(pStocks);
            }
            return true;
        }
    }
}
