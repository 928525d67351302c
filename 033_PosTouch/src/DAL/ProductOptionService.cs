/*
 * Maps ProductOption objects to and from rows of the SQLite productOption table through DBHelper,
 * using named SQLiteParameter values rather than text built into the SQL. Single-row writes go
 * through ExecuteCommand, and their result is true only when it returns a positive number. List
 * writes build two dictionaries under a shared running index and pass both to ExecTSQL in one
 * call. Single lookups read one row through a DBThreadDataReader mapped by Reader, while list
 * queries fill a DataTable and map each row inline with the same NULL checks. Deletes, updates and
 * lookups all match rows on productUId, and every catch block logs through LoggerFactory and then
 * rethrows.
 */
using System;
using System.Data;
using System.Data.SQLite;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using System.Collections.Generic;

namespace PosTouch.DAL
{
    /// <summary>
    /// Stateless static helper: nothing is shared between calls, and each method builds its own SQL
    /// text and parameters.
    /// </summary>
    internal static class ProductOptionService
    {
        /// <summary>
        /// 新增ProductOption
        /// </summary>
        internal static bool AddProductOption(ProductOption productOption)
        {
            bool tag = false;
            // Each parameter name in VALUES must match a name in the SQLiteParameter array below,
            // or that column would get no value.
            string safeSql = @"INSERT INTO productOption (productUId, userId, eShopDisplayName, productOrder, hideFromEShop, eShopSellPrice)VALUES (@productUId, @userId, @eShopDisplayName, @productOrder, @hideFromEShop, @eShopSellPrice)";

            try
            {
                // All six columns are always sent, including productUId, so the row's key comes
                // from the caller's object, not from the database.
                SQLiteParameter[] paramValues = {
												new SQLiteParameter("@productUId", productOption.ProductUId),
 
												new SQLiteParameter("@userId", productOption.UserId),
 
												new SQLiteParameter("@eShopDisplayName", productOption.EShopDisplayName),
 
												new SQLiteParameter("@productOrder", productOption.ProductOrder),
 
												new SQLiteParameter("@hideFromEShop", productOption.HideFromEShop),
 
												new SQLiteParameter("@eShopSellPrice", productOption.EShopSellPrice),
                                            };
                // tag becomes true only when ExecuteCommand returns a count above zero; zero
                // leaves it false.
                tag = DBHelper.ExecuteCommand(safeSql, paramValues) > 0;
            }
            catch (Exception ex)
            {
                // The message is logged and the same exception is rethrown, so a failed insert
                // never reaches the return of false below.
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync(ex.Message);
                throw ex;
            }

            return tag;
        }

        /// <summary>
        /// 插入列表
        /// </summary>
        internal static bool AddProductOptionList(List<ProductOption> productOptionList)
        {
            bool tag = false;
            string safeSql = @"INSERT INTO productOption (productUId, userId, eShopDisplayName, productOrder, hideFromEShop, eShopSellPrice)VALUES (@productUId, @userId, @eShopDisplayName, @productOrder, @hideFromEShop, @eShopSellPrice)";
            // The SQL text and its parameters are kept in two dictionaries that share keys, so
            // ExecTSQL can pair each statement with its values by key.
            Dictionary<long, string> safeSqlList = new Dictionary<long, string>();
            Dictionary<long, SQLiteParameter[]> listParamValues = new Dictionary<long, SQLiteParameter[]>();

            try
            {
                // i starts at 0 and is raised before use, so keys run from 1 to the list count;
                // for a list of three options both dictionaries get keys 1, 2 and 3.
                long i = 0;
                foreach (ProductOption productOption in productOptionList)
                {
                    i++;
                    // Because i rises on every pass, each key is new and both ContainsKey checks
                    // always pass, so every item in the list is added.
                    if (!safeSqlList.ContainsKey(i))
                    {
                        safeSqlList.Add(i, safeSql);
                    }

                    SQLiteParameter[] paramValues = {
												new SQLiteParameter("@productUId", productOption.ProductUId),
 
												new SQLiteParameter("@userId", productOption.UserId),
 
												new SQLiteParameter("@eShopDisplayName", productOption.EShopDisplayName),
 
												new SQLiteParameter("@productOrder", productOption.ProductOrder),
 
												new SQLiteParameter("@hideFromEShop", productOption.HideFromEShop),
 
												new SQLiteParameter("@eShopSellPrice", productOption.EShopSellPrice),
                                            };

                    if (!listParamValues.ContainsKey(i))
                    {
                        listParamValues.Add(i, paramValues);
                    }
                }

                // One call carries all statements, with the same INSERT text under every key and
                // each item's own parameter array under that key; an empty list passes two empty
                // dictionaries.
                tag = DBHelper.ExecTSQL<long>(safeSqlList, listParamValues);
            }
            catch (Exception ex)
            {
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }

            return tag;
        }

        /// <summary>
        /// 删除
        /// </summary>
        internal static bool DeleteProductOption(ProductOption productOption)
        {
            // Only ProductUId is taken from the object, so the other fields play no part in which
            // rows are removed.
            return DeleteProductOptionById(productOption.ProductUId);
        }

        /// <summary>
        /// 删除
        /// </summary>
        internal static bool DeleteProductOptionById(long id)
        {
            bool tag = false;
            // Every row with this productUId matches, so more than one row could be deleted if the
            // key repeats.
            string safeSql = @"DELETE from productOption WHERE productUId = @productUId";

            try
            {
                SQLiteParameter[] paramValues = {
                                                    new SQLiteParameter("@productUId", id)
                                                };
                // Returns false when ExecuteCommand reports zero, as when no row has this
                // productUId.
                tag = DBHelper.ExecuteCommand(safeSql, paramValues) > 0;
            }
            catch (Exception ex)
            {
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }

            return tag;
        }

        /// <summary>
        /// 修改
        /// </summary>
        internal static bool ModifyProductOption(ProductOption productOption)
        {
            bool tag = false;
			// productUId appears only in WHERE, so it selects the row and is never changed; every
			// other column is overwritten, including with values the caller left unset.
			string safeSql = @"UPDATE productOption SET userId = @userId, eShopDisplayName = @eShopDisplayName, productOrder = @productOrder, hideFromEShop = @hideFromEShop, eShopSellPrice = @eShopSellPrice WHERE productUId = @productUId";

			try
			{
				SQLiteParameter[] paramValues = {
												new SQLiteParameter("@productUId", productOption.ProductUId),
 
												new SQLiteParameter("@userId", productOption.UserId),
 
												new SQLiteParameter("@eShopDisplayName", productOption.EShopDisplayName),
 
												new SQLiteParameter("@productOrder", productOption.ProductOrder),
 
												new SQLiteParameter("@hideFromEShop", productOption.HideFromEShop),
 
												new SQLiteParameter("@eShopSellPrice", productOption.EShopSellPrice),
                                            };
				// A false result here means ExecuteCommand returned zero, such as when no stored
				// row matches the ProductUId.
				tag = DBHelper.ExecuteCommand(safeSql, paramValues) > 0;
			}
			catch (Exception ex)
			{
				PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
				throw ex;
			}

            return tag;
        }

        /// <summary>
        /// 批量修改
        /// </summary>
        internal static bool ModifyProductOptions(List<ProductOption> productOptionList)
        {
            bool tag = false;
            // Same UPDATE as ModifyProductOption, repeated under a new key for each item in the
            // list.
            string safeSql = @"UPDATE productOption SET userId = @userId, eShopDisplayName = @eShopDisplayName, productOrder = @productOrder, hideFromEShop = @hideFromEShop, eShopSellPrice = @eShopSellPrice WHERE productUId = @productUId";
            Dictionary<long, string> safeSqlList = new Dictionary<long, string>();
            Dictionary<long, SQLiteParameter[]> listParamValues = new Dictionary<long, SQLiteParameter[]>();

            try
            {
                long i = 0;
                foreach (ProductOption productOption in productOptionList)
                {
                    i++;
                    if (!safeSqlList.ContainsKey(i))
                    {
                        safeSqlList.Add(i, safeSql);
                    }

                    SQLiteParameter[] paramValues = {
												new SQLiteParameter("@productUId", productOption.ProductUId),
 
												new SQLiteParameter("@userId", productOption.UserId),
 
												new SQLiteParameter("@eShopDisplayName", productOption.EShopDisplayName),
 
												new SQLiteParameter("@productOrder", productOption.ProductOrder),
 
												new SQLiteParameter("@hideFromEShop", productOption.HideFromEShop),
 
												new SQLiteParameter("@eShopSellPrice", productOption.EShopSellPrice),
                                            };

                    if (!listParamValues.ContainsKey(i))
                    {
                        listParamValues.Add(i, paramValues);
                    }
                }

                // The keys 1..n built above tie each copy of the UPDATE text to the parameters of
                // the item at that position.
                tag = DBHelper.ExecTSQL<long>(safeSqlList, listParamValues);
            }
            catch (Exception ex)
            {
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }

            return tag;
        }

        /// <summary>
        /// 获取全部List
        /// </summary> 
        internal static IList<ProductOption> GetAllProductOptions()
        {
            // No WHERE or ORDER BY, so every row is returned in whatever order SQLite yields them.
            string safeSql = "SELECT * FROM productOption";
            return GetProductOptionsBySql(safeSql);
        }

        /// <summary>
        /// 根据id获取
        /// </summary>
        internal static ProductOption GetProductOptionById(long id)
        {
			// Looks up by productUId and maps through Reader rather than through a DataTable.
			string safeSql = "SELECT * FROM productOption WHERE productUId = @productUId";

			try
			{
				using (DBThreadDataReader reader = DBHelper.GetReader(safeSql, new SQLiteParameter("@productUId", id)))
				{
  
                    // Only the first row is read; if several rows share the id, the rest are
                    // ignored.
                    if (reader.Read())
                    {
                        return Reader(reader);
                    }
                    
                    // No matching row gives null rather than an exception, so callers must check
                    // for it.
                    return null;
				}
			}
			catch (Exception ex)
			{
				PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
				throw ex;
			}
        }

        /// <summary>
        /// 读取
        /// </summary>
        private static ProductOption Reader(DBThreadDataReader reader)
        {
            // A fresh object per row, so any column that is NULL keeps whatever default the
            // ProductOption type gives it.
            ProductOption productOption = new ProductOption();
                     
            // Each column is compared with DBNull.Value before casting, because a direct cast of
            // DBNull to long or string would throw.
            if (DBNull.Value != reader["productUId"])
            {
                productOption.ProductUId = (long)reader["productUId"];
            }

            if (DBNull.Value != reader["userId"])
            {
                productOption.UserId = (long)reader["userId"];
            }

            if (DBNull.Value != reader["eShopDisplayName"])
            {
                productOption.EShopDisplayName = (string)reader["eShopDisplayName"];
            }

            if (DBNull.Value != reader["productOrder"])
            {
                // A direct cast from object only works if the boxed value is exactly an int; other
                // boxed types throw InvalidCastException.
                productOption.ProductOrder = (int?)reader["productOrder"];
            }

            if (DBNull.Value != reader["hideFromEShop"])
            {
                productOption.HideFromEShop = (int?)reader["hideFromEShop"];
            }

            if (DBNull.Value != reader["eShopSellPrice"])
            {
                // Convert.ToDecimal accepts any numeric type the column yields, so for example a
                // stored 12.5 becomes 12.5m.
                productOption.EShopSellPrice = Convert.ToDecimal(reader["eShopSellPrice"]);
            }
            return productOption;
        }

        /// <summary>
        /// Each column is copied only when it is not NULL, as in Reader.
        /// </summary>
        private static IList<ProductOption> GetProductOptionsBySql(string safeSql)
        {
            // Starts empty, so a query with no rows returns an empty list, not null.
            List<ProductOption> productOptions = new List<ProductOption>();

            try
            {
                // The DataTable is disposed once the loop ends, after all rows have been copied
                // into new ProductOption objects.
                using (DataTable dataTable = DBHelper.GetDataSet(safeSql))
                {
                    foreach (DataRow dr in dataTable.Rows)
                    {
                        ProductOption productOption = new ProductOption();
                                    
                        if (DBNull.Value != dr["productUId"]) productOption.ProductUId = (long)dr["productUId"];
                        if (DBNull.Value != dr["userId"]) productOption.UserId = (long)dr["userId"];
                        if (DBNull.Value != dr["eShopDisplayName"]) productOption.EShopDisplayName = (string)dr["eShopDisplayName"];
                        if (DBNull.Value != dr["productOrder"]) productOption.ProductOrder = (int?)dr["productOrder"];
                        if (DBNull.Value != dr["hideFromEShop"]) productOption.HideFromEShop = (int?)dr["hideFromEShop"];
                        if (DBNull.Value != dr["eShopSellPrice"]) productOption.EShopSellPrice = Convert.ToDecimal(dr["eShopSellPrice"]);
                        productOptions.Add(productOption);
                    }
                }
                // The list is returned only after every row has been mapped; any cast failure goes
                // to the catch block and is rethrown.
                return productOptions;
            }
            catch (Exception ex)
            {
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
        }

        private static IList<ProductOption> GetProductOptionsBySql(string sql, params SQLiteParameter[] paramValues)
        {
            List<ProductOption> productOptions = new List<ProductOption>();

            try
            {
                using (DataTable dataTable = DBHelper.GetDataSet(sql, paramValues))
                {
                    foreach (DataRow dr in dataTable.Rows)
                    {
                        ProductOption productOption = new ProductOption();
                                    
                        if (DBNull.Value != dr["productUId"]) productOption.ProductUId = (long)dr["productUId"];
                        if (DBNull.Value != dr["userId"]) productOption.UserId = (long)dr["userId"];
                        if (DBNull.Value != dr["eShopDisplayName"]) productOption.EShopDisplayName = (string)dr["eShopDisplayName"];
                        if (DBNull.Value != dr["productOrder"]) productOption.ProductOrder = (int?)dr["productOrder"];
                        if (DBNull.Value != dr["hideFromEShop"]) productOption.HideFromEShop = (int?)dr["hideFromEShop"];
                        if (DBNull.Value != dr["eShopSellPrice"]) productOption.EShopSellPrice = Convert.ToDecimal(dr["eShopSellPrice"]);
                        productOptions.Add(productOption);
                    }
                }
                return productOptions;
            }
            catch (Exception ex)
            {
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
        }
    }
}
