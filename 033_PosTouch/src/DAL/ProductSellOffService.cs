/*
 * Marks products as sold out (沽清) and clears those marks in the productSellOff table.
 * AddProductSellOff writes one row per distinct product uid with sellOff set to 1 through
 * DBHelper.ExecTSQL. RecoveryProductSellOff deletes the rows for the given uids, or every row when
 * the list is null. Both log errors, and neither rethrows a SQLite error.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.Linq;
using System.Text;

namespace PosTouch.DAL
{
    class ProductSellOffService
    {

        public static bool AddProductSellOff(List<long> sellOffProducts)
        {
            bool result = false;
            // REPLACE INTO replaces a row that conflicts on a unique key instead of failing, so
            // marking a product again does not raise an error.
            string insertSql = "Replace INTO productSellOff (productUId, sellOff) VALUES (@productUId, @sellOff)";

            Dictionary<long, string> dict = new Dictionary<long, string>();
            Dictionary<long, SQLiteParameter[]> paraDict = new Dictionary<long, SQLiteParameter[]>();

            try
            {
                foreach (var item in sellOffProducts)
                {
                    // The product uid is the dictionary key, so a uid listed twice gives one
                    // statement: [7, 7, 9] yields statements for 7 and 9 only.
                    if (!dict.ContainsKey(item))
                    {
                        dict.Add(item, insertSql);
                    }

                    SQLiteParameter[] parameters = new SQLiteParameter[]{
                        new SQLiteParameter("@productUId", item),
                        new SQLiteParameter("@sellOff", 1)
                    };

                    if (!paraDict.ContainsKey(item))
                    {
                        paraDict.Add(item, parameters);
                    }
  
                }

                result = DBHelper.ExecTSQL(dict, paraDict);
                
            }
            catch (SQLiteException exception)
            {
                // Constraint errors are dropped without a log, and any SQLiteException leaves
                // result false without a rethrow.
                if (exception.ErrorCode != (int)SQLiteErrorCode.Constraint)
                {
                    LoggerFactory.GetLogger().ErrorAsync("新增沽清商品失败：" + exception.ToString());
                }
            }
            catch (Exception exception)
            {
                LoggerFactory.GetLogger().ErrorAsync("新增沽清商品失败" + exception.ToString());
                throw exception;
            }
            return result;
        }

        /// <summary>
        /// 恢复销售
        /// </summary>
        public static void RecoveryProductSellOff(List<long> productUIds)
        {
            StringBuilder builder = new StringBuilder();
            builder.Append("DELETE FROM productSellOff");

            try
            {
                // Null means no filter, so the statement stays DELETE FROM productSellOff and
                // clears every sold-out mark.
                if(productUIds != null)
                {
                    builder.Append(" WHERE productUId IN (");
                    foreach (var item in productUIds)
                    {
                        builder.Append(item);
                        builder.Append(",");
                    }
                    // Trims the trailing comma: for [3, 8] the text becomes DELETE FROM
                    // productSellOff WHERE productUId IN (3,8).
                    builder.Length = builder.Length - 1;
                    builder.Append(")");
                }
                DBHelper.ExecuteCommand(builder.ToString());

            }catch(Exception ex)
            {
                // Errors are only logged, and the void return gives the caller no sign that the
                // delete failed.
                LoggerFactory.GetLogger().ErrorAsync($"清除沽清数据时异常：{ex.ToString()}");
            }


        }
    }
}
