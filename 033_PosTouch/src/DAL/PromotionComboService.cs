/*
 * Reads and writes rows of the SQLite promotionCombo table, mapping each row to a PromotionCombo
 * with seven columns: uId, userId, promotionRuleUId, productUId, productQuantity,
 * promotionComboGroupUId and promotionOptionPackageUid. Single-row insert, update and delete each
 * build a parameterised command and report success when DBHelper.ExecuteCommand affects at least
 * one row. The list variants collect one SQL string and one parameter array per distinct UId into
 * two dictionaries and pass both to DBHelper.ExecTSQL. Reads go either through a
 * DBThreadDataReader with per-column NULL checks or through a DataTable without them. Every
 * database failure is logged through LoggerFactory and rethrown, so callers get an exception
 * rather than a false result.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;

namespace PosTouch.DAL
{
    /// <summary>
    /// Holds no state: every method builds its own SQL and parameters, so the methods can be called
    /// in any order and share nothing but DBHelper.
    /// </summary>
    internal static class PromotionComboService
    {
        #region Add 添加促销搭配

        /// <summary>
        /// 添加促销套餐
        /// </summary>
        /// <returns></returns>
        internal static bool AddPromotionCombo(PromotionCombo promotionCombo)
        {
            // Stays false only when the command runs but affects no rows; an exception skips the
            // return and propagates instead.
            var result = false;
            // The column list and the VALUES placeholders must stay in the same order and match
            // the parameter names below. The two string pieces join with no space before VALUES,
            // which SQL accepts after the closing parenthesis.
            var strSql =
                "INSERT INTO promotionCombo (uId, userId, promotionRuleUId, productUId, productQuantity, promotionComboGroupUId, promotionOptionPackageUid)" +
                "VALUES (@uId, @userId, @promotionRuleUId, @productUId, @productQuantity, @promotionComboGroupUId, @promotionOptionPackageUid)";
            try
            {
                // Each property is bound as a parameter rather than concatenated into the text, so
                // quotes or other characters in a value cannot change the statement.
                var parms = new[]
                                {
                                    new SQLiteParameter("@uId", promotionCombo.UId),
                                    new SQLiteParameter("@userId", promotionCombo.UserId),
                                    new SQLiteParameter("@promotionRuleUId",promotionCombo.PromotionRuleUId),
                                    new SQLiteParameter("@productUId",promotionCombo.ProductUId),
                                    new SQLiteParameter("@productQuantity",promotionCombo.ProductQuantity),
                                    new SQLiteParameter("@promotionComboGroupUId",promotionCombo.PromotionComboGroupUId),
                                    new SQLiteParameter("@promotionOptionPackageUid",promotionCombo.PromotionOptionPackageUid)
                                };
                // The return of ExecuteCommand is read as an affected-row count: one inserted row
                // gives 1 > 0, which yields true.
                result = DBHelper.ExecuteCommand(strSql, parms) > 0;
            }
            catch (Exception e)
            {
                // The full exception text is logged before rethrowing, so the failure is recorded
                // even if the caller catches and ignores it.
                LoggerFactory.GetLogger().ErrorAsync(e.ToString());
                throw e;
            }
            return result;
        }


        /// <summary>
        /// Inserts many combos in one call by pairing, for each UId, the shared INSERT text with
        /// that combo's own parameters. DBHelper.ExecTSQL then runs them and supplies the returned
        /// flag.
        /// </summary>
        internal static bool AddPromotionComboList(List<PromotionCombo> promotionComboList)
        {
            var blResult = false;
            var strSql = "INSERT INTO promotionCombo (uId, userId, promotionRuleUId, productUId, productQuantity, promotionComboGroupUId, promotionOptionPackageUid)" +
                "VALUES (@uId, @userId, @promotionRuleUId, @productUId, @productQuantity, @promotionComboGroupUId, @promotionOptionPackageUid)";

            // Both dictionaries are keyed by UId so that ExecTSQL can match each statement to its
            // parameter set, which allows one entry per distinct UId.
            var promotionComboDictSql = new Dictionary<long, string>();
            var promotionComboDictParams = new Dictionary<long, SQLiteParameter[]>();
            try
            {
                // Overwritten on every pass; the initial 0 is never read.
                var key = 0L;
                foreach (PromotionCombo info in promotionComboList)
                {
                    key = info.UId;

                    // Duplicate UIds are skipped here and in the parameter dictionary, so only the
                    // first combo with a given UId is inserted. For example, a list with UIds 5,
                    // 7, 5 produces two statements, and the second 5 is dropped instead of making
                    // Dictionary.Add throw.
                    if (!promotionComboDictSql.ContainsKey(key))
                    {
                        promotionComboDictSql.Add(key, strSql);
                    }

                    var parms = new[]
                                {
                                    new SQLiteParameter("@uId", info.UId),
                                    new SQLiteParameter("@userId", info.UserId),
                                    new SQLiteParameter("@promotionRuleUId",info.PromotionRuleUId),
                                    new SQLiteParameter("@productUId",info.ProductUId),
                                    new SQLiteParameter("@productQuantity",info.ProductQuantity),
                                    new SQLiteParameter("@promotionComboGroupUId",info.PromotionComboGroupUId),
                                    new SQLiteParameter("@promotionOptionPackageUid",info.PromotionOptionPackageUid)
                                };
                    // Uses the same guard as the SQL dictionary, so both dictionaries always hold
                    // the same set of keys.
                    if (!promotionComboDictParams.ContainsKey(key))
                    {
                        promotionComboDictParams.Add(key, parms);
                    }
                }
                // An empty list arrives here with two empty dictionaries, and the outcome then
                // depends on ExecTSQL alone.
                blResult = DBHelper.ExecTSQL(promotionComboDictSql, promotionComboDictParams);
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync(e.ToString());
                throw e;
            }
            return blResult;
        }
        #endregion

        #region Delete 删除促销搭配
        /// <summary>
        /// 删除促销搭配
        /// </summary>
        internal static bool DeletePromotionCombo(PromotionCombo promotionCombo)
        {
            // Only the UId of the passed combo decides which row is removed. A null combo throws
            // NullReferenceException here, before any logging try block.
            return PromotionComboService.DeletePromotionComboByUId(promotionCombo.UId);
        }

        /// <summary>
        /// 根据UID删除促销搭配
        /// </summary>
        internal static bool DeletePromotionComboByUId(long uId)
        {
            bool result = false;
            // Deleting a UId that does not exist affects zero rows and returns false rather than
            // throwing.
            string strSql = "DELETE from promotionCombo WHERE UId = @UId";
            try
            {
                SQLiteParameter[] parms = new[] { new SQLiteParameter("@uId", uId) };
                result = DBHelper.ExecuteCommand(strSql, parms) > 0;
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync(e.ToString());
                throw e;
            }
            return result;
        }
        #endregion

        #region Modify 更新促销搭配
        /// <summary>
        /// 更新促销搭配
        /// </summary>
        /// <returns></returns>
        internal static bool ModifyPromotionCombo(PromotionCombo promotionCombo)
        {
            bool result = false;
            // uId appears only in WHERE and never in SET, so this method cannot change a row's
            // key. Every other column is overwritten, including properties the caller left at
            // their defaults.
            string strSql = "UPDATE promotionCombo SET userId = @userId, promotionRuleUId = @promotionRuleUId, productUId = @productUId, " +
                 "productQuantity = @productQuantity, promotionComboGroupUId = @promotionComboGroupUId, promotionOptionPackageUid = @promotionOptionPackageUid " +
                 "WHERE uId = @uId";
            try
            {
                SQLiteParameter[] parms = new[] {
                    new SQLiteParameter("@uId", promotionCombo.UId),
                    new SQLiteParameter("@userId", promotionCombo.UserId),
                    new SQLiteParameter("@promotionRuleUId",promotionCombo.PromotionRuleUId),
                    new SQLiteParameter("@productUId",promotionCombo.ProductUId),
                    new SQLiteParameter("@productQuantity",promotionCombo.ProductQuantity),
                    new SQLiteParameter("@promotionComboGroupUId",promotionCombo.PromotionComboGroupUId),
                    new SQLiteParameter("@promotionOptionPackageUid",promotionCombo.PromotionOptionPackageUid)
                };
                // False means no row has this UId, because the UPDATE matched nothing; no row is
                // inserted in that case.
                result = DBHelper.ExecuteCommand(strSql, parms) > 0;
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync(e.ToString());
                throw e;
            }
            return result;
        }

        /// <summary>
        /// Batches the same way as AddPromotionComboList but with the UPDATE text. A list holding
        /// the same UId twice applies only the first entry's values.
        /// </summary>
        internal static bool ModifyPromotionCombos(List<PromotionCombo> promotionComboList)
        {
            var blResult = false;
            var strSql = "UPDATE promotionCombo SET userId = @userId, promotionRuleUId = @promotionRuleUId, productUId = @productUId, " +
                 "productQuantity = @productQuantity, promotionComboGroupUId = @promotionComboGroupUId, promotionOptionPackageUid = @promotionOptionPackageUid " +
                 "WHERE uId = @uId";

            var promotionComboDictSql = new Dictionary<long, string>();
            var promotionComboDictParams = new Dictionary<long, SQLiteParameter[]>();
            try
            {
                var key = 0L;
                foreach (PromotionCombo info in promotionComboList)
                {
                    key = info.UId;

                    if (!promotionComboDictSql.ContainsKey(key))
                    {
                        promotionComboDictSql.Add(key, strSql);
                    }

                    var parms = new[] {
                    new SQLiteParameter("@uId", info.UId),
                    new SQLiteParameter("@userId", info.UserId),
                    new SQLiteParameter("@promotionRuleUId",info.PromotionRuleUId),
                    new SQLiteParameter("@productUId",info.ProductUId),
                    new SQLiteParameter("@productQuantity",info.ProductQuantity),
                    new SQLiteParameter("@promotionComboGroupUId",info.PromotionComboGroupUId),
                    new SQLiteParameter("@promotionOptionPackageUid",info.PromotionOptionPackageUid)
                };
                    if (!promotionComboDictParams.ContainsKey(key))
                    {
                        promotionComboDictParams.Add(key, parms);
                    }
                }
                // The two dictionaries carry matching keys, one UPDATE text and one parameter
                // array per distinct UId.
                blResult = DBHelper.ExecTSQL(promotionComboDictSql, promotionComboDictParams);
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync(e.ToString());
                throw e;
            }
            return blResult;
        }
        #endregion

        #region Query 查询促销搭配
        /// <summary>
        /// 获取所有的促销搭配
        /// </summary>
        /// <returns></returns>
        internal static IList<PromotionCombo> GetAllPromotionCombos()
        {
            // Loads the whole table at once through the DataTable path, so a NULL in any column of
            // any row makes the whole call throw.
            string strSql = "SELECT * FROM promotionCombo";
            IList<PromotionCombo> list = GetPromotionCombosBySql(strSql);
            return list;
        }

        /// <summary>
        /// 根据促销搭配号查询促销搭配
        /// </summary>
        internal static PromotionCombo GetPromotionComboByUId(long uId)
        {
            // Stays null when no row has the requested UId.
            PromotionCombo result = null;
            string strSql = "SELECT * FROM promotionCombo WHERE UId = @UId";
            try
            {
                SQLiteParameter[] parms = new[] { new SQLiteParameter("@UId", uId) };
                // The using block disposes the reader whether a row was found, none was found, or
                // mapping threw.
                using (DBThreadDataReader PromotionComboReader = DBHelper.GetReader(strSql, parms))
                {
                    // Only the first returned row is mapped; any further rows with the same UId
                    // are ignored.
                    if (PromotionComboReader.Read())
                    {
                        result = PromotionComboService.Reader(PromotionComboReader);
                    }
                }
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync(e.ToString());
                throw e;
            }
            return result;
        }
        /// <summary>
        /// 读取各个数据表
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        private static PromotionCombo Reader(DBThreadDataReader reader)
        {
            PromotionCombo promotionCombo = new PromotionCombo();

            if (DBNull.Value != reader["uId"])
            {
                // Convert.ToInt64 accepts any boxed numeric type, so an Int32 3 or a Double 3.0
                // both become 3L.
                promotionCombo.UId = Convert.ToInt64(reader["uId"]);
            }

            if (DBNull.Value != reader["userId"])
            {
                promotionCombo.UserId = Convert.ToInt64(reader["userId"]);
            }
            if (DBNull.Value != reader["promotionRuleUId"])
            {
                promotionCombo.PromotionRuleUId = Convert.ToInt64(reader["promotionRuleUId"]);
            }
            if (DBNull.Value != reader["productUId"])
            {
                promotionCombo.ProductUId = Convert.ToInt64(reader["productUId"]);
            }
            if (DBNull.Value != reader["productQuantity"])
            {
                // Quantity is a decimal, and a REAL value such as 1.5 converts to 1.5m, so
                // fractional quantities survive.
                promotionCombo.ProductQuantity = Convert.ToDecimal(reader["productQuantity"]);
            }
            if (DBNull.Value != reader["promotionComboGroupUId"])
            {
                promotionCombo.PromotionComboGroupUId = Convert.ToInt64(reader["promotionComboGroupUId"]);
            }
            if (DBNull.Value != reader["promotionOptionPackageUid"])
            {
                promotionCombo.PromotionOptionPackageUid = Convert.ToInt64(reader["promotionOptionPackageUid"]);
            }
            return promotionCombo;
        }

        /// <summary>
        /// Runs the SQL text with no parameters, so it is given only fixed strings such as the one
        /// from GetAllPromotionCombos.
        /// </summary>
        private static IList<PromotionCombo> GetPromotionCombosBySql(string safeSql)
        {
            IList<PromotionCombo> promotionCombos = new List<PromotionCombo>();
            try
            {

                using (DataTable dataTable = DBHelper.GetDataSet(safeSql))
                {
                    foreach (DataRow row in dataTable.Rows)
                    {
                        // Unlike Reader, this makes no DBNull checks. A NULL in any column makes
                        // Convert.ToInt64 or ToDecimal throw InvalidCastException, which the catch
                        // logs and rethrows, so one such row fails the whole list.
                        PromotionCombo promotionCombo = new PromotionCombo();
                        promotionCombo.UId = Convert.ToInt64(row["uId"]);
                        promotionCombo.UserId = Convert.ToInt64(row["userId"]);
                        promotionCombo.PromotionRuleUId = Convert.ToInt64(row["promotionRuleUId"]);
                        promotionCombo.ProductUId = Convert.ToInt64(row["productUId"]);
                        promotionCombo.ProductQuantity = Convert.ToDecimal(row["productQuantity"]);
                        promotionCombo.PromotionComboGroupUId = Convert.ToInt64(row["promotionComboGroupUId"]);
                        promotionCombo.PromotionOptionPackageUid = Convert.ToInt64(row["promotionOptionPackageUid"]);
                        promotionCombos.Add(promotionCombo);
                    }
                }
                // An empty table gives an empty list, never null.
                return promotionCombos;
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync(e.ToString());
                throw e;
            }
        }

        /// <summary>
        /// Uses the same mapping as the overload above but binds the given parameters; because of
        /// params, callers may pass zero or more SQLiteParameter values.
        /// </summary>
        private static IList<PromotionCombo> GetPromotionCombosBySql(string sql, params SQLiteParameter[] paramValues)
        {
            IList<PromotionCombo> promotionCombos = new List<PromotionCombo>();
            try
            {

                using (DataTable dataTable = DBHelper.GetDataSet(sql, paramValues))
                {
                    foreach (DataRow row in dataTable.Rows)
                    {
                        PromotionCombo promotionCombo = new PromotionCombo();
                        promotionCombo.UId = Convert.ToInt64(row["uId"]);
                        promotionCombo.UserId = Convert.ToInt64(row["userId"]);
                        promotionCombo.PromotionRuleUId = Convert.ToInt64(row["promotionRuleUId"]);
                        promotionCombo.ProductUId = Convert.ToInt64(row["productUId"]);
                        promotionCombo.ProductQuantity = Convert.ToDecimal(row["productQuantity"]);
                        promotionCombo.PromotionComboGroupUId = Convert.ToInt64(row["promotionComboGroupUId"]);
                        promotionCombo.PromotionOptionPackageUid = Convert.ToInt64(row["promotionOptionPackageUid"]);
                        promotionCombos.Add(promotionCombo);
                    }
                }
                return promotionCombos;
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync(e.ToString());
                throw e;
            }
        }

        #endregion
    }
}
