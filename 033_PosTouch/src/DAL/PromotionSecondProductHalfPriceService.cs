/*
 * Saves and loads rows of the SQLite table promotionSecondProductHalfPrice, each holding a
 * productUId and a groupUId next to its promotionRuleUId, mapped to
 * PromotionSecondProductHalfPrice objects. Single-row inserts, updates and deletes go through
 * DBHelper.ExecuteCommand and succeed when it reports more than zero affected rows. List writes
 * gather one SQL text and one parameter array per distinct UId into two dictionaries and send them
 * together to DBHelper.ExecTSQL. Reads use DBHelper.GetReader for one row or DBHelper.GetDataSet
 * for many, skip NULL columns, and convert groupUId more loosely than the other columns. Each
 * database method logs the exception text and rethrows it.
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
    /// Has no fields; each method builds its own SQL and parameters, so calls do not depend on one
    /// another or on any order.
    /// </summary>
    internal static class PromotionSecondProductHalfPriceService
    {
         /// <summary>
         /// Inserts one row from the object's five properties and returns true only when
         /// ExecuteCommand reports at least one affected row; database errors surface as exceptions
         /// after logging.
         /// </summary>
         internal static bool AddPromotionSecondProductHalfPrice(PromotionSecondProductHalfPrice promotionSecondProductHalfPrice)
        {
            bool flag = false;
            // The literals join with no space before VALUES, which is valid right after the
            // closing parenthesis of the column list.
            const string sql = "INSERT INTO promotionSecondProductHalfPrice (uId, userId, promotionRuleUId, productUId, groupUId)" +
            "VALUES (@uId, @userId, @promotionRuleUId, @productUId, @groupUId)";
            try
            {
                // Parameters are bound by name, so their order in the array does not matter as
                // long as each name matches a placeholder in the SQL.
                SQLiteParameter[] paramValues ={
                                               new SQLiteParameter("@uId", promotionSecondProductHalfPrice.UId), 											   
                                               new SQLiteParameter("@userId", promotionSecondProductHalfPrice.UserId), 											   
                                               new SQLiteParameter("@promotionRuleUId", promotionSecondProductHalfPrice.PromotionRuleUId), 											   
                                               new SQLiteParameter("@productUId", promotionSecondProductHalfPrice.ProductUId), 											   
                                               new SQLiteParameter("@groupUId", promotionSecondProductHalfPrice.GroupUId)                        
                                               };
                flag = DBHelper.ExecuteCommand(sql,paramValues) > 0;
            }
            catch (Exception ex)
            {
                // Logs the full exception text, then rethrows so the caller sees the failure; the
                // return value is not reached in that case.
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
            return flag;
        }
        /// <summary>
        /// Inserts many rows with one DBHelper.ExecTSQL call. The INSERT text and the parameter
        /// array for each item are stored under its UId in two dictionaries that ExecTSQL pairs by
        /// key. Example: UIds 4, 5, 4 produce entries for 4 and 5 only, and the later item with UId
        /// 4 is ignored because the first one seen is kept.
        /// </summary>
        internal static bool AddPromotionSecondProductHalfPriceList(List<PromotionSecondProductHalfPrice> promotionSecondProductHalfPriceList)
        {
            bool flag = false;
            const string addSql = "INSERT INTO promotionSecondProductHalfPrice (uId, userId, promotionRuleUId, productUId, groupUId)" +
            "VALUES (@uId, @userId, @promotionRuleUId, @productUId, @groupUId)";
            // Every entry carries the same INSERT text; the UId key only ties it to the matching
            // parameter array.
            Dictionary<long, string> listSql = new Dictionary<long, string>();
            Dictionary<long, SQLiteParameter[]> paramValuesByID = new Dictionary<long, SQLiteParameter[]>();
            try
            {
                long id = 0;
                foreach (PromotionSecondProductHalfPrice promotionSecondProductHalfPrice in promotionSecondProductHalfPriceList)
                {
                    id = promotionSecondProductHalfPrice.UId;
                    if (!listSql.ContainsKey(id))
                    {
                        // Guarded by ContainsKey because Dictionary.Add throws on a key that is
                        // already present.
                        listSql.Add(id, addSql);
                    }
                    // Built for every item, including one whose UId is already taken; that array
                    // is then dropped by the check below.
                    SQLiteParameter[] paramValues ={
                                               new SQLiteParameter("@uId", promotionSecondProductHalfPrice.UId), 
                                               new SQLiteParameter("@userId", promotionSecondProductHalfPrice.UserId), 
                                               new SQLiteParameter("@promotionRuleUId", promotionSecondProductHalfPrice.PromotionRuleUId), 
                                               new SQLiteParameter("@productUId", promotionSecondProductHalfPrice.ProductUId), 
                                               new SQLiteParameter("@groupUId", promotionSecondProductHalfPrice.GroupUId)                        
                                               };
                    // Both dictionaries get the same key in the same pass, so their key sets
                    // always match.
                    if (!paramValuesByID.ContainsKey(id))
                    {
                        paramValuesByID.Add(id, paramValues);
                    }
                }
                // The result comes from ExecTSQL for the whole batch; no per-row affected count is
                // checked here.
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
        /// Deletes by the object's UId only; a null argument throws before any SQL is built.
        /// </summary>
        internal static bool DeletePromotionSecondProductHalfPrice(PromotionSecondProductHalfPrice promotionSecondProductHalfPrice)
        {
            return DeletePromotionSecondProductHalfPriceByUId(promotionSecondProductHalfPrice.UId);
        }
        /// <summary>
        /// Returns true when at least one row with that UId was removed, and false when none
        /// matched.
        /// </summary>
        internal static bool DeletePromotionSecondProductHalfPriceByUId(long uId)
        {
            bool flag = false;
            string sql = "DELETE from promotionSecondProductHalfPrice WHERE UId = @UId" ;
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
        /// Replaces userId, promotionRuleUId, productUId and groupUId on the row whose uId matches.
        /// The uId only selects the row and is never changed. With no matching row nothing is
        /// written and false is returned; no row is inserted.
        /// </summary>
        internal static bool ModifyPromotionSecondProductHalfPrice(PromotionSecondProductHalfPrice promotionSecondProductHalfPrice)
        {
            bool flag = false;
            const string sql = "UPDATE promotionSecondProductHalfPrice SET userId = @userId, promotionRuleUId = @promotionRuleUId, productUId = @productUId, groupUId = @groupUId WHERE uId = @uId";
            try
            {
                SQLiteParameter[] paramValues ={
                                               new SQLiteParameter("@uId", promotionSecondProductHalfPrice.UId), 											   
                                               new SQLiteParameter("@userId", promotionSecondProductHalfPrice.UserId), 											   
                                               new SQLiteParameter("@promotionRuleUId", promotionSecondProductHalfPrice.PromotionRuleUId), 											   
                                               new SQLiteParameter("@productUId", promotionSecondProductHalfPrice.ProductUId), 											   
                                               new SQLiteParameter("@groupUId", promotionSecondProductHalfPrice.GroupUId)                        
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
        /// Batched update using the same per-UId dictionaries as
        /// AddPromotionSecondProductHalfPriceList; a UId that repeats keeps the first item's
        /// values.
        /// </summary>
        internal static bool ModifyPromotionSecondProductHalfPrices(List<PromotionSecondProductHalfPrice> promotionSecondProductHalfPriceList)
        {
            bool flag = false;
            const string sql = "UPDATE promotionSecondProductHalfPrice SET userId = @userId, promotionRuleUId = @promotionRuleUId, productUId = @productUId, groupUId = @groupUId WHERE uId = @uId";
            Dictionary<long, string> listSql = new Dictionary<long, string>();
            Dictionary<long, SQLiteParameter[]> paramValuesByID = new Dictionary<long, SQLiteParameter[]>();
            try
            {
                long id = 0;
                foreach (PromotionSecondProductHalfPrice promotionSecondProductHalfPrice in promotionSecondProductHalfPriceList)
                {
                    id = promotionSecondProductHalfPrice.UId;
                    if (!listSql.ContainsKey(id))
                    {
                        listSql.Add(id, sql);
                    }
                    SQLiteParameter[] paramValues ={
                                               new SQLiteParameter("@uId", promotionSecondProductHalfPrice.UId), 
                                               new SQLiteParameter("@userId", promotionSecondProductHalfPrice.UserId), 
                                               new SQLiteParameter("@promotionRuleUId", promotionSecondProductHalfPrice.PromotionRuleUId), 
                                               new SQLiteParameter("@productUId", promotionSecondProductHalfPrice.ProductUId), 
                                               new SQLiteParameter("@groupUId", promotionSecondProductHalfPrice.GroupUId)                        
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
        /// Returns every row with no filter through the parameterless overload; an empty table
        /// yields an empty list.
        /// </summary>
        internal static IList<PromotionSecondProductHalfPrice> GetAllPromotionSecondProductHalfPrices()
        {
            return GetPromotionSecondProductHalfPricesBySql("SELECT * FROM promotionSecondProductHalfPrice");
        }
        /// <summary>
        /// Maps only the first row the reader returns, or returns null when there is none; the
        /// using block disposes the reader whether a row was found or not.
        /// </summary>
        internal static PromotionSecondProductHalfPrice GetPromotionSecondProductHalfPriceByUId(long uId)
        {
            string sql = "SELECT * FROM promotionSecondProductHalfPrice WHERE UId = @UId";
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
        /// Maps the reader's current row; a NULL column leaves that property at its default. uId,
        /// userId, promotionRuleUId and productUId are unboxed, so each must come back as a long,
        /// or InvalidCastException follows. groupUId goes through Convert.ToInt64, which also
        /// accepts other numeric types or a numeric string: a stored 3 read as int, or the text
        /// "3", both become 3L.
        /// </summary>
        private static PromotionSecondProductHalfPrice Reader(DBThreadDataReader reader)
        {
            PromotionSecondProductHalfPrice promotionSecondProductHalfPrice = new PromotionSecondProductHalfPrice();
            if (DBNull.Value != reader["uId"]){promotionSecondProductHalfPrice.UId = (long)reader["uId"];};            
			if (DBNull.Value != reader["userId"]){promotionSecondProductHalfPrice.UserId = (long)reader["userId"];};            
			if (DBNull.Value != reader["promotionRuleUId"]){promotionSecondProductHalfPrice.PromotionRuleUId = (long)reader["promotionRuleUId"];};            
			if (DBNull.Value != reader["productUId"]){promotionSecondProductHalfPrice.ProductUId = (long)reader["productUId"];};            
			// The DBNull check is needed here too, because Convert.ToInt64 throws on DBNull.Value
			// rather than returning zero.
			if (DBNull.Value != reader["groupUId"]){promotionSecondProductHalfPrice.GroupUId = Convert.ToInt64(reader["groupUId"]);};            
			return promotionSecondProductHalfPrice;
        }
        /// <summary>
        /// Runs the given SQL with no parameters and maps each DataRow in table order, using the
        /// same NULL checks and conversions as Reader. Any cast failure is logged and rethrown by
        /// the catch below.
        /// </summary>
        private static IList<PromotionSecondProductHalfPrice> GetPromotionSecondProductHalfPricesBySql(string safeSql)
        {
            IList<PromotionSecondProductHalfPrice> promotionSecondProductHalfPrices = new List<PromotionSecondProductHalfPrice>();
            try
            {
                // The DataTable is disposed when the using block ends, after every row has been
                // copied into the list.
                using (DataTable table = DBHelper.GetDataSet(safeSql))
                {
                    foreach (DataRow eachRow in table.Rows) 
                    {                    
                       PromotionSecondProductHalfPrice promotionSecondProductHalfPrice = new PromotionSecondProductHalfPrice();
                if (DBNull.Value != eachRow["uId"]){promotionSecondProductHalfPrice.UId = (long)eachRow["uId"];};                
				if (DBNull.Value != eachRow["userId"]){promotionSecondProductHalfPrice.UserId = (long)eachRow["userId"];};                
				if (DBNull.Value != eachRow["promotionRuleUId"]){promotionSecondProductHalfPrice.PromotionRuleUId = (long)eachRow["promotionRuleUId"];};                
				if (DBNull.Value != eachRow["productUId"]){promotionSecondProductHalfPrice.ProductUId = (long)eachRow["productUId"];};                
				// Convert.ToInt64 accepts any numeric or numeric-text groupUId, while the four
				// columns above must already be boxed as long.
				if (DBNull.Value != eachRow["groupUId"]){promotionSecondProductHalfPrice.GroupUId = Convert.ToInt64(eachRow["groupUId"]);};                
        
                        promotionSecondProductHalfPrices.Add(promotionSecondProductHalfPrice);
                    }
                }
                return promotionSecondProductHalfPrices;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
        }
        /// <summary>
        /// Same mapping as the overload above, with the given parameters bound to the SQL; params
        /// allows passing none.
        /// </summary>
        private static IList<PromotionSecondProductHalfPrice> GetPromotionSecondProductHalfPricesBySql(string sql, params SQLiteParameter[] paramValues)
        {
            IList<PromotionSecondProductHalfPrice> promotionSecondProductHalfPrices = new List<PromotionSecondProductHalfPrice>();
            try
            {
                using (DataTable table = DBHelper.GetDataSet(sql, paramValues))
                {
                    foreach (DataRow eachRow in table.Rows) 
                    {                    
                       PromotionSecondProductHalfPrice promotionSecondProductHalfPrice = new PromotionSecondProductHalfPrice();
                if (DBNull.Value != eachRow["uId"]){promotionSecondProductHalfPrice.UId = (long)eachRow["uId"];};                
				if (DBNull.Value != eachRow["userId"]){promotionSecondProductHalfPrice.UserId = (long)eachRow["userId"];};                
				if (DBNull.Value != eachRow["promotionRuleUId"]){promotionSecondProductHalfPrice.PromotionRuleUId = (long)eachRow["promotionRuleUId"];};                
				if (DBNull.Value != eachRow["productUId"]){promotionSecondProductHalfPrice.ProductUId = (long)eachRow["productUId"];};                
				if (DBNull.Value != eachRow["groupUId"]){promotionSecondProductHalfPrice.GroupUId = Convert.ToInt64(eachRow["groupUId"]);};                
        
                        // A row is added even when all of its columns were NULL; it then carries
                        // only default property values.
                        promotionSecondProductHalfPrices.Add(promotionSecondProductHalfPrice);
                    }
                }
                return promotionSecondProductHalfPrices;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
        }
    }
}
