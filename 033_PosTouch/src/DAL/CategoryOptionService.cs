/*
 * Stores, changes, removes and reads rows of the SQLite categoryOption table, each row keyed by
 * categoryId and filled from a CategoryOption object. Single-row writes build a named parameter
 * array and pass it to DBHelper.ExecuteCommand, reporting success when at least one row changes.
 * List writes collect one SQL text and one parameter array per categoryId into two dictionaries
 * and hand both to DBHelper.ExecTSQL in a single call. Reads go through DBHelper.GetReader and
 * turn each row into an object with dbReader. Failures are logged through LoggerFactory and
 * rethrown, except SQLite errors while listing every row, which return the rows read so far.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SQLite;
using System.Linq;

namespace PosTouch.DAL
{
    /// <summary>
    /// Holds no fields; each method builds its SQL text and parameters locally and leaves
    /// connections and execution to DBHelper.
    /// </summary>
    internal static class CategoryOptionService
    {
        /// <summary>
        /// Inserts one row and returns true only when ExecuteCommand reports a positive
        /// affected-row count; any exception is logged and passed on to the caller.
        /// </summary>
        internal static bool AddCategoryOption(CategoryOption categoryOption)
        {
            bool ret = false;

            // The two string parts join without a space, giving "...categoryOrder)VALUES (...",
            // which still parses because the closing parenthesis separates the tokens.
            string strSQL = "INSERT INTO categoryOption (categoryId, discount, eShopDisplayName, hideFromEShop, hideFromClient, categoryOrder)" +
                                "VALUES (@categoryId, @discount, @eShopDisplayName, @hideFromEShop, @hideFromClient, @categoryOrder)";
            try
            {
                // Values bind to the placeholders by name, so each name here must match the one in
                // strSQL exactly; the order of the array does not matter.
                SQLiteParameter[] parameters ={
                    new SQLiteParameter("@categoryId", categoryOption.CategoryId),
                    new SQLiteParameter("@discount", categoryOption.Discount),
                    new SQLiteParameter("@eShopDisplayName", categoryOption.EShopDisplayName),
                    new SQLiteParameter("@hideFromEShop", categoryOption.HideFromEShop),
                    new SQLiteParameter("@hideFromClient", categoryOption.HideFromClient),
                    new SQLiteParameter("@categoryOrder", categoryOption.CategoryOrder)
                };

                ret = DBHelper.ExecuteCommand(strSQL, parameters) > 0;
            }
            catch (Exception err)
            {
                // The result of ErrorAsync is not awaited; the exception is rethrown right after
                // the log call is started.
                LoggerFactory.GetLogger().ErrorAsync(err.ToString());
                throw err;
            }

            return ret;
        }

        /// <summary>
        /// 批处理增加分类
        /// </summary>
        /// <param name="categoryOptionList"></param>
        /// <returns></returns>
        internal static bool AddCategoryOptionList(List<CategoryOption> categoryOptionList)
        {
            bool ret = false;

            string strSQL = "INSERT INTO categoryOption (categoryId, discount, eShopDisplayName, hideFromEShop, hideFromClient, categoryOrder)" +
                                "VALUES (@categoryId, @discount, @eShopDisplayName, @hideFromEShop, @hideFromClient, @categoryOrder)";

            // Both dictionaries use categoryId as the key, so ExecTSQL can pair each SQL text with
            // its parameter array through the same key.
            Dictionary<long, string> transSqls = new Dictionary<long, string>();
            Dictionary<long, SQLiteParameter[]> transparameters = new Dictionary<long, SQLiteParameter[]>();
            try
            {
                long tmpid = 0;
                foreach (CategoryOption categoryOption in categoryOptionList)
                {
                    tmpid = categoryOption.CategoryId;

                    // Only the first option for each categoryId is kept: with two options both
                    // having categoryId 5, the second one's parameters are built but then skipped
                    // by the ContainsKey check below, so one insert is sent for id 5.
                    if (!transSqls.ContainsKey(tmpid))
                    {
                        transSqls.Add(tmpid, strSQL);
                    }

                    SQLiteParameter[] parameters ={
                        new SQLiteParameter("@categoryId", categoryOption.CategoryId),
                        new SQLiteParameter("@discount", categoryOption.Discount),
                        new SQLiteParameter("@eShopDisplayName", categoryOption.EShopDisplayName),
                        new SQLiteParameter("@hideFromEShop", categoryOption.HideFromEShop),
                        new SQLiteParameter("@hideFromClient", categoryOption.HideFromClient),
                        new SQLiteParameter("@categoryOrder", categoryOption.CategoryOrder)
                    };

                    if (!transparameters.ContainsKey(tmpid))
                    {
                        transparameters.Add(tmpid, parameters);
                    }
                }

                // The whole batch goes out in one call, and the boolean result comes straight from
                // ExecTSQL rather than from a row count.
                ret = DBHelper.ExecTSQL(transSqls, transparameters);
            }
            catch (Exception err)
            {
                LoggerFactory.GetLogger().ErrorAsync(err.ToString());
                throw err;
            }

            return ret;
        }


        //删除分类
        internal static bool DeleteCategoryOption(CategoryOption categoryOption)
        {
            // Only CategoryId is used; every other field of the passed option is ignored.
            return DeleteCategoryOptionByUId(categoryOption.CategoryId);
        }

        internal static bool DeleteCategoryOptionByUId(long uId)
        {
            bool ret = false;

            // Removes every row with the given categoryId; returns false when no row matched, and
            // that is not treated as an error.
            string strSQL = "DELETE from categoryOption WHERE categoryId = @categoryId";
            try
            {
                SQLiteParameter[] parameters = { 
                    new SQLiteParameter("@categoryId", uId),
                };

                ret = DBHelper.ExecuteCommand(strSQL, parameters) > 0;
            }
            catch (Exception err)
            {
                LoggerFactory.GetLogger().ErrorAsync(err.ToString());
                throw err;
            }

            return ret;
        }

        //更改分类
        internal static bool ModifyCategoryOption(CategoryOption categoryOption)
        {
            bool ret = false;

            // categoryId appears only in the WHERE clause, so an update cannot move an option to
            // another category; with no matching row it returns false and inserts nothing.
            string strSQL = "UPDATE categoryOption SET discount = @discount, " +
                                                        "eShopDisplayName = @eShopDisplayName, " +
                                                        "hideFromEShop = @hideFromEShop, " +
                                                        "hideFromClient = @hideFromClient, " +
                                                        "categoryOrder = @categoryOrder " +
                                                    "WHERE categoryId = @categoryId";

            try
            {
                SQLiteParameter[] parameters ={
                    new SQLiteParameter("@categoryId", categoryOption.CategoryId),
                    new SQLiteParameter("@discount", categoryOption.Discount),
                    new SQLiteParameter("@eShopDisplayName", categoryOption.EShopDisplayName),
                    new SQLiteParameter("@hideFromEShop", categoryOption.HideFromEShop),
                    new SQLiteParameter("@hideFromClient", categoryOption.HideFromClient),
                    new SQLiteParameter("@categoryOrder", categoryOption.CategoryOrder)
                };

                ret = DBHelper.ExecuteCommand(strSQL, parameters) > 0;
            }
            catch (Exception err)
            {
                LoggerFactory.GetLogger().ErrorAsync(err.ToString());
                throw err;
            }

            return ret;
        }

        /// <summary>
        /// 批处理修改Option
        /// </summary>
        /// <param name="categoryOptionList"></param>
        /// <returns></returns>
        internal static bool ModifyCategoryOptions(List<CategoryOption> categoryOptionList)
        {
            bool ret = false;

            string strSQL = "UPDATE categoryOption SET discount = @discount, " +
                                                       "eShopDisplayName = @eShopDisplayName, " +
                                                       "hideFromEShop = @hideFromEShop, " +
                                                       "hideFromClient = @hideFromClient, " +
                                                       "categoryOrder = @categoryOrder " +
                                                    "WHERE categoryId = @categoryId";

            // Keyed by categoryId as in AddCategoryOptionList, so a repeated id keeps only the
            // first option's values and later duplicates are not sent.
            Dictionary<long, string> transSqls = new Dictionary<long, string>();
            Dictionary<long, SQLiteParameter[]> transparameters = new Dictionary<long, SQLiteParameter[]>();
            try
            {
                long tmpid = 0;
                foreach (CategoryOption categoryOption in categoryOptionList)
                {
                    tmpid = categoryOption.CategoryId;

                    if (!transSqls.ContainsKey(tmpid))
                    {
                        transSqls.Add(tmpid, strSQL);
                    }

                    SQLiteParameter[] parameters ={
                        new SQLiteParameter("@categoryId", categoryOption.CategoryId),
                        new SQLiteParameter("@discount", categoryOption.Discount),
                        new SQLiteParameter("@eShopDisplayName", categoryOption.EShopDisplayName),
                        new SQLiteParameter("@hideFromEShop", categoryOption.HideFromEShop),
                        new SQLiteParameter("@hideFromClient", categoryOption.HideFromClient),
                        new SQLiteParameter("@categoryOrder", categoryOption.CategoryOrder)
                    };

                    if (!transparameters.ContainsKey(tmpid))
                    {
                        transparameters.Add(tmpid, parameters);
                    }

                }

                // ExecTSQL receives every collected statement at once; the method passes its
                // result on unchanged.
                ret = DBHelper.ExecTSQL(transSqls, transparameters);
            }
            catch (Exception err)
            {
                LoggerFactory.GetLogger().ErrorAsync(err.ToString());
                throw err;
            }

            return ret;
        }

        //获取所有的分类
        internal static List<CategoryOption> GetAllCategoryOptions()
        {
            // Starts empty, so an empty table gives an empty list rather than null.
            List<CategoryOption> retCategory = new List<CategoryOption>();

            string strSql = "SELECT * FROM categoryOption";

            try
            {
                using (DBThreadDataReader reader = DBHelper.GetReader(strSql))
                {
                    CategoryOption tmpGuest = null;
                    while (reader.Read())
                    {
                        tmpGuest = dbReader(reader);
                        retCategory.Add(tmpGuest);
                    }
                }
            }
            catch (SQLiteException err)
            {
                // A SQLiteException is logged but not rethrown, so the caller gets the list as
                // built up to the failure, possibly empty, with no sign that reading stopped
                // early.
                LoggerFactory.GetLogger().ErrorAsync("读取所有的分类Option异常：" + err.ToString());
            }
            catch (Exception err)
            {
                LoggerFactory.GetLogger().ErrorAsync("读取所有的分类Option异常(Ex)：" + err.ToString());
                // Any other exception is logged with a separate marker and rethrown.
                throw err;
            }
            return retCategory;
        }

        //获取记录信息
        internal static CategoryOption GetCategoryOptionByUId(long uId)
        {
            // Only the first matching row is mapped; further rows with the same categoryId would
            // be ignored.
            string strSql = "SELECT * FROM categoryOption WHERE categoryId = @categoryId";

            try
            {
                SQLiteParameter[] param ={
                    new SQLiteParameter("@categoryId", uId)
                };

                using (DBThreadDataReader reader = DBHelper.GetReader(strSql, param))
                {

                    // No matching row returns null, so callers must check for null before using
                    // the result.
                    if (!reader.Read())
                    {
                        return null;
                    }

                    // Returning inside the using block still disposes the reader after the row has
                    // been mapped.
                    return dbReader(reader);
                }
            }
            catch (Exception err)
            {
                LoggerFactory.GetLogger().ErrorAsync(err.ToString());
                throw err;
            }
        }

        //读取数据
        private static CategoryOption dbReader(DBThreadDataReader reader)
        {
            // A column holding NULL is skipped and leaves that property at whatever value the new
            // CategoryOption starts with.
            CategoryOption categoryOption = new CategoryOption();

            if (((DbDataReader)reader)["categoryId"] != DBNull.Value)
            {
                // Unboxing with (long) succeeds only when the provider hands the value back boxed
                // as a long; a value boxed as any other type throws InvalidCastException.
                categoryOption.CategoryId = (long)((DbDataReader)reader)["categoryId"];
            }

            if (((DbDataReader)reader)["discount"] != DBNull.Value)
            {
                // The cast to double? needs a boxed double; a whole number read back as a long
                // would throw instead of being converted.
                categoryOption.Discount = (double?)((DbDataReader)reader)["discount"];
            }

            if (((DbDataReader)reader)["eShopDisplayName"] != DBNull.Value)
            {
                categoryOption.EShopDisplayName = (String)((DbDataReader)reader)["eShopDisplayName"];
            }

            if (((DbDataReader)reader)["hideFromEShop"] != DBNull.Value)
            {
                categoryOption.HideFromEShop = (long)((DbDataReader)reader)["hideFromEShop"];
            }

            if (((DbDataReader)reader)["hideFromClient"] != DBNull.Value)
            {
                // Unlike the casts around it, Convert.ToInt32 accepts any convertible numeric
                // value, and it throws OverflowException when the stored value is outside the
                // Int32 range.
                categoryOption.HideFromClient = Convert.ToInt32(((DbDataReader)reader)["hideFromClient"]);
            }

            if (((DbDataReader)reader)["categoryOrder"] != DBNull.Value)
            {
                categoryOption.CategoryOrder = (long)((DbDataReader)reader)["categoryOrder"];
            }

            return categoryOption;
        }
    }
}
