/*
 * Saves and loads rows of the SQLite table promotionSecondProductHalfPriceGroup, each row mapped
 * to a PromotionSecondProductHalfPriceGroup object with four fields. Single-row writes go through
 * DBHelper.ExecuteCommand and succeed when it reports more than zero affected rows. List writes
 * put each item's SQL and parameters into two dictionaries keyed by UId and pass both to one
 * DBHelper.ExecTSQL call. Reads use DBHelper.GetReader for one row or DBHelper.GetDataSet for
 * many, and both convert the stored integer secondProductDiscount to decimal. Each database method
 * logs the full exception text and rethrows it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SQLite;
using System.Data.Common;
using System.Data;
using System.Windows.Forms;
using PeltaLin.Domain.Objects;
using PeltaLin;
using PeltaLin.Infrastructure.Data.Log;
namespace PosTouch.DAL
{
    /// <summary>
    /// Has no fields, so no state is shared between calls; each method builds its own SQL text and
    /// parameter array and hands them straight to DBHelper.
    /// </summary>
    internal static class PromotionSecondProductHalfPriceGroupService
    {
        /// <summary>
        /// Inserts one row from the object's four properties. Returns true only when ExecuteCommand
        /// reports at least one affected row; errors from the database arrive as exceptions, not as
        /// false.
        /// </summary>
        internal static bool AddPromotionSecondProductHalfPriceGroup(PromotionSecondProductHalfPriceGroup promotionSecondProductHalfPriceGroup)
        {
            bool flag = false;
            // The two literals join as "...secondProductDiscount)VALUES (...", which SQL accepts
            // because no space is needed after a closing parenthesis.
            const string sql = "INSERT INTO promotionSecondProductHalfPriceGroup (uId, userId, promotionRuleUId, secondProductDiscount)" +
            "VALUES (@uId, @userId, @promotionRuleUId, @secondProductDiscount)";
            try
            {
                // Each parameter is bound by the name used in the SQL text, so the order of the
                // array entries does not matter.
                SQLiteParameter[] paramValues ={
                                               new SQLiteParameter("@uId", promotionSecondProductHalfPriceGroup.UId), 											   
                                               new SQLiteParameter("@userId", promotionSecondProductHalfPriceGroup.UserId), 											   
                                               new SQLiteParameter("@promotionRuleUId", promotionSecondProductHalfPriceGroup.PromotionRuleUId), 											   
                                               new SQLiteParameter("@secondProductDiscount", promotionSecondProductHalfPriceGroup.SecondProductDiscount)                        
                                               };
                flag = DBHelper.ExecuteCommand(sql,paramValues) > 0;
            }
            catch (Exception ex)
            {
                // Logs the full exception text before rethrowing, so the caller still gets the
                // failure and the return below is never reached.
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
            return flag;
        }
        /// <summary>
        /// Inserts many rows through a single DBHelper.ExecTSQL call. Each item's INSERT text and
        /// its parameters are filed under the item's UId in two dictionaries, which ExecTSQL
        /// matches by key. Example: items with UIds 7, 9, 7 give two entries, 7 and 9; the second
        /// item with UId 7 is skipped, because only the first item seen for a UId is kept.
        /// </summary>
        internal static bool AddPromotionSecondProductHalfPriceGroupList(List<PromotionSecondProductHalfPriceGroup> promotionSecondProductHalfPriceGroupList)
        {
            bool flag = false;
            const string addSql = "INSERT INTO promotionSecondProductHalfPriceGroup (uId, userId, promotionRuleUId, secondProductDiscount)" +
            "VALUES (@uId, @userId, @promotionRuleUId, @secondProductDiscount)";
            // Every value holds the same INSERT text; the key only lets ExecTSQL pair it with the
            // parameter array stored under the same UId.
            Dictionary<long, string> listSql = new Dictionary<long, string>();
            Dictionary<long, SQLiteParameter[]> paramValuesByID = new Dictionary<long, SQLiteParameter[]>();
            try
            {
                long id = 0;
                foreach (PromotionSecondProductHalfPriceGroup promotionSecondProductHalfPriceGroup in promotionSecondProductHalfPriceGroupList)
                {
                    id = promotionSecondProductHalfPriceGroup.UId;
                    if (!listSql.ContainsKey(id))
                    {
                        // Added on the first sighting of a UId only; Dictionary.Add would throw on
                        // a repeated key, which the ContainsKey check prevents.
                        listSql.Add(id, addSql);
                    }
                    // A fresh array is built for every item, even for a repeated UId whose
                    // parameters are then discarded by the check below.
                    SQLiteParameter[] paramValues ={
                                               new SQLiteParameter("@uId", promotionSecondProductHalfPriceGroup.UId), 
                                               new SQLiteParameter("@userId", promotionSecondProductHalfPriceGroup.UserId), 
                                               new SQLiteParameter("@promotionRuleUId", promotionSecondProductHalfPriceGroup.PromotionRuleUId), 
                                               new SQLiteParameter("@secondProductDiscount", promotionSecondProductHalfPriceGroup.SecondProductDiscount)                        
                                               };
                    // Both dictionaries receive the same key on the same pass, so they always hold
                    // the same set of UIds.
                    if (!paramValuesByID.ContainsKey(id))
                    {
                        paramValuesByID.Add(id, paramValues);
                    }
                }
                // The outcome is whatever ExecTSQL reports for the whole batch; the affected-row
                // check used by the single-row methods does not apply here.
                flag = DBHelper.ExecTSQL<long>(listSql, paramValuesByID);
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
            return flag;
        }
        /// <summary>
        /// Deletes by the object's UId alone; the other properties play no part. A null argument
        /// throws before any SQL runs.
        /// </summary>
        internal static bool DeletePromotionSecondProductHalfPriceGroup(PromotionSecondProductHalfPriceGroup promotionSecondProductHalfPriceGroup)
        {
            return DeletePromotionSecondProductHalfPriceGroupByUId(promotionSecondProductHalfPriceGroup.UId);
        }
        /// <summary>
        /// Returns true when at least one row with that UId was removed, and false when none
        /// matched.
        /// </summary>
        internal static bool DeletePromotionSecondProductHalfPriceGroupByUId(long uId)
        {
            bool flag = false;
            string sql = "DELETE from promotionSecondProductHalfPriceGroup WHERE UId = @UId" ;
            try
            {               
                SQLiteParameter[] paramValues ={new SQLiteParameter("@uId", uId)};
                flag = DBHelper.ExecuteCommand(sql, paramValues) > 0;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
            return flag;
        }
        /// <summary>
        /// Overwrites userId, promotionRuleUId and secondProductDiscount of the row whose uId
        /// matches. The uId only selects the row, so it cannot be changed here. When no row
        /// matches, nothing is inserted and the method returns false.
        /// </summary>
        internal static bool ModifyPromotionSecondProductHalfPriceGroup(PromotionSecondProductHalfPriceGroup promotionSecondProductHalfPriceGroup)
        {
            bool flag = false;
            const string sql = "UPDATE promotionSecondProductHalfPriceGroup SET userId = @userId, promotionRuleUId = @promotionRuleUId, secondProductDiscount = @secondProductDiscount WHERE uId = @uId";
            try
            {
                SQLiteParameter[] paramValues ={
                                               new SQLiteParameter("@uId", promotionSecondProductHalfPriceGroup.UId), 											   
                                               new SQLiteParameter("@userId", promotionSecondProductHalfPriceGroup.UserId), 											   
                                               new SQLiteParameter("@promotionRuleUId", promotionSecondProductHalfPriceGroup.PromotionRuleUId), 											   
                                               new SQLiteParameter("@secondProductDiscount", promotionSecondProductHalfPriceGroup.SecondProductDiscount)                        
                                               };
                flag = DBHelper.ExecuteCommand(sql, paramValues) > 0;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
            return flag;
        }
        /// <summary>
        /// Batches updates with the same scheme as AddPromotionSecondProductHalfPriceGroupList: one
        /// UPDATE per distinct UId, with the first item kept when a UId repeats.
        /// </summary>
        internal static bool ModifyPromotionSecondProductHalfPriceGroups(List<PromotionSecondProductHalfPriceGroup> promotionSecondProductHalfPriceGroupList)
        {
            bool flag = false;
            const string sql = "UPDATE promotionSecondProductHalfPriceGroup SET userId = @userId, promotionRuleUId = @promotionRuleUId, secondProductDiscount = @secondProductDiscount WHERE uId = @uId";
            Dictionary<long, string> listSql = new Dictionary<long, string>();
            Dictionary<long, SQLiteParameter[]> paramValuesByID = new Dictionary<long, SQLiteParameter[]>();
            try
            {
                long id = 0;
                foreach (PromotionSecondProductHalfPriceGroup promotionSecondProductHalfPriceGroup in promotionSecondProductHalfPriceGroupList)
                {
                    id = promotionSecondProductHalfPriceGroup.UId;
                    if (!listSql.ContainsKey(id))
                    {
                        listSql.Add(id, sql);
                    }
                    SQLiteParameter[] paramValues ={
                                               new SQLiteParameter("@uId", promotionSecondProductHalfPriceGroup.UId), 
                                               new SQLiteParameter("@userId", promotionSecondProductHalfPriceGroup.UserId), 
                                               new SQLiteParameter("@promotionRuleUId", promotionSecondProductHalfPriceGroup.PromotionRuleUId), 
                                               new SQLiteParameter("@secondProductDiscount", promotionSecondProductHalfPriceGroup.SecondProductDiscount)                        
                                               };
                    if (!paramValuesByID.ContainsKey(id))
                    {
                        paramValuesByID.Add(id, paramValues);
                    }
                }
                flag = DBHelper.ExecTSQL<long>(listSql, paramValuesByID);
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
            return flag;
        }
        /// <summary>
        /// Loads every row with no filter through the parameterless overload; an empty table gives
        /// an empty list, not null.
        /// </summary>
        internal static IList<PromotionSecondProductHalfPriceGroup> GetAllPromotionSecondProductHalfPriceGroups()
        {
            return GetPromotionSecondProductHalfPriceGroupsBySql("SELECT * FROM promotionSecondProductHalfPriceGroup");
        }
        /// <summary>
        /// Returns the row with the given UId, or null when the reader finds no row. Only the first
        /// row read is mapped. The using block disposes the reader on both paths.
        /// </summary>
        internal static PromotionSecondProductHalfPriceGroup GetPromotionSecondProductHalfPriceGroupByUId(long uId)
        {
            string sql = "SELECT * FROM promotionSecondProductHalfPriceGroup WHERE UId = @UId";
            try
            {
                using (DBThreadDataReader reader = DBHelper.GetReader(sql, new SQLiteParameter("@UId", uId)))
                {
                    return reader.Read() ? Reader(reader) : null;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
        }
        /// <summary>
        /// Builds an object from the reader's current row; a NULL column leaves that property at
        /// its default. secondProductDiscount is unboxed as long and then widened, so a stored 50
        /// becomes 50m; the unboxing needs the boxed value to be a long, so a column value of any
        /// other type throws InvalidCastException.
        /// </summary>
        private static PromotionSecondProductHalfPriceGroup Reader(DBThreadDataReader reader)
        {
            PromotionSecondProductHalfPriceGroup promotionSecondProductHalfPriceGroup = new PromotionSecondProductHalfPriceGroup();
            if (DBNull.Value != reader["uId"]){promotionSecondProductHalfPriceGroup.UId = (long)reader["uId"];};            
			if (DBNull.Value != reader["userId"]){promotionSecondProductHalfPriceGroup.UserId = (long)reader["userId"];};            
			if (DBNull.Value != reader["promotionRuleUId"]){promotionSecondProductHalfPriceGroup.PromotionRuleUId = (long)reader["promotionRuleUId"];};            
			if (DBNull.Value != reader["secondProductDiscount"]){promotionSecondProductHalfPriceGroup.SecondProductDiscount = (decimal)(long)reader["secondProductDiscount"];};            
			return promotionSecondProductHalfPriceGroup;
        }
        /// <summary>
        /// Runs the given SQL with no parameters and copies each DataRow into a new object, keeping
        /// the table's row order. The columns are unboxed with no DBNull check, so every column of
        /// every row must hold a non-NULL integer; otherwise the cast throws and the catch below
        /// logs and rethrows.
        /// </summary>
        private static IList<PromotionSecondProductHalfPriceGroup> GetPromotionSecondProductHalfPriceGroupsBySql(string safeSql)
        {
            IList<PromotionSecondProductHalfPriceGroup> promotionSecondProductHalfPriceGroups = new List<PromotionSecondProductHalfPriceGroup>();
            try
            {
                // The using block disposes the DataTable once all rows have been copied into the
                // list.
                using (DataTable table = DBHelper.GetDataSet(safeSql))
                {
                    foreach (DataRow eachRow in table.Rows) 
                    {                    
                        PromotionSecondProductHalfPriceGroup promotionSecondProductHalfPriceGroup = new PromotionSecondProductHalfPriceGroup();
                        promotionSecondProductHalfPriceGroup.UId = (long)eachRow["uId"];
                        promotionSecondProductHalfPriceGroup.UserId = (long)eachRow["userId"];
                        promotionSecondProductHalfPriceGroup.PromotionRuleUId = (long)eachRow["promotionRuleUId"];
                        promotionSecondProductHalfPriceGroup.SecondProductDiscount = (decimal)(long)eachRow["secondProductDiscount"];                
                        promotionSecondProductHalfPriceGroups.Add(promotionSecondProductHalfPriceGroup);
                    }
                }
                return promotionSecondProductHalfPriceGroups;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
        }
        /// <summary>
        /// Same mapping and rules as the overload above, with the given parameters bound to the
        /// SQL; params allows zero parameters.
        /// </summary>
        private static IList<PromotionSecondProductHalfPriceGroup> GetPromotionSecondProductHalfPriceGroupsBySql(string sql, params SQLiteParameter[] paramValues)
        {
            IList<PromotionSecondProductHalfPriceGroup> promotionSecondProductHalfPriceGroups = new List<PromotionSecondProductHalfPriceGroup>();
            try
            {
                using (DataTable table = DBHelper.GetDataSet(sql, paramValues))
                {
                    foreach (DataRow eachRow in table.Rows) 
                    {                    
                        PromotionSecondProductHalfPriceGroup promotionSecondProductHalfPriceGroup = new PromotionSecondProductHalfPriceGroup();
                        promotionSecondProductHalfPriceGroup.UId = (long)eachRow["uId"];
                        promotionSecondProductHalfPriceGroup.UserId = (long)eachRow["userId"];
                        promotionSecondProductHalfPriceGroup.PromotionRuleUId = (long)eachRow["promotionRuleUId"];
                        promotionSecondProductHalfPriceGroup.SecondProductDiscount = (decimal)(long)eachRow["secondProductDiscount"];                
                        promotionSecondProductHalfPriceGroups.Add(promotionSecondProductHalfPriceGroup);
                    }
                }
                return promotionSecondProductHalfPriceGroups;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
        }
    }
}
