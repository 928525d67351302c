/*
 * Reads semi-finished product data and maintains two working tables: semiFinishedProductNotice,
 * which holds production reminders, and semiFinishedSaleOff, which holds items marked sold out.
 * Each method opens its own connection from DBConnectionFactory, runs one statement and closes it.
 * The exception is AddSemiFinishedSaleOffs, which issues its inserts through a unit of work. Error
 * handling differs by method. The product reads, the two list reads and the two notice updates log
 * and return a default. The notice add, delete and lookup, and the sale-off clear, lookup and add,
 * log and then rethrow.
 */
using System;
using System.Collections.Generic;
using PeltaLin.Domain.Objects;
using System.Linq;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Extensions;
using System.Data.SQLite;
using System.Data;
using PeltaLin.Persistence;
using Newtonsoft.Json;
using PeltaLin.Infrastructure.Data.Sqlite;

namespace PeltaLin.Domain.Repositories.Implementations
{
    [Serializable]
    public class SemiFinishedProductRepository : ISemiFinishedProductRepository
    {
        /// <summary>
        /// Filters on the uid column, while GetSemiFinishedProductByUid filters on
        /// semiFinishedProductUid, so the two lookups do not use the same key.
        /// </summary>
        public int? GetShelfLifeByUid(long uid)
        {
            int? shelfLife = null;
            string sql = @"SELECT * FROM semifinishedproduct where uid = @uid";
            try
            {
                System.Data.DataTable dtSemiFinishedProduct;
                using (var conn = PeltaLin.Domain.Objects.DBConnectionFactory.Create(Databases.PeltaLin))
                {
                    dtSemiFinishedProduct = conn.GetDataTable(sql, new SQLiteParameter("@uid", uid));
                }
                // shelfLife starts as null and the catch only logs, so a failed query returns
                // null, just as a missing value does.
                shelfLife = dtSemiFinishedProduct.FirstOrDefault(row=>row.GetNullableValue<int>("shelfLife"));
            }
            catch (Exception ex)
            {
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorFormatAsync("获取semifinishedproduct出错：{0}".Localize(), ex.ToString());
            }
            return shelfLife;
        }
     

        public SemiFinishedProduct GetSemiFinishedProductByUid(long uid)
        {
            SemiFinishedProduct semiFinishedProduct = null;
            string sql = @"SELECT * FROM semifinishedproduct where semiFinishedProductUid = @uid";
            try
            {
                System.Data.DataTable dtSemiFinishedProduct;
                using (var conn = PeltaLin.Domain.Objects.DBConnectionFactory.Create(Databases.PeltaLin))
                {
                    dtSemiFinishedProduct = conn.GetDataTable(sql, new SQLiteParameter("@uid", uid));
                }
                // The first row is mapped to a SemiFinishedProduct. If the query throws, the null
                // initial value is what gets returned.
                semiFinishedProduct = dtSemiFinishedProduct.FirstOrDefault<SemiFinishedProduct>();
            }
            catch (Exception ex)
            {
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorFormatAsync("获取semifinishedproduct出错：{0}".Localize(), ex.ToString());
            }
            return semiFinishedProduct;
        }

        public bool AddSemiFinishedProductNotice(SemiFinishedProductNotice semiFinishedProductNotice)
        {
            bool result = false;
            // REPLACE INTO is SQLite's INSERT OR REPLACE. If uid is a unique key and a row with
            // that uid already exists, that row is deleted and the new values are written, so
            // adding the same notice again overwrites it instead of failing.
            string sql = @"REPLACE INTO semiFinishedProductNotice (uid, productName, productionTime,lastRemindTime,shelfliftTime,isRemind,producer,shelfLifeMinute) VALUES (@uid, @productName, @productionTime,@lastRemindTime, @shelfliftTime, @isRemind, @producer,@shelfLifeMinute)";
            try
            {
                using (var conn = PeltaLin.Domain.Objects.DBConnectionFactory.Create(Databases.PeltaLin))
                {
                    var command = conn.SetCommand(sql, new SQLiteParameter("@uid", semiFinishedProductNotice.uId),
                        new SQLiteParameter("@productName", semiFinishedProductNotice.ProductName),
                        new SQLiteParameter("@productionTime", semiFinishedProductNotice.ProductionTime),
                        new SQLiteParameter("@lastRemindTime", semiFinishedProductNotice.LastRemindTime),
                        new SQLiteParameter("@shelfliftTime", semiFinishedProductNotice.ShelfliftTime),
                        new SQLiteParameter("@isRemind", semiFinishedProductNotice.IsRemind),
                        new SQLiteParameter("@producer", semiFinishedProductNotice.Producer),
                        new SQLiteParameter("@shelfLifeMinute", semiFinishedProductNotice.ShelfLifeMinute));
                    result = command.ExecuteNonQuery() > 0;
                }
            }
            catch (Exception ex)
            {
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorFormatAsync("新增生产制作提醒状态失败：{0}".Localize(), ex.ToString());
                // The error is logged and then thrown again, so result is returned only when the
                // statement ran.
                throw ex;
            }
            return result;
        }

        public List<SemiFinishedProductNotice> GetSemiFinishedProductNotices()
        {
            List<SemiFinishedProductNotice> lstSemiFinishedProductNotice = new List<SemiFinishedProductNotice>();
            // Sorted by productionTime ascending, so callers receive the notice with the oldest
            // production time first.
            string sql = @"SELECT * FROM semiFinishedProductNotice ORDER BY productionTime ASC";
            try
            {
                System.Data.DataTable dtSemiFinishedProduct;
                using (var conn = PeltaLin.Domain.Objects.DBConnectionFactory.Create(Databases.PeltaLin))
                {
                    dtSemiFinishedProduct = conn.GetDataTable(sql);
                }
                // Because of the null-conditional, a null from ToObjects makes the method return
                // null instead of the empty list it started with. A caught exception keeps the
                // empty list.
                lstSemiFinishedProductNotice = dtSemiFinishedProduct.ToObjects<SemiFinishedProductNotice>()?.ToList();
            }
            catch (Exception ex)
            {
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorFormatAsync("获取生产制作提醒失败：{0}".Localize(), ex.ToString());
            }
            return lstSemiFinishedProductNotice;
        }

        public bool SemiFinishedProductNoticed(List<long> lstProductUId)
        {
            bool result = false;
            // Each uid is wrapped in quotes and joined into the IN list; for example, [3, 5]
            // becomes "uid in ('3','5')". The list is formatted before the try, so a null list
            // throws straight to the caller without being logged.
            string sql = string.Format(@"UPDATE semiFinishedProductNotice SET isRemind = 1 WHERE uid in ({0})", string.Join(",", lstProductUId.Select(o=>"'"+o+"'").ToArray()));
            try
            {
                using (var conn = PeltaLin.Domain.Objects.DBConnectionFactory.Create(Databases.PeltaLin))
                {
                    // True when at least one notice row was updated.
                    var command = conn.SetCommand(sql);
                    result = command.ExecuteNonQuery() > 0;
                }
            }
            catch (Exception ex)
            {
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorFormatAsync("生产制作通知状态变更失败：{0}".Localize(), ex.ToString());
            }
            return result;
        }


        public bool SemiFinishedProductChangeNoticeTime(List<long> lstProductUId)
        {
            bool result = false;
            // The uid list is inlined the same way as in SemiFinishedProductNoticed. The timestamp
            // is bound as @dateTime, so every matching row gets the same DateTime.Now value.
            string sql = string.Format(@"UPDATE semiFinishedProductNotice SET lastRemindTime = @dateTime WHERE uid in ({0})", string.Join(",", lstProductUId.Select(o => "'" + o + "'").ToArray()));
            try
            {
                System.Data.DataTable dt;
                using (var conn = PeltaLin.Domain.Objects.DBConnectionFactory.Create(Databases.PeltaLin))
                {
                    dt = conn.GetDataTable(sql, new SQLiteParameter("@dateTime",DateTime.Now));
                }
                // result becomes true whenever a table object comes back, whatever number of rows
                // the UPDATE changed. It stays false if that object is null or an exception is
                // caught.
                if (dt != null)
                    result = true;
            }
            catch (Exception ex)
            {
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorFormatAsync("生产制作通知状态变更失败：{0}".Localize(), ex.ToString());
            }
            return result;
        }

        public bool DeleteSemiFinishedProductNotice(long uid)
        {
            string sql = @"Delete FROM semiFinishedProductNotice where uid = @uid";
            try
            {
                System.Data.DataTable dtSemiFinishedProduct;
                using (var conn = PeltaLin.Domain.Objects.DBConnectionFactory.Create(Databases.PeltaLin))
                {
                    // The DELETE is run through GetDataTable, and the returned table is never
                    // read.
                    dtSemiFinishedProduct = conn.GetDataTable(sql, new SQLiteParameter("@uid", uid));
                }
                // Returns true even when no row had that uid. The method never returns false,
                // because failures are rethrown.
                return true;
            }
            catch (Exception ex)
            {
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorFormatAsync("根据id获取semiFinishedProductNotice出错：{0}".Localize(), ex.ToString());
                throw ex;
            }
        }
        public SemiFinishedProductNotice GetSemiFinishedProductNoticeByUid(long uid)
        {
            string sql = @"SELECT * FROM semiFinishedProductNotice where uid = @uid";
            try
            {
                System.Data.DataTable dtSemiFinishedProductNotice;
                using (var conn = PeltaLin.Domain.Objects.DBConnectionFactory.Create(Databases.PeltaLin))
                {
                    dtSemiFinishedProductNotice = conn.GetDataTable(sql, new SQLiteParameter("@uid", uid));
                }
                // Unlike GetSemiFinishedProductByUid, a failure here is logged and then thrown to
                // the caller instead of becoming null.
                return dtSemiFinishedProductNotice.FirstOrDefault<SemiFinishedProductNotice>();
            }
            catch (Exception ex)
            {
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorFormatAsync("根据id获取semiFinishedProductNotice出错：{0}".Localize(), ex.ToString());
                throw ex;
            }
        }

        public List<SemiFinishedSaleOff> GetSemiFinishedSaleOffs()
        {
            List<SemiFinishedSaleOff> lstSemiFinishedSaleOff = new List<SemiFinishedSaleOff>();
            string sql = @"SELECT * FROM semiFinishedSaleOff";
            try
            {
                System.Data.DataTable dtSemiFinishedProduct;
                using (var conn = PeltaLin.Domain.Objects.DBConnectionFactory.Create(Databases.PeltaLin))
                {
                    dtSemiFinishedProduct = conn.GetDataTable(sql);
                }
                // As with the notice list, a null from ToObjects becomes a null return, while a
                // caught exception leaves the empty list in place.
                lstSemiFinishedSaleOff = dtSemiFinishedProduct.ToObjects<SemiFinishedSaleOff>()?.ToList();
            }
            catch (Exception ex)
            {
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorFormatAsync("获取售罄的半成品失败：{0}".Localize(), ex.ToString());
            }
            return lstSemiFinishedSaleOff;
        }

        public bool ClearSemiFinishedSaleOff()
        {
            // Removes every row from semiFinishedSaleOff with no filter. The method returns true
            // once the statement runs and rethrows on failure.
            string sql = @"Delete from semiFinishedSaleOff;";
            try
            {
                System.Data.DataTable dtSemiFinishedProduct;
                using (var conn = PeltaLin.Domain.Objects.DBConnectionFactory.Create(Databases.PeltaLin))
                {
                    dtSemiFinishedProduct = conn.GetDataTable(sql);
                }
                return true;
            }
            catch (Exception ex)
            {
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorFormatAsync("清空售罄的半成品出错：{0}".Localize(), ex.ToString());
                throw ex;
            }
        }


        public SemiFinishedSaleOff GetSemiFinishedSaleOffByUid(long uid)
        {
            string sql = @"SELECT * FROM semiFinishedSaleOff where uid = @uid";
            try
            {
                System.Data.DataTable dtSemiFinishedProductNotice;
                using (var conn = PeltaLin.Domain.Objects.DBConnectionFactory.Create(Databases.PeltaLin))
                {
                    dtSemiFinishedProductNotice = conn.GetDataTable(sql, new SQLiteParameter("@uid", uid));
                }
                return dtSemiFinishedProductNotice.FirstOrDefault<SemiFinishedSaleOff>();
            }
            catch (Exception ex)
            {
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorFormatAsync("根据id获取售罄的半成品出错：{0}".Localize(), ex.ToString());
                throw ex;
            }
        }

        public bool AddSemiFinishedSaleOffs(List<long> semiFinishedSaleOffUIds)
        {
            try
            {
                bool result = false;
                // Every insert goes through the same unit of work, and SaveChanges is called once
                // after the loop. An exception from any insert skips SaveChanges and is rethrown
                // after logging.
                using (PeltaLin.Infrastructure.Data.Sqlite.ISqliteUnitOfWork iuow = PeltaLin.Domain.Objects.DBConnectionFactory.CreateUintOfWork(Databases.PeltaLin))
                {
                    string insert = "INSERT INTO semiFinishedSaleOff(uid,updateTime )  VALUES (@uid,@updateTime)";

                    // An empty list skips the loop, still calls SaveChanges, and returns true.
                    foreach (var tempUId in semiFinishedSaleOffUIds)
                    {
                        var parameters = new SQLiteParameter[]{
                        new SQLiteParameter("@uid", tempUId),
                        new SQLiteParameter("@updateTime",DateTime.Now)
                    };
                        iuow.ExecuteCommand(insert, parameters);
                    }
                    iuow.SaveChanges();
                    result = true;
                }
                return result;
            }
            catch (Exception ex)
            {
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorFormatAsync("添加售罄的半成品出错：{0}".Localize(), ex.ToString());
                throw ex;
            }
        }
    }
}
