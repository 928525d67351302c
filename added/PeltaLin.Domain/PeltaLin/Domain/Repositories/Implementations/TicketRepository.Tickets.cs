/*
 * Writes and queries tickets and their side tables in the MAIN database. The paged search builds
 * one SELECT by appending each filter clause together with its parameters. Writes that span
 * several statements run in one transaction, which is committed or rolled back as a unit, and that
 * transaction is handed to the inner AddTicket overload or to ReplaceTicket. Single-statement
 * writes go through Execute, which turns errors into a count of zero, so their bool results only
 * say whether a row was touched. Reads of abnormal return tickets turn any failure into an empty
 * list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.Persistence;

namespace PeltaLin.Domain.Repositories.Implementations
{
    /// <summary>
    /// The ticket module's side of TicketRepository (see ITicketRepository.Tickets): the paged
    /// history search, saving and rewriting tickets, the sell/return relation, the reverse log and
    /// the refund tickets still to be fetched (table abnormalReturnTicketInfo, the columns
    /// AbnormalReturnTicketInfo.Create reads).
    /// </summary>
    public partial class TicketRepository
    {
        public List<Ticket> GetTicketListPager(string searchKey, DateTime? startTime, DateTime? endTime, int pageIndex, int pageSize, TicketSearchType searchType, bool onlySearchOfflineTicket)
        {
            // iscomplete 0: not finished (null counts as finished)
            var sql = "SELECT * FROM ticket WHERE ifnull(iscomplete, 1) != 0";
            // Every clause below shares this list, and each clause adds exactly the parameters its
            // SQL names.
            var parameters = new List<SQLiteParameter>();
            // A null or empty searchKey skips the key filter entirely, whatever searchType is.
            if (!string.IsNullOrEmpty(searchKey))
            {
                // Added first so that it sits at index 0, where the Receivable case replaces it.
                parameters.Add(new SQLiteParameter("@SearchKey", searchKey));
                switch (searchType)
                {
                    case TicketSearchType.LocalOrderNo:
                        sql += " AND sn LIKE '%'||@SearchKey||'%'";
                        break;
                    case TicketSearchType.CustomerNumber:
                        sql += " AND (customerNumber LIKE '%'||@SearchKey||'%' OR customerTel LIKE '%'||@SearchKey||'%')";
                        break;
                    case TicketSearchType.PrepaidCardNo:
                        // Prepaid card numbers must match exactly, unlike the LIKE substring
                        // searches of the other cases.
                        sql += " AND uId IN (SELECT ticketUid FROM prepaidCardCost WHERE cardNO = @SearchKey)";
                        break;
                    case TicketSearchType.PayMethodCode:
                        // Matches the payment method name as a substring, or its code compared
                        // exactly as text; for example, key "2" matches code 2 and also any method
                        // name containing "2".
                        sql += " AND uId IN (SELECT ticketUId FROM ticketPayment WHERE payMethod LIKE '%'||@SearchKey||'%' OR CAST(payMethodCode AS TEXT) = @SearchKey)";
                        break;
                    case TicketSearchType.LineUp:
                        sql += " AND (lineUp LIKE '%'||@SearchKey||'%' OR tabletNO LIKE '%'||@SearchKey||'%')";
                        break;
                    case TicketSearchType.Receivable:
                        decimal amount;
                        // A key that is not a number cannot match an amount, so an empty list is
                        // returned without querying; for example, "12.5" parses and is compared
                        // with totalAmount.
                        if (!decimal.TryParse(searchKey, out amount))
                        {
                            return new List<Ticket>();
                        }
                        // The text parameter is replaced by a decimal one, so the comparison is
                        // numeric and not a string match.
                        parameters[0] = new SQLiteParameter("@SearchKey", amount);
                        sql += " AND totalAmount = @SearchKey";
                        break;
                    default:
                        // Any other search type matches the key as a substring of the member
                        // number, the local order number, the tablet number, the phone or the web
                        // order number.
                        sql += " AND (customerNumber LIKE '%'||@SearchKey||'%' OR sn LIKE '%'||@SearchKey||'%' OR tabletNO LIKE '%'||@SearchKey||'%' OR customerTel LIKE '%'||@SearchKey||'%' OR webOrderNO LIKE '%'||@SearchKey||'%')";
                        break;
                }
            }
            // Both time bounds are inclusive, and either may be left out.
            if (startTime != null)
            {
                sql += " AND datetime >= @StartTime";
                parameters.Add(new SQLiteParameter("@StartTime", startTime));
            }
            if (endTime != null)
            {
                sql += " AND datetime <= @EndTime";
                parameters.Add(new SQLiteParameter("@EndTime", endTime));
            }
            // Because of ifnull, rows whose sentState is null pass this filter along with every
            // non-zero state.
            if (onlySearchOfflineTicket)
            {
                // sentState 0: uploaded
                sql += " AND ifnull(sentState, 1) != 0";
            }
            // Newest first, so page 0 holds the latest tickets.
            sql += " ORDER BY datetime DESC";
            // A pageSize of zero or less returns every matching row with no LIMIT.
            if (pageSize > 0)
            {
                sql += " LIMIT @PageSize OFFSET @Offset";
                parameters.Add(new SQLiteParameter("@PageSize", pageSize));
                // A negative pageIndex is clamped to the first page; for example, pageIndex 2 with
                // pageSize 20 skips 40 rows.
                parameters.Add(new SQLiteParameter("@Offset", Math.Max(0, pageIndex) * pageSize));
            }

            DataTable data;
            using (var connection = DBConnectionFactory.Create(Databases.MAIN))
            {
                data = connection.GetDataTable(sql, parameters.ToArray());
            }
            // Unlike the group lookup, errors here are not caught and reach the caller.
            return data.ToObjects(o => dbReader(o), true);
        }

        public bool AddTicket(Ticket ticket, IEnumerable<TicketPayment> ticketPayments, IEnumerable<TicketItem> ticketItems)
        {
            // A null ticket fails before any connection is opened.
            if (ticket == null)
            {
                return false;
            }
            using (DBThreadConnection connection = DBConnectionFactory.Create(Databases.MAIN))
            using (TransactionWrapper transaction = connection.BeginTransaction())
            {
                try
                {
                    // Null payment or item lists are passed as empty lists, so the inner overload
                    // always receives non-null collections.
                    AddTicket(transaction, ticket, ticketPayments ?? new List<TicketPayment>(), ticketItems ?? new List<TicketItem>());
                    transaction.Commit();
                    return true;
                }
                catch (Exception ex)
                {
                    LoggerFactory.GetLogger().ErrorAsync("保存小票出错", ex);
                    // Rollback runs inside the using blocks, before the transaction and connection
                    // are disposed; the caller sees only false.
                    transaction.Rollback();
                }
            }
            return false;
        }

        public bool UpdateTicket(Ticket ticket)
        {
            if (ticket == null)
            {
                return false;
            }
            using (DBThreadConnection connection = DBConnectionFactory.Create(Databases.MAIN))
            using (TransactionWrapper transaction = connection.BeginTransaction())
            {
                try
                {
                    // The rewrite runs inside the transaction, so nothing of it is kept if
                    // ReplaceTicket throws.
                    ReplaceTicket(transaction, ticket);
                    transaction.Commit();
                    return true;
                }
                catch (Exception ex)
                {
                    LoggerFactory.GetLogger().ErrorAsync("更新小票出错", ex);
                    transaction.Rollback();
                }
            }
            return false;
        }

        public bool UpdateTicketContextJsonStr(long ticketUid, string contextJsonStr)
        {
            // True only when a row with that uId exists; a database error is logged by Execute and
            // also reads as false.
            return Execute("UPDATE ticket SET contextJsonStr = @contextJsonStr WHERE uId = @ticketUId",
                new SQLiteParameter("@contextJsonStr", contextJsonStr), new SQLiteParameter("@ticketUId", ticketUid)) > 0;
        }

        public bool AddTicketSellReturnRelation(long ticketUid, long sellTicketUid, bool isLocalDevice)
        {
            // No existing relation is checked first, so repeated calls insert repeated rows unless
            // the table rejects them; in that case Execute logs the error and false is returned.
            return Execute("INSERT INTO ticketSellReturnRelation (ticketUId, sellTicketUId, isLocalDevice) VALUES (@ticketUId, @sellTicketUId, @isLocalDevice)",
                new SQLiteParameter("@ticketUId", ticketUid), new SQLiteParameter("@sellTicketUId", sellTicketUid), new SQLiteParameter("@isLocalDevice", isLocalDevice)) > 0;
        }

        public bool AddReverseLog(ReverseLog reverseLog)
        {
            if (reverseLog == null)
            {
                return false;
            }
            // The four ReverseLog fields map one to one onto the columns; the result is false for
            // a null log, an error, or no row inserted.
            return Execute("INSERT INTO reverseLog (ticketUId, cashierUId, reverseTime, remark) VALUES (@ticketUId, @cashierUId, @reverseTime, @remark)",
                new SQLiteParameter("@ticketUId", reverseLog.TicketUId), new SQLiteParameter("@cashierUId", reverseLog.CashierUId),
                new SQLiteParameter("@reverseTime", reverseLog.ReverseTime), new SQLiteParameter("@remark", reverseLog.Remark)) > 0;
        }

        public bool SaveAbnormalReturnTicketInfos(IEnumerable<AbnormalReturnTicketInfo> abnormalReturnTicketInfos)
        {
            // Null input counts as a failure, while an empty collection commits nothing and
            // returns true.
            if (abnormalReturnTicketInfos == null)
            {
                return false;
            }
            using (DBThreadConnection connection = DBConnectionFactory.Create(Databases.MAIN))
            using (TransactionWrapper transaction = connection.BeginTransaction())
            {
                try
                {
                    // Null entries are skipped.
                    foreach (var info in abnormalReturnTicketInfos.Where(o => o != null))
                    {
                        // Deleting first makes the pair sourceTicketUid and ticketSn act as a key,
                        // so saving an entry again, for example after a retry, replaces its row
                        // instead of adding a second one.
                        transaction.ExecuteNonQuery("DELETE FROM abnormalReturnTicketInfo WHERE sourceTicketUid = @sourceTicketUid AND ticketSn = @ticketSn",
                            new SQLiteParameter("@sourceTicketUid", info.SourceTicketUid), new SQLiteParameter("@ticketSn", info.TicketSn));
                        transaction.ExecuteNonQuery("INSERT INTO abnormalReturnTicketInfo (sourceTicketUid, ticketSn, abnormalState, errorMessage, retryCount, lastRetryTime) VALUES (@sourceTicketUid, @ticketSn, @abnormalState, @errorMessage, @retryCount, @lastRetryTime)",
                            new SQLiteParameter("@sourceTicketUid", info.SourceTicketUid), new SQLiteParameter("@ticketSn", info.TicketSn),
                            new SQLiteParameter("@abnormalState", info.AbnormalState), new SQLiteParameter("@errorMessage", info.ErrorMessage),
                            new SQLiteParameter("@retryCount", info.RetryCount), new SQLiteParameter("@lastRetryTime", info.LastRetryTime));
                    }
                    // All deletes and inserts commit together, so one failing entry rolls back the
                    // whole batch.
                    transaction.Commit();
                    return true;
                }
                catch (Exception ex)
                {
                    LoggerFactory.GetLogger().ErrorAsync("保存异常退货单出错", ex);
                    transaction.Rollback();
                }
            }
            return false;
        }

        public List<AbnormalReturnTicketInfo> GetAbnormalReturnTicketInfos(int abnormalState)
        {
            try
            {
                DataTable data;
                using (var connection = DBConnectionFactory.Create(Databases.MAIN))
                {
                    data = connection.GetDataTable("SELECT * FROM abnormalReturnTicketInfo WHERE abnormalState = @abnormalState",
                        new SQLiteParameter("@abnormalState", abnormalState));
                }
                // Mapping runs inside the try, so an exception while creating any one row empties
                // the whole result.
                return data.Rows.Cast<DataRow>().Select(AbnormalReturnTicketInfo.Create).ToList();
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("读取异常退货单出错", ex);
                return new List<AbnormalReturnTicketInfo>();
            }
        }

        /// <summary>
        /// Shared by the single-statement writes. It opens its own connection for each call and
        /// returns the affected row count, or 0 after logging the SQL on any error, so callers
        /// cannot tell a failure from no match.
        /// </summary>
        private static int Execute(string sql, params SQLiteParameter[] parameters)
        {
            try
            {
                using (var connection = DBConnectionFactory.Create(Databases.MAIN))
                {
                    return connection.ExecuteNonQuery(sql, parameters);
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("保存小票数据出错：" + sql, ex);
                return 0;
            }
        }
    }
}
