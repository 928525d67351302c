/*
 * Loads every non-reversed ticket of one ticket group from the MAIN database, complete or not, and
 * maps each row through dbReader.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.Persistence;

namespace PeltaLin.Domain.Repositories.Implementations
{
    public partial class TicketRepository
    {
        /// <summary>
        /// GetTicketsByTicketGroupUid without its completeness filter; an empty list on error.
        /// </summary>
        public IEnumerable<Ticket> GetTicketsByTicketGroupUidWithoutCheckCompleteState(long ticketGroupUid)
        {
            var tickets = new List<Ticket>();
            string sql = "SELECT * FROM ticket WHERE reversed = 0 AND ticketGroupUid=@ticketGroupUid";
            try
            {
                DataTable data;
                // The connection is disposed as soon as the DataTable is filled; mapping works on
                // the table afterwards.
                using (var connection = DBConnectionFactory.Create(Databases.MAIN))
                {
                    data = connection.GetDataTable(sql, new SQLiteParameter("@ticketGroupUid", ticketGroupUid));
                }

                tickets = data.ToObjects(o => dbReader(o), true);
            }
            catch (Exception ex)
            {
                // The error is only logged, so the caller gets the empty list created at the start
                // and cannot tell a failure from an empty group.
                LoggerFactory.GetLogger().ErrorAsync("根据TicketGroupUid获取Tickets时出错：" + ex.ToString());
            }

            return tickets;
        }
    }
}
