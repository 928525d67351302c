/*
 * Reads service bell rows by table-status uid and maintains the serviceBellRange table, which
 * lists tables with a state flag. Each read opens a PeltaLinDb connection, fills a DataTable,
 * closes the connection, and then maps rows through ServiceBell.Create or ServiceBellRange.Create.
 * AddServiceBellRange replaces the whole range table inside one unit of work. The three range
 * readers only consider rows with state=1. Errors are logged, and each method returns its default:
 * an empty list, 0 or false.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Data.Sqlite;
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;

namespace PeltaLin.Domain.Repositories.Implementations
{
    public class ServiceBellRepository : IServiceBellRepository
    {
        /// <summary>
        /// Returns every bell whose tableStatusUid matches. No match gives an empty list.
        /// </summary>
        public IEnumerable<ServiceBell> GetServiceBellsByTableStatusUid(long tableStatusUid)
        {
            var list = new List<ServiceBell>();

            var sql = "SELECT * FROM serviceBell WHERE tableStatusUid=@tableStatusUid";

            try
            {
                var dataTable = default(System.Data.DataTable);
                using (var conn = DBConnectionFactory.Create(Databases.PeltaLinDb))
                {
                    dataTable = conn.GetDataTable(sql, new SQLiteParameter("@tableStatusUid", tableStatusUid));
                }

                list = dataTable.ToObjects(row => ServiceBell.Create(row));
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("GetServiceBellsByTableStatusUid 异常", ex);
            }

            return list;
        }

        public IEnumerable<ServiceBell> GetServiceBellsByTableStatusUids(IEnumerable<long> tableStatusUids)
        {
            var list = new List<ServiceBell>();

            // A null or empty set returns at once, so no query is built with an empty IN list.
            if (tableStatusUids == null || tableStatusUids.Count() == 0)
                return list;

            // The uids are joined into the SQL text, so [3, 7] becomes "IN (3,7)".
            var sql = "SELECT * FROM serviceBell WHERE tableStatusUid IN (" + string.Join(",", tableStatusUids) + ")";

            try
            {
                var dataTable = default(System.Data.DataTable);
                using (var conn = DBConnectionFactory.Create(Databases.PeltaLinDb))
                {
                    dataTable = conn.GetDataTable(sql);
                }

                list = dataTable.ToObjects(row => ServiceBell.Create(row));
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("GetServiceBellsByTableStatusUids 异常", ex);
            }

            return list;
        }

        /// <summary>
        /// Replaces the whole serviceBellRange table with the given entries rather than merging
        /// them. The DELETE removes every existing row before any insert runs.
        /// </summary>
        public bool AddServiceBellRange(IEnumerable<ServiceBellRange> serviceBellRanges)
        {
            var success = false;

            string sqlClear = "DELETE FROM serviceBellRange";

            var sqlInsert = @"INSERT INTO serviceBellRange(areauid,tableuid,state,createDatetime) 
                           VALUES (@areauid,@tableuid,@state,@createDatetime)";

            try
            {
                // One timestamp is taken before the loop, so every row inserted in this call
                // shares the same createDatetime.
                var date = DateTime.Now;

                using (ISqliteUnitOfWork uow = DBConnectionFactory.CreateUintOfWork(Databases.PeltaLinDb))
                {
                    uow.ExecuteCommand(sqlClear);

                    foreach (ServiceBellRange item in serviceBellRanges)
                    {
                        uow.ExecuteCommand(sqlInsert,
                          new SQLiteParameter("@areauid", item.AreaUid),
                          new SQLiteParameter("@tableuid", item.TableUid),
                          new SQLiteParameter("@state", item.State),
                          new SQLiteParameter("@createDatetime", date)
                        );
                    }

                    // An exception in the delete or in any insert jumps to the catch before
                    // SaveChanges is reached, and the method returns false.
                    uow.SaveChanges();
                }

                // Set only after SaveChanges returns without throwing.
                success = true;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("AddServiceBellRange 异常", ex);
            }

            return success;
        }

        /// <summary>
        /// Counts active ranges (state=1) by loading the matching rows and reading the row count.
        /// An error gives 0, the same value as having no active ranges.
        /// </summary>
        public int GetServiceBellRangeCount()
        {
            var count = 0;

            var sql = "SELECT * FROM serviceBellRange WHERE state=1";

            try
            {
                var dataTable = default(System.Data.DataTable);
                using (var conn = DBConnectionFactory.Create(Databases.PeltaLinDb))
                {
                    dataTable = conn.GetDataTable(sql);
                }

                count = dataTable.Rows.Count;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("GetServiceBellRangeCount 异常", ex);
            }

            return count;
        }

        /// <summary>
        /// Uses the same filter as GetServiceBellRangeCount, so at the time of the query the list
        /// length equals that count.
        /// </summary>
        public IEnumerable<ServiceBellRange> GetServiceBellRanges()
        {
            var list = new List<ServiceBellRange>();

            var sql = "SELECT * FROM serviceBellRange WHERE state=1";

            try
            {
                var dataTable = default(System.Data.DataTable);
                using (var conn = DBConnectionFactory.Create(Databases.PeltaLinDb))
                {
                    dataTable = conn.GetDataTable(sql);
                }

                list = dataTable.ToObjects(row => ServiceBellRange.Create(row));
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("GetServiceBellRanges 异常", ex);
            }

            return list;
        }

        /// <summary>
        /// True when at least one active range row names this tableUid. False both when none does
        /// and when the query fails.
        /// </summary>
        public bool IsInServiceBellRange(long tableUid)
        {
            var result = false;

            var sql = "SELECT * FROM serviceBellRange WHERE state=1 AND tableUid = @tableUid";

            try
            {
                var dataTable = default(System.Data.DataTable);
                using (var conn = DBConnectionFactory.Create(Databases.PeltaLinDb))
                {
                    dataTable = conn.GetDataTable(sql, new SQLiteParameter("@tableUid", tableUid));
                }

                result = dataTable.Rows.Count > 0;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("IsInServiceBellRange 异常", ex);
            }

            return result;
        }
    }
}
