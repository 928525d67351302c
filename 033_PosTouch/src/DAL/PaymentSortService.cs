/*
 * Stores the order and display state of payment methods in the paymentSort table.
 * GetAllPaymentSort reads the rows back ordered by sort. AddAllPaymentSort queues a delete of
 * every row followed by one insert per entry and passes them to DBHelper.ExecTSQL. None of the
 * methods catch exceptions, so database errors reach the caller.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using PeltaLin.Domain.Objects;

namespace PosTouch.DAL
{
   internal class PaymentSortService
    {
       /// <summary>
       /// 删除全部的支付方式排序
       /// </summary>
       /// <returns></returns>
       public static bool DeleteAllPaymentSort()
       {
           // Returns false when the table was already empty, because no row was affected.
           string strSQL = "DELETE FROM paymentSort";
           return DBHelper.ExecuteCommand(strSQL) > 0;
       }

       /// <summary>
       /// 更新支付方式排序的状态
       /// </summary>
       /// <param name="id"></param>
       /// <param name="state">null 默认顺序,1隐藏,2主方式,3次要</param>
       /// <returns></returns>
       public static bool ModifyPaymentSortState(string id, int? state)
       {
           // Returns false when no row has the id. The row's text and sort are left untouched.
           string strSQL = "UPDATE paymentSort SET state = @state WHERE id = @id";
           SQLiteParameter[] sqlParameters = { new SQLiteParameter("@id", id), new SQLiteParameter("@state", state) };
           return DBHelper.ExecuteCommand(strSQL, sqlParameters) > 0;
       }

       /// <summary>
       /// 获取全部的支付方式排序
       /// </summary>
       /// <returns></returns>
       public static List<PaymentSort> GetAllPaymentSort()
       {
           List<PaymentSort> paymentSorts = new List<PaymentSort>();
           // '%.webpay' excludes any text ending in .webpay whatever its dot count, while the
           // miniapp pattern needs two dots before the suffix. A NULL column leaves its property
           // at the PaymentSort default.
           using (DBThreadDataReader reader = DBHelper.GetReader("SELECT * FROM paymentSort where text not like '%.webpay'  and text not like '%.%.miniapp'  ORDER BY sort"))
           {
               PaymentSort paymentSort = null;
               while (reader.Read())
               {
                   paymentSort = new PaymentSort();
                   if (DBNull.Value != reader["id"])
                   {
                       paymentSort.Id = Convert.ToString(reader["id"]);
                   }
                   if (DBNull.Value != reader["text"])
                   {
                       paymentSort.Text = Convert.ToString(reader["text"]);
                   }
                   if (DBNull.Value != reader["sort"])
                   {
                       paymentSort.Sort = Convert.ToInt32(reader["sort"]);
                   }
                   if (DBNull.Value != reader["state"])
                   {
                       paymentSort.State = Convert.ToInt32(reader["state"]);
                   }
                   paymentSorts.Add(paymentSort);
               }

           }
           return paymentSorts;
       }

       /// <summary>
       /// 保存全部的支付方式排序
       /// </summary>
       /// <param name="paymentSorts"></param>
       /// <returns></returns>
       public static bool AddAllPaymentSort(List<PaymentSort> paymentSorts)
       {
           Dictionary<string, string> dic = new Dictionary<string, string>();
           Dictionary<string, SQLiteParameter[]> dicPara = new Dictionary<string, SQLiteParameter[]>();
           string strSQL = "DELETE FROM paymentSort;";

           dic.Add("del", strSQL);
           dicPara.Add("del", null);

           strSQL = "INSERT INTO paymentSort(id, text, state, sort) " +
               "VALUES(@id, @text, @state, @sort);";
           // Positions are renumbered from list order starting at 0, so each entry's own Sort
           // value is ignored.
           int sort = 0;
           foreach (PaymentSort paymentSort in paymentSorts)
           {
               // Statements and parameters are keyed by Id in two parallel dictionaries. The
               // delete sits under "del" with null parameters and is added ahead of every insert.
               if (!dic.ContainsKey(paymentSort.Id))
               {
                   dic.Add(paymentSort.Id, strSQL);
               }

               SQLiteParameter[] sqlParameters = {
                                                   new SQLiteParameter("@id", paymentSort.Id),
                                                   new SQLiteParameter("@text", paymentSort.Text),
                                                   new SQLiteParameter("@state", paymentSort.State),
                                                   new SQLiteParameter("@sort", sort++)
                                               };
               // A repeated Id keeps only its first entry, but sort was still incremented, which
               // leaves gaps. For example, ids A, B, A, C give A=0, B=1, C=3.
               if (!dicPara.ContainsKey(paymentSort.Id))
               {
                   dicPara.Add(paymentSort.Id, sqlParameters);
               }
           }
           return DBHelper.ExecTSQL(dic, dicPara);
       }
    }
}
