/*
 * Reads and writes rows of the SQLite table promotionComboGroup, each mapped to a
 * PromotionComboGroup with uid, userId, promotionRuleUId, comboName, comboPrice, showInCategory
 * and defaultImagePath. Single-row writes succeed when DBHelper.ExecuteCommand reports a positive
 * count. List writes gather SQL text and parameters per uid into two dictionaries that go together
 * to DBHelper.ExecTSQL. Reads use either a DBThreadDataReader mapped by Reader, which tolerates
 * NULL columns, or a DataTable mapped inline, which does not. The basic insert, update, delete and
 * get methods log and rethrow exceptions, while the three rule-related lookups at the end log the
 * failures they catch and return an empty, partial or zero result.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;

namespace PosTouch.DAL
{
    /// <summary>
    /// Holds no state; every method builds its own SQL and parameters, so no call order or
    /// initialization is required.
    /// </summary>
    internal static class PromotionComboGroupService
    {
        /// <summary>
        /// 添加PromotionComboGroup
        /// </summary>
        internal static bool AddPromotionComboGroup(PromotionComboGroup promotionComboGroup)
        {
            // Stays false unless the insert affects at least one row; failures are rethrown, not
            // returned as false.
            bool Result = false;
            // The seven columns and @names must stay aligned with the seven parameters below;
            // adding a column means changing the SQL, the array and both mapping paths.
            string safeSql = @"INSERT INTO promotionComboGroup (uId, userId, promotionRuleUId, comboName, comboPrice, showInCategory, defaultImagePath)VALUES (@uId, @userId, @promotionRuleUId, @comboName, @comboPrice, @showInCategory, @defaultImagePath)";

            try
            {
                // Values are bound by their @name, so the order of this array does not have to
                // match the SQL column order.
                SQLiteParameter[] parameters = {
                        	new SQLiteParameter("@uId", promotionComboGroup.uid),
new SQLiteParameter("@userId", promotionComboGroup.userId),
new SQLiteParameter("@promotionRuleUId", promotionComboGroup.promotionRuleUId),
new SQLiteParameter("@comboName", promotionComboGroup.comboName),
new SQLiteParameter("@comboPrice", promotionComboGroup.comboPrice),
new SQLiteParameter("@showInCategory", promotionComboGroup.showInCategory),
new SQLiteParameter("@defaultImagePath", promotionComboGroup.defaultImagePath)
                    };

                // A positive affected-row count means success; zero means nothing was inserted.
                Result = (DBHelper.ExecuteCommand(safeSql, parameters) > 0);
            }
            catch (System.Exception ex)
            {
                // The ErrorAsync result is not awaited, so the exception is rethrown without
                // waiting for the log write.
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
            return Result;
        }

        /// <summary>
        /// Inserts the whole list in one ExecTSQL call. Both dictionaries are keyed by uid, so
        /// duplicates collapse: items with uids 3, 3, 9 yield two entries, and the second item 3 is
        /// never inserted. An empty list sends two empty dictionaries, and the result is whatever
        /// ExecTSQL returns.
        /// </summary>
        internal static bool AddPromotionComboGroupList(List<PromotionComboGroup> promotionComboGroupList)
        {
            bool Result = false;
            string safeSql = @"INSERT INTO promotionComboGroup (uId, userId, promotionRuleUId, comboName, comboPrice, showInCategory, defaultImagePath)VALUES (@uId, @userId, @promotionRuleUId, @comboName, @comboPrice, @showInCategory, @defaultImagePath)";
            // Paired by key with paramsDic; ExecTSQL receives the SQL text and the parameters for
            // each uid under the same key.
            Dictionary<long, string> sqlStrDic = new Dictionary<long, string>();
            Dictionary<long, SQLiteParameter[]> paramsDic = new Dictionary<long, SQLiteParameter[]>();

            try
            {
                long key = 0;
                foreach (PromotionComboGroup promotionComboGroup in promotionComboGroupList)
                {
                    // uid is the key used to remove duplicates; a later item with the same uid is
                    // dropped by both ContainsKey checks.
                    key = promotionComboGroup.uid;
                    if (!sqlStrDic.ContainsKey(key))
                    {
                        sqlStrDic.Add(key, safeSql);
                    }
                    SQLiteParameter[] parameters = {
	new SQLiteParameter("@uId", promotionComboGroup.uid),
new SQLiteParameter("@userId", promotionComboGroup.userId),
new SQLiteParameter("@promotionRuleUId", promotionComboGroup.promotionRuleUId),
new SQLiteParameter("@comboName", promotionComboGroup.comboName),
new SQLiteParameter("@comboPrice", promotionComboGroup.comboPrice),
new SQLiteParameter("@showInCategory", promotionComboGroup.showInCategory),
new SQLiteParameter("@defaultImagePath", promotionComboGroup.defaultImagePath)
                    };
                    // Keeps the first parameter set for a uid, in line with the single SQL entry
                    // stored above.
                    if (!paramsDic.ContainsKey(key))
                    {
                        paramsDic.Add(key, parameters);
                    }

                }
                Result = DBHelper.ExecTSQL(sqlStrDic, paramsDic);
            }
            catch (System.Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
            return Result;
        }


        /// <summary>
        /// 删除一个PromotionComboGroup
        /// </summary>
        internal static bool DeletePromotionComboGroup(PromotionComboGroup promotionComboGroup)
        {
            // Only uid is read from the argument; a null argument throws before any database work.
            return DeletePromotionComboGroupByUId(promotionComboGroup.uid);
        }

        /// <summary>
        /// 通过ID删除PromotionComboGroup
        /// </summary>
        internal static bool DeletePromotionComboGroupByUId(Int64 uId)
        {
            bool Result = false;
            // Removes the row with this uid; the method returns false when no row matched.
            string safeSql = "DELETE from promotionComboGroup WHERE UId = @UId";

            try
            {
                SQLiteParameter[] parameters = {
                            new SQLiteParameter("@uId", uId)
                    };

                Result = (DBHelper.ExecuteCommand(safeSql, parameters) > 0);
            }
            catch (System.Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
            return Result;
        }

        /// <summary>
        /// 修改一个PromotionComboGroup
        /// </summary>
        internal static bool ModifyPromotionComboGroup(PromotionComboGroup promotionComboGroup)
        {
            bool Result = false;
            // Overwrites every non-key column from the object, so unset fields are written as
            // their defaults; uid only selects the row.
            string safeSql = "UPDATE promotionComboGroup SET userId = @userId, promotionRuleUId = @promotionRuleUId, comboName = @comboName, comboPrice = @comboPrice, showInCategory = @showInCategory, defaultImagePath = @defaultImagePath WHERE uId = @uId";

            try
            {
                SQLiteParameter[] parameters = {
                        	new SQLiteParameter("@uId", promotionComboGroup.uid),
new SQLiteParameter("@userId", promotionComboGroup.userId),
new SQLiteParameter("@promotionRuleUId", promotionComboGroup.promotionRuleUId),
new SQLiteParameter("@comboName", promotionComboGroup.comboName),
new SQLiteParameter("@comboPrice", promotionComboGroup.comboPrice),
new SQLiteParameter("@showInCategory", promotionComboGroup.showInCategory),
new SQLiteParameter("@defaultImagePath", promotionComboGroup.defaultImagePath)
                    };

                // Returns false when no row has this uid; a missing row is not created.
                Result = (DBHelper.ExecuteCommand(safeSql, parameters) > 0);
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
            return Result;
        }

        /// <summary>
        /// Batches UPDATE statements per uid the same way AddPromotionComboGroupList batches
        /// inserts; only the first item for a repeated uid is applied.
        /// </summary>
        internal static bool ModifyPromotionComboGroups(List<PromotionComboGroup> promotionComboGroupList)
        {
            bool Result = false;
            string safeSql = @"UPDATE promotionComboGroup SET userId = @userId, promotionRuleUId = @promotionRuleUId, comboName = @comboName, comboPrice = @comboPrice, showInCategory = @showInCategory, defaultImagePath = @defaultImagePath WHERE uId = @uId";
            Dictionary<long, string> sqlStrDic = new Dictionary<long, string>();
            Dictionary<long, SQLiteParameter[]> paramsDic = new Dictionary<long, SQLiteParameter[]>();

            try
            {
                long key = 0;
                foreach (PromotionComboGroup promotionComboGroup in promotionComboGroupList)
                {
                    key = promotionComboGroup.uid;
                    if (!sqlStrDic.ContainsKey(key))
                    {
                        sqlStrDic.Add(key, safeSql);
                    }
                    SQLiteParameter[] parameters = {
	new SQLiteParameter("@uId", promotionComboGroup.uid),
new SQLiteParameter("@userId", promotionComboGroup.userId),
new SQLiteParameter("@promotionRuleUId", promotionComboGroup.promotionRuleUId),
new SQLiteParameter("@comboName", promotionComboGroup.comboName),
new SQLiteParameter("@comboPrice", promotionComboGroup.comboPrice),
new SQLiteParameter("@showInCategory", promotionComboGroup.showInCategory),
new SQLiteParameter("@defaultImagePath", promotionComboGroup.defaultImagePath)
                    };
                    if (!paramsDic.ContainsKey(key))
                    {
                        paramsDic.Add(key, parameters);
                    }

                }
                Result = DBHelper.ExecTSQL(sqlStrDic, paramsDic);
            }
            catch (System.Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
            return Result;
        }




        /// <summary>
        /// 获得所有PromotionComboGroup
        /// </summary>
        internal static IList<PromotionComboGroup> GetAllPromotionComboGroups()
        {
            string safeSQL = "SELECT * FROM promotionComboGroup";

            return GetPromotionComboGroupsBySql(safeSQL);
        }

        /// <summary>
        /// 根据id获得一个PromotionComboGroup
        /// </summary>
        internal static PromotionComboGroup GetPromotionComboGroupByUId(Int64 uId)
        {
            string safeSql = "SELECT * FROM promotionComboGroup WHERE UId = @UId";

            try
            {
                using (DBThreadDataReader reader = DBHelper.GetReader(safeSql,
                    new SQLiteParameter("@UId", uId)
                    ))
                {
                    // Only the first matching row is mapped; null tells the caller that no row has
                    // this uid.
                    if (reader.Read())
                        return Reader(reader);
                    else
                        return null;
                }
            }
            catch (System.Exception ex)
            {

                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
        }


        /// <summary>
        /// 通过SqlReader转换成离线对象
        /// </summary>
        private static PromotionComboGroup Reader(DBThreadDataReader reader)
        {
            // A column holding DBNull is skipped, so that property keeps its value from new
            // PromotionComboGroup(). The (long) and (string) casts need those exact stored types,
            // while the Convert calls accept other numeric or text storage, for example an INTEGER
            // comboPrice.
            PromotionComboGroup promotionComboGroup = new PromotionComboGroup();
            if (System.DBNull.Value != reader["uId"])
            {
                promotionComboGroup.uid = (long)reader["uId"];
            }
            if (System.DBNull.Value != reader["userId"])
            {
                promotionComboGroup.userId = (long)reader["userId"];
            }
            if (System.DBNull.Value != reader["promotionRuleUId"])
            {
                promotionComboGroup.promotionRuleUId = (long)reader["promotionRuleUId"];
            }
            if (System.DBNull.Value != reader["comboName"])
            {
                promotionComboGroup.comboName = (string)reader["comboName"];
            }
            if (System.DBNull.Value != reader["comboPrice"])
            {
                promotionComboGroup.comboPrice = Convert.ToDecimal(reader["comboPrice"]);
            }
            if (System.DBNull.Value != reader["showInCategory"])
            {
                promotionComboGroup.showInCategory = Convert.ToInt32(reader["showInCategory"]);
            }
            if (System.DBNull.Value != reader["defaultImagePath"])
            {
                promotionComboGroup.defaultImagePath = Convert.ToString(reader["defaultImagePath"]);
            }
            return promotionComboGroup;
        }

        /// <summary>
        /// Maps each DataTable row without DBNull checks, so a NULL in uId, userId,
        /// promotionRuleUId or comboPrice throws. The exception is logged and rethrown, and no
        /// partial list is returned.
        /// </summary>
        private static IList<PromotionComboGroup> GetPromotionComboGroupsBySql(string safeSql)
        {
            List<PromotionComboGroup> list = new List<PromotionComboGroup>();
            try
            {
                using (DataTable dt = DBHelper.GetDataSet(safeSql))
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        PromotionComboGroup item = new PromotionComboGroup();
                        item.uid = (long)dr["uId"];
                        item.userId = (long)dr["userId"];
                        item.promotionRuleUId = (long)dr["promotionRuleUId"];
                        item.comboName = (string)dr["comboName"];
                        item.comboPrice = Convert.ToDecimal(dr["comboPrice"]);
                        item.showInCategory = Convert.ToInt32(dr["showInCategory"]);
                        item.defaultImagePath = Convert.ToString(dr["defaultImagePath"]);
                        list.Add(item);
                    }
                }
                return list;
            }
            catch (System.Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
        }

        /// <summary>
        /// Same mapping and error handling as the overload above, with the query parameters passed
        /// through to DBHelper.GetDataSet.
        /// </summary>
        private static IList<PromotionComboGroup> GetPromotionComboGroupsBySql(string sql, params SQLiteParameter[] paramValues)
        {
            List<PromotionComboGroup> list = new List<PromotionComboGroup>();
            try
            {
                using (DataTable dt = DBHelper.GetDataSet(sql, paramValues))
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        PromotionComboGroup item = new PromotionComboGroup();
                        item.uid = (long)dr["uId"];
                        item.userId = (long)dr["userId"];
                        item.promotionRuleUId = (long)dr["promotionRuleUId"];
                        item.comboName = (string)dr["comboName"];
                        item.comboPrice = Convert.ToDecimal(dr["comboPrice"]);
                        item.showInCategory = Convert.ToInt32(dr["showInCategory"]);
                        item.defaultImagePath = Convert.ToString(dr["defaultImagePath"]);
                        list.Add(item);
                    }
                }
                return list;
            }
            catch (System.Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
        }
        /// <summary>
        /// Returns combo groups whose promotion rule is active now. It filters only on the joined
        /// rule and never checks the group's own showInCategory value.
        /// </summary>
        internal static List<PromotionComboGroup> GetPromotionComboGroupShowInCategory()
        {
            List<PromotionComboGroup> promotionComboGroupShowInCategory = new List<PromotionComboGroup>();
            // The start and end times are compared with datetime('now','localtime') as text in
            // SQLite, so this works only when stored values use the same YYYY-MM-DD HH:MM:SS
            // layout. A NULL enable counts as enabled. Selecting c.* keeps the column names that
            // Reader expects.
            string SQLSelectPromotionComboGroupShowInCategory = @"SELECT c.* FROM promotionComboGroup c inner join promotionRule r on c.promotionRuleUId = r.uid WHERE r.startDatetime <= datetime('now','localtime') and r.[endDatetime] >= datetime('now','localtime') and (r.enable IS NULL or r.enable == 1)";

            try
            {

                using (DBThreadDataReader promotionComboGroupreader = DBHelper.GetReader(SQLSelectPromotionComboGroupShowInCategory))
                {
                    while (promotionComboGroupreader.Read())
                    {
                        // Reader is used here rather than the DataTable mapping, so NULL columns
                        // in a matching group do not stop the loop.
                        promotionComboGroupShowInCategory.Add(Reader(promotionComboGroupreader));
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Any failure, even one partway through the loop, is logged and not rethrown. The
                // caller gets the rows added before it, possibly none, and cannot tell a failure
                // from having no active combos.
                LoggerFactory.GetLogger().ErrorAsync("获取套餐分类失败：" + ex.ToString());
            }
            return promotionComboGroupShowInCategory;
        }

        /// <summary>
        /// 根据优惠券UId获取所关联的套餐UId
        /// </summary>
        public static Int64 GetComboGroupUIdByCouponUId(Int64 couponUId)
        {
            // Returned unchanged as 0 when a SQLiteException is caught below.
            Int64 promotionRuleUId = 0;
            string sqlStr = "SELECT pcg.uId FROM promotionRule pr INNER JOIN promotionComboGroup pcg ON pr.uid = pcg.promotionRuleUId WHERE pr.promotionCouponUId = @CouponUId AND pr.[type] = 'PromotionCombo'";

            try
            {

                // Stores the selected pcg.uId, a combo group key, found through a rule linked to
                // this coupon whose type is exactly 'PromotionCombo'.
                promotionRuleUId = DBHelper.GetScalarX(sqlStr, new SQLiteParameter("@CouponUId", couponUId));
            }
            catch (SQLiteException ex)
            {
                // Only SQLiteException is caught; any other exception type reaches the caller.
                LoggerFactory.GetLogger().ErrorAsync("根据优惠券UId获取所关联的套餐编号异常：" + ex.ToString());
            }

            return promotionRuleUId;
        }

        /// <summary>
        /// Returns every group attached to one promotion rule, mapped through Reader so NULL
        /// columns are tolerated. It never returns null.
        /// </summary>
        public static List<PromotionComboGroup> GetPromotionComboGroupByPromotionRuleUId(Int64 promotionRuleUId)
        {
            List<PromotionComboGroup> promotionComboGroups = new List<PromotionComboGroup>();
            try
            {
                using (DBThreadDataReader reader = DBHelper.GetReader("SELECT * FROM promotionComboGroup WHERE promotionRuleUId = @promotionRuleUId", new SQLiteParameter("@promotionRuleUId", promotionRuleUId)))
                {
                    while (reader.Read())
                    {
                        promotionComboGroups.Add(Reader(reader));
                    }
                }
            }
            catch (SQLiteException ex)
            {
                // Both catch blocks log and swallow the error, so a failure mid-read returns the
                // groups collected so far and an early failure returns an empty list.
                LoggerFactory.GetLogger().ErrorAsync("根据ruleuid查询group：" + ex.ToString());
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("根据ruleuid查询group(Ex)：" + ex.ToString());
            }

            return promotionComboGroups;
        }
    }
}
