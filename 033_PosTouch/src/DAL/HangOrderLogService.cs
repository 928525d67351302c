/*
 * Records quantity changes on hangOrder records in the hangOrderLog table and sums them back up
 * per order item, optionally from the hangOrderLog_bak table. Insert binds every field of a log
 * entry as a parameter and reports whether a row was written. Get builds its SQL text step by step
 * and joins the product table to get item names. Both public methods handle errors the same way: a
 * SQLiteException is logged and turned into the default result (false or an empty list), while any
 * other exception goes back to the caller. dbReader maps one raw log row to the entity and leaves
 * NULL columns at their defaults.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SQLite;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;

namespace PosTouch.DAL
{
   internal class HangOrderLogService
    {
       /// <summary>
       /// Returns true only when ExecuteCommand reports at least one affected row. A logged SQLite
       /// failure also leaves the result false, so the return value alone does not tell a failed
       /// write from one that wrote nothing.
       /// </summary>
       public bool Insert(HangOrderLog hangOrderLog)
       {
           bool result = false;
           string sql = "INSERT INTO hangOrderLog(hangOrderUId,hangOrderItemUId,hangOrderMarkNO,changeValue,changeText,operType,operCashierUId,createTime,productUid) VALUES(@hangOrderUId,@hangOrderItemUId,@hangOrderMarkNO,@changeValue,@changeText,@operType,@operCashierUId,@createTime,@productUid)";
           try
           {
               SQLiteParameter[] sqlParameters = { 
                                                   new SQLiteParameter("@hangOrderUId", hangOrderLog.hangOrderUId),
                                                   new SQLiteParameter("@hangOrderItemUId", hangOrderLog.hangOrderItemUId),
                                                   new SQLiteParameter("@hangOrderMarkNO", hangOrderLog.hangOrderMarkNO),
                                                   new SQLiteParameter("@changeValue", hangOrderLog.changeValue),
                                                   new SQLiteParameter("@changeText", hangOrderLog.changeText),
                                                   new SQLiteParameter("@operType", hangOrderLog.operType),
                                                   new SQLiteParameter("@operCashierUId", hangOrderLog.operCashierUId),
                                                   new SQLiteParameter("@createTime", hangOrderLog.createTime),
                                                   new SQLiteParameter("@productUid", hangOrderLog.productUid),
                                               };
               result = DBHelper.ExecuteCommand(sql, sqlParameters) > 0;
           }
           catch (SQLiteException sqlException)
           {
               // The log call is not awaited, so the method returns false straight after handing
               // off the message.
               LoggerFactory.GetLogger().ErrorAsync(sqlException.ToString());
           }
           catch (Exception ex)
           {
               throw ex;
           }

           return result;
       }


       /// <summary>
       /// 查询出集个挂单中，所有操作的状态
       /// </summary>
       /// <param name="markNOs"></param>
       /// <param name="operType">1新增数量，2取消数量</param>
       /// <param name="dataFromBak">是否从【挂单日志备份】表读取历史数据</param>
       /// <returns></returns>
       public List<V_Item> Get(List<long> markNOs, int operType, bool dataFromBak)
       {
           List<V_Item> result = new List<V_Item>();

           // Both table variants use the same select list, so the query differs only in the FROM
           // table. The result sums changeValue for each order item.
           StringBuilder strSQL = new StringBuilder("SELECT p.name, sum(changeValue) as changeValue FROM hangOrderLog h ");

           if (dataFromBak)
           {//如果传入了“dataFromBak”参数且值为true，则读取【hangOrderLog_bak】
               strSQL = new StringBuilder("SELECT p.name, sum(changeValue) as changeValue FROM hangOrderLog_bak h ");
           }

           strSQL.Append("INNER JOIN product p ON h.productUid = p.uId ");
           // Only operType goes through a parameter. The mark numbers are longs written straight
           // into the text, so each one appears as a plain number.
           strSQL.Append(" WHERE operType = @operType AND ");
           // A single mark number uses equality and several build an IN list. For [5, 7] the loop
           // appends "5," and "7,", giving "(5,7,", and trimming the last character then appending
           // ")" yields "IN (5,7)".
           if (markNOs.Count == 1)
           {
               strSQL.Append("hangOrderMarkNO = ");
               strSQL.Append(markNOs[0].ToString());
           }
           else
           {
               strSQL.Append("hangOrderMarkNO IN (");
               foreach (long mark in markNOs)
               {
                   strSQL.Append(mark.ToString());
                   strSQL.Append(",");
               }
               strSQL.Length -= 1;//长度减一，即去除末尾的“,”
               strSQL.Append(")");
           }
           // Grouping by hangOrderItemUId gives one row per order item, with the name taken from
           // the joined product row. sum(changeValue) totals all matching log entries, so entries
           // of 2 and 1 for the same item give 3.
           strSQL.Append(" GROUP BY h.hangOrderItemUId");
           try
           {
               SQLiteParameter[] sqlParameters = { 
                            new SQLiteParameter("@operType",operType),
                            };

               using (DBThreadDataReader reader = DBHelper.GetReader(strSQL.ToString(), sqlParameters))
               {
                   V_Item hangOrderLog = null;
                   while (reader.Read())
                   {
                       hangOrderLog = new V_Item();
                       // Key holds the product name and Value holds the text form of the sum. A
                       // NULL in either column leaves that property at its default.
                       if (DBNull.Value != reader["name"])
                       {
                           hangOrderLog.Key = reader["name"].ToString();
                       }
                       if (DBNull.Value != reader["changeValue"])
                       {
                           hangOrderLog.Value = reader["changeValue"].ToString();
                       }

                       result.Add(hangOrderLog);
                   }
               }
           }
           catch (SQLiteException sqlException)
           {
               LoggerFactory.GetLogger().ErrorAsync(sqlException.ToString());
           }
           catch (Exception ex)
           {
               throw ex;
           }
           return result;
       }

       /// <summary>
       /// Reads columns by name, so the query behind the reader must select id, changeText,
       /// changeValue, createTime, hangOrderItemUId, hangOrderUId, operCashierUId, operType and
       /// productUid. Each NULL column leaves the matching property at its default.
       /// </summary>
       private static HangOrderLog dbReader(DBThreadDataReader reader)
       {
           HangOrderLog hangOrderLog = new HangOrderLog();

           if (DBNull.Value != reader["id"])
           {
               hangOrderLog.id = Convert.ToInt64(reader["id"]);
           }
           if (DBNull.Value != reader["changeText"])
           {
               hangOrderLog.changeText = Convert.ToString(reader["changeText"]);
           }
           if (DBNull.Value != reader["changeValue"])
           {
               hangOrderLog.changeValue = Convert.ToDecimal(reader["changeValue"]);
           }
           if (DBNull.Value != reader["createTime"])
           {
               hangOrderLog.createTime = Convert.ToDateTime(reader["createTime"]);
           }
           if (DBNull.Value != reader["hangOrderItemUId"])
           {
               hangOrderLog.hangOrderItemUId = Convert.ToInt64(reader["hangOrderItemUId"]);
           }
           if (DBNull.Value != reader["hangOrderUId"])
           {
               hangOrderLog.hangOrderUId = Convert.ToInt64(reader["hangOrderUId"]);
           }
           if (DBNull.Value != reader["operCashierUId"])
           {
               hangOrderLog.operCashierUId = Convert.ToInt64(reader["operCashierUId"]);
           }
           if (DBNull.Value != reader["operType"])
           {
               hangOrderLog.operType = Convert.ToInt32(reader["operType"]);
           }
           if (DBNull.Value != reader["productUid"])
           {
               hangOrderLog.productUid = Convert.ToInt64(reader["productUid"]);
           }
           return hangOrderLog;
       }
    }
}
