/*
 * Reads and writes the SQLite tables versionOption and vipUser. Each method opens its own
 * connection from DBConnectionFactory in a using block, runs a parameterized statement and lets
 * the connection close at the end of the block; ReplaceVipUser runs a lookup before its write.
 * Result rows become VersionOption or VipUser objects, and the GetValue calls supply a fallback
 * value for each column. Failures are logged. GetAgent and CheckVipTypeValid rethrow any exception
 * that is not a SQLiteException, while the other methods return false or null. No state is kept
 * between calls, so the methods can be called in any order.
 */
using System;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Extensions;
using System.Data.SQLite;

namespace PeltaLin.Domain.Repositories.Implementations
{
    public class VersionOptionRepository: IVersionOptionRepository
    {
        public bool AddOrUpdateVersionOption(VersionOption versionOption)
        {
            // Stays false unless the insert reports at least one affected row, so a caught
            // exception also yields false.
            var result = false;

            // This is a plain INSERT, so every call adds a new row, and nothing in this method
            // updates an existing one.
            var sql = "INSERT INTO versionOption (versionNumber, status, operation) VALUES (@versionNumber, @status, @operation)";

            try
            {
                using (var dbConnection = DBConnectionFactory.Create())
                {
                    result = dbConnection.ExecuteNonQuery(sql, new[]{
                        new SQLiteParameter("@versionNumber",versionOption.VersionNumber),
                        new SQLiteParameter("@status",versionOption.Status),
                        new SQLiteParameter("@operation",versionOption.Operation)
                    }) > 0;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(string.Format("新增版本操作表数据时出错：{0}", ex.ToString()));
            }

            return result;
        }

        public VersionOption
        GetByVersionNumber(string versionNumber)
        {
            var sql = "SELECT * FROM versionOption WHERE versionNumber = @versionNumber";

            try
            {
                using (var dbConnection = DBConnectionFactory.Create())
                {
                    var table = dbConnection.GetDataTable(sql, new[] {
                        new SQLiteParameter("@versionNumber", versionNumber)
                    });

                    // Only the first matching row is mapped. A missing id, operation or status
                    // column becomes 0, and a missing versionNumber becomes null.
                    return table.FirstOrDefault(row => new VersionOption
                    {
                        Id = row.GetValue<int>("id", 0),
                        Operation = row.GetValue<int>("operation", 0),
                        Status = row.GetValue<int>("status", 0),
                        VersionNumber = row.GetValue<string>("versionNumber", null)
                    });
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(string.Format("读取版本操作表时出错：{0}", ex.ToString()));
            }
            return null;
        }

        public VipUser 
            GetAgent()
        {
            
            // Selects vipUser rows of type 709 whose endDatetime is later than the current local
            // time. The start date is not checked here, unlike in CheckVipTypeValid.
            var sql = "SELECT * from vipUser where endDatetime> datetime('now','localtime') and vipTypeNumber=709";
            
            try
            {
                using (var dbConnection = DBConnectionFactory.Create())
                {
                    var table = dbConnection.GetDataTable(sql);

                    return table.FirstOrDefault(o =>
                    new VipUser()
                    {
                        id = o.GetValue<long>("id", 0),
                        userId = o.GetValue<long>("userId", 0),
                        vipTypeNumber = o.GetValue<int>("vipTypeNumber", 0),
                        startDatetime = o.GetValue<DateTime>("startDatetime"),
                        endDatetime = o.GetValue<DateTime>("endDatetime"),
                        sysUpdateTime = o.GetValue<DateTime>("sysUpdateTime")
                    });
                }
            }
            catch (SQLiteException ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(string.Format("获取商业版配置时异常：{0}", ex.ToString()));
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
            return null;
        }
        /// <summary>
        /// 判断会员
        /// </summary>
        /// <returns></returns>
        public bool CheckVipTypeValid(int vipTypeNumber)
        {
            // Matches only when the current local time lies strictly between startDatetime and
            // endDatetime. For example, a row that started yesterday and ends tomorrow makes the
            // scalar 1.
            var sql = "SELECT 1 from vipUser where startDatetime < datetime('now','localtime') And endDatetime > datetime('now','localtime') And vipTypeNumber=@vipTypeNumber";
            try
            {
                using (var dbConnection = DBConnectionFactory.Create())
                {
                    // When no row matches, the scalar is null, the ?. operator yields null, and
                    // comparing null with "1" gives false.
                    return dbConnection.ExecuteScalar(sql, new[] {
                        new SQLiteParameter("@vipTypeNumber",vipTypeNumber)
                    })?.ToString()=="1";
                }
            }
            catch (SQLiteException ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取vipUser配置时异常："+vipTypeNumber+"："+ex.ToString());
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
            return false;
        }

        public bool ReplaceVipUser(VipUser vipUser)
        {
            var result = false;
           
           
            var sql = "REPLACE INTO vipUser (id, userId, vipTypeNumber,startDatetime,endDatetime,sysUpdateTime) VALUES (@id, @userId, @vipTypeNumber,@startDatetime,@endDatetime,@sysUpdateTime)";

            try
            {
                using (var dbConnection = DBConnectionFactory.Create())
                {
                    // Looks up an existing row with the same vipTypeNumber so that the REPLACE
                    // below reuses its id.
                    var t1 = dbConnection.GetDataTable("SELECT * from vipUser where vipTypeNumber=@vipTypeNumber",
                         new[] {
                         new SQLiteParameter("@vipTypeNumber",vipUser.vipTypeNumber)
                         });
                    if (t1 !=null && t1.Rows.Count>0)
                    {
                        // Overwrites the caller's id with the stored one. For example, if a type
                        // 709 row has id 5, the incoming user gets id 5 and the REPLACE replaces
                        // row 5 instead of adding a second row for that type.
                        vipUser.id = (long)t1.Rows[0]["id"];
                    }
                                        // SQLite REPLACE deletes a row that conflicts on a unique
                                        // key and inserts the new values. If no row was found
                                        // above, the caller's own id is used.
                                        result = dbConnection.ExecuteNonQuery(sql, new[]{
                        new SQLiteParameter("@id",vipUser.id),
                        new SQLiteParameter("@userId",vipUser.userId),
                        new SQLiteParameter("@vipTypeNumber",vipUser.vipTypeNumber),
                        new SQLiteParameter("@startDatetime",vipUser.startDatetime),
                        new SQLiteParameter("@endDatetime",vipUser.endDatetime),
                        new SQLiteParameter("@sysUpdateTime",vipUser.sysUpdateTime)
                    }) > 0;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(string.Format("新增vipUser操作表数据时出错：{0}", ex.ToString()));
            }

            return result;
        }
        /// <summary>
        /// 获取当前用户会员 
        /// </summary>
        /// <returns></returns>
        public VipUser GetVipUser (VipTypeNumber vipTypeNumber)
        {
            // Returns rows of type 800 together with the requested type, sorted so that the row
            // with the latest endDatetime comes first. No date filter is applied, so an expired
            // row can be returned when it is the latest.
            var sql = "SELECT * from vipUser where vipTypeNumber='800' or  vipTypeNumber=@vipTypeNumber order by endDatetime desc ";

            try
            {
                using (var dbConnection = DBConnectionFactory.Create())
                {
                    var table = dbConnection.GetDataTable(sql, new[] {
                        new SQLiteParameter("@vipTypeNumber", (int)vipTypeNumber)
                    });

                    // Maps only the first row, which is the row ending last. An empty table yields
                    // null from FirstOrDefault.
                    return table.FirstOrDefault(o =>
                    new VipUser()
                    {
                        id = o.GetValue<long>("id", 0),
                        userId = o.GetValue<long>("userId", 0),
                        vipTypeNumber = o.GetValue<int>("vipTypeNumber", 0),
                        startDatetime = o.GetValue<DateTime>("startDatetime"),
                        endDatetime = o.GetValue<DateTime>("endDatetime"),
                        sysUpdateTime = o.GetValue<DateTime>("sysUpdateTime")
                    });
                }
            }
          
            catch (Exception ex)
            {
                // Every exception, including a SQLiteException, is logged here, and the method
                // returns null.
                LoggerFactory.GetLogger().ErrorAsync("获取GetVipUser异常：" + ex.ToString());
            }
            return null;
        }
    }
}
