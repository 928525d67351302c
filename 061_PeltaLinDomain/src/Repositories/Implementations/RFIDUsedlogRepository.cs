/*
 * Stores and queries RFID tag usage records in the RFIDUsedlog table and access-check records in
 * RFID_ACL_Log, both in SQLite, with the second table left-joined to product. Every method takes
 * the current thread's DBThreadConnection and disposes it on exit. Batch writers (Rebind, Use,
 * SaveACLLog) run all their statements in one transaction that is committed only after the loop
 * ends. Paged queries return 30 rows per page.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Objects.RFID;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Data.SqlBuilder;
using PeltaLin.Infrastructure.Data.SqlBuilder.Select;
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SQLite;
using System.Linq;

namespace PeltaLin.Domain.Repositories.Implementations
{
    public class RFIDUsedlogRepository : IRFIDUsedlogRepository
    {

        ///清理15天前使用过的RFID
        public void Clear()
        {
            try
            {
                using (DBThreadConnection Conn = DBThreadConnection.GetThreadConnection())
                {
                    Conn.ExecuteNonQuery("delete from RFIDUsedlog where createdTime<date('now','-15 days') and ifnull(RFIDCheckType,0)!=2");
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("清理RFIDUsedlog失败！", ex);
            }
        }

        /// <summary>
        /// Removes the single usage record whose uid matches, rather than matching by tag.
        /// </summary>
        public void RemoveUseLog(long uid)
        {
            using (DBThreadConnection Conn = DBThreadConnection.GetThreadConnection())
            {
                Conn.ExecuteNonQuery("delete from RFIDUsedlog where uid=@uid", new[]{
                    new SQLiteParameter("@uid",uid)
                });
            }
        }

        public IEnumerable<Objects.RFIDUsedlog> GetUsedlogs(IEnumerable<string> rfids)
        {
            using (DBThreadConnection Conn = DBThreadConnection.GetThreadConnection())
            {
                // Single quotes are doubled because the values go straight into the SQL text
                // instead of parameters; for example O'K becomes O''K inside the list. Null
                // entries pass through, and string.Join writes them as nothing between the quotes.
                var escaped = rfids.Select(r => r == null ? r : r.Replace("'", "''"));
                string sql = "select * from RFIDUsedlog where RFID in('" + string.Join("','", escaped) + "')";
                var dt = Conn.GetDataTable(sql);
                return dt.ToObjects(row => Objects.RFIDUsedlog.Create(row), true);
            }
        }

        /// <summary>
        /// Frees tags for reuse by deleting every usage row for each given RFID, in one
        /// transaction. On success msg is empty and the result is true; a database error surfaces
        /// as an exception, not a false return.
        /// </summary>
        public bool Rebind(IEnumerable<string> rfids, out string msg)
        {
            using (DBThreadConnection Conn = DBThreadConnection.GetThreadConnection())
            {
                string sql = "delete from RFIDUsedlog where RFID=@RFID";
                using (var t = Conn.BeginTransaction())
                {
                    foreach (var rc in rfids)
                    {
                        t.ExecuteNonQuery(sql, new[] { new SQLiteParameter("@RFID", rc) });
                    }

                    t.Commit();
                }
            }
            msg = string.Empty;
            return true;
        }


        /// <summary>
        /// Applies a batch in sequence order: entries with RFIDCheckType 3 delete all rows for
        /// their RFID, and any other type inserts a new row. Order therefore matters: for the same
        /// tag, an insert followed by a type-3 entry leaves no row, while the reverse leaves the
        /// inserted one.
        /// </summary>
        public bool Use(IEnumerable<Objects.RFIDUsedlog> usedlogs, out string msg)
        {
            using (DBThreadConnection Conn = DBThreadConnection.GetThreadConnection())
            {
                //保存使用记录
                string sqlInsertUsedLog = @"INSERT INTO RFIDUsedlog (uId, ProductUid, ProductName, barcode, RFID, createdTime,RFIDCheckType)
                        VALUES ( @uId, @ProductUid, @ProductName, @barcode, @RFID, @createdTime,@RFIDCheckType)";
                string sqlDelUsedLog = @"DELETE FROM RFIDUsedlog Where RFID=@RFID";

                using (var t = Conn.BeginTransaction())
                {
                    foreach (var u in usedlogs)
                    {
                        if (u.RFIDCheckType == 3)//清理记录
                        {
                            t.ExecuteNonQuery(sqlDelUsedLog, new[] { new SQLiteParameter("@RFID", u.RFID) });
                        }
                        else
                        {                            
                            t.ExecuteNonQuery(sqlInsertUsedLog, new[]{
                            new SQLiteParameter("@uId",u.Uid),
                            new SQLiteParameter("@ProductUid",u.ProductUId),
                            new SQLiteParameter("@ProductName",u.ProductName),
                            new SQLiteParameter("@barcode",u.Barcode),
                            new SQLiteParameter("@RFID",u.RFID),
                            new SQLiteParameter("@RFIDCheckType",u.RFIDCheckType),
                            new SQLiteParameter("@createdTime", u.CreatedTime)
                             });
                        }

                    }

                    t.Commit();
                }
            }
            msg = string.Empty;
            return true;
        }

        /// <summary>
        /// 获取RFID标签使用记录
        /// </summary>
        /// <param name="keyword">搜索关键字</param>
        /// <param name="page">分页编号</param>
        /// <param name="recordCount">记录总数</param>
        /// <returns></returns>
        public IEnumerable<Objects.RFIDUsedlog> GetRFIDUsedlog(string keyword, int type, int page, out int recordCount)
        {
            using (DBThreadConnection Conn = DBThreadConnection.GetThreadConnection())
            {
                var sql = SqlStatements.Select("l.*,p.*")
                    .From("RFIDUsedlog l ")
                    .LeftOuterJoin(new TableClause("product", "p"), "p.uid = l.productuid")
                    .GroupBy("l.RFID", false)
                    .OrderBy("l.createdTime", false);
                // A negative type disables the filter; zero or above matches that check type, with
                // a null type treated as 0.
                if(type >= 0)
                {
                    sql = sql.Where("ifnull(l.RFIDCheckType,0)=@type");
                }
                if (!string.IsNullOrEmpty(keyword))
                {
                    // The keyword matches as a substring of the product name, full barcode or
                    // attribute5, so rows without a joined product never match a keyword.
                    sql = sql.Where("(p.name like '%'||@keyword||'%' or  p.fullbarcode like '%'||@keyword||'%' or p.attribute5 like '%'||@keyword||'%')");
                }

                // Both parameters are always bound, even when a filter that uses them was not
                // added.
                var dt = Conn.GetPageDatas(sql, page, 30, out recordCount, new SQLiteParameter("@keyword", keyword), new SQLiteParameter("@type", type));
                return dt.ToObjects(row => Objects.RFIDUsedlog.CreateWithProduct(row), true);
            }
        }

        /// <summary>
        /// Empties the whole access-check log without any date condition.
        /// </summary>
        public void ClearRFIDACLLogs()
        {
            using (DBThreadConnection Conn = DBThreadConnection.GetThreadConnection())
            {
                string sqlDelRFIDACLLogs = @"DELETE FROM RFID_ACL_Log";
                Conn.ExecuteNonQuery(sqlDelRFIDACLLogs);
            }
        }

        public IEnumerable<RFIDACLLog> GetRFIDACLLogs(int page, out int recordCount)
        {
            using (DBThreadConnection Conn = DBThreadConnection.GetThreadConnection())
            {
                // Grouping by RFID and warning flag gives one row per tag per flag value, with
                // count holding how many entries it has. Because max() is the only aggregate,
                // SQLite takes the other bare columns from the row that holds the latest
                // createdDate. For example, three entries for one tag, all not warnings, give one
                // row with count 3 and the fields of the newest entry.
                var sql = SqlStatements.Select("max(l.createdDate) as createdDate, l.*,p.*,count(RFID) count").From("RFID_ACL_Log l ").LeftOuterJoin(new TableClause("product", "p"), "p.uid = l.productuid")
                    .GroupBy("l.RFID,l.isWarnning", false).OrderBy("l.createdDate", false);
                var dt = Conn.GetPageDatas(sql, page, 30, out recordCount);
                return dt.ToObjects(row => RFIDACLLog.Create(row), true);
            }
        }

        public IEnumerable<RFIDACLLog> GetWarnningRFIDACLLogs(DateTime startTime, DateTime endTime)
        {
            using (DBThreadConnection Conn = DBThreadConnection.GetThreadConnection())
            {
                // Only warning entries are returned; between includes both startTime and endTime,
                // and no paging is applied.
                var sql = SqlStatements.Select("*").From("RFID_ACL_Log l ").LeftOuterJoin(new TableClause("product", "p"), "p.uid = l.productuid")
                    .Where("l.createdDate between @start and @end").Where("l.isWarnning=1").OrderBy("l.createdDate", false);
                var dt= Conn.GetDataTable(sql, new SQLiteParameter("@start", startTime), new SQLiteParameter("@end", endTime));
                return dt.ToObjects(row => RFIDACLLog.Create(row), true);
            }
        }

        /// <summary>
        /// Inserts every access-check entry as a new row in one transaction, with createdDate taken
        /// from the entry's CreatedTime. Duplicates are not merged, so a repeated entry is stored
        /// twice. On success msg is empty and the result is true.
        /// </summary>
        public bool SaveACLLog(IEnumerable<RFIDACLLog> logs, out string msg)
        {
            using (DBThreadConnection Conn = DBThreadConnection.GetThreadConnection())
            {
                //保存使用记录
                string sqlInsertUsedLog = @"INSERT INTO RFID_ACL_Log (
                             RFID,
                             productUid,
                             isWarnning,
                             createdDate,
                             door
                         )
                         VALUES (
                             @RFID,
                             @productUid,
                             @isWarnning,
                             @createdDate,
                             @door
                         );
";
                

                using (var t = Conn.BeginTransaction())
                {
                    foreach (var u in logs)
                    {

                      t.ExecuteNonQuery(sqlInsertUsedLog, new[]{                                                       
                                new SQLiteParameter("@productUid",u.ProductUId),
                                new SQLiteParameter("@isWarnning",u.IsWarnning),
                                new SQLiteParameter("@RFID",u.RFID),
                                new SQLiteParameter("@createdDate", u.CreatedTime),
                                 new SQLiteParameter("@door", u.Door)
                             });                           
                        
                    }

                    t.Commit();
                }
            }
            msg = string.Empty;
            return true;
        }
    }
}
