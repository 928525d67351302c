/*
 * Reads customer tags from the CustomerTag SQLite table through DBHelper, using instance methods
 * that map rows with the private dbReader. Only SQLiteException is caught and logged, so other
 * exceptions reach the caller.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;


namespace PosTouch.DAL
{
    class CustomerTagService
    {

        public bool IsExistsCustomerTag()
        {
            bool result = false;


            // SELECT 1 yields 1 for each row, so a scalar above zero is read as the table holding
            // at least one tag. A SQLite error also leaves the result false.
            string strSql = "SELECT 1 FROM CustomerTag";

            try
            {
                result = DBHelper.GetScalar(strSql) > 0 ? true : false;
            }
            catch (SQLiteException ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取是否存在标签时失败：" + ex.ToString());
            }
            return result;
        }


        /// <summary>
        /// 获取所有标签
        /// </summary>
        /// <returns></returns>
         public List<CustomerTag> GetAllCustomerTags()
        {
            List<CustomerTag> tagList = new List<CustomerTag>();

            // Tags come back in ascending OrderIndex order. On a SQLite error, the tags read so
            // far are returned.
            string strSql = "SELECT * FROM CustomerTag ORDER BY OrderIndex";
            try
            {
                using (PeltaLin.Domain.Objects.DBThreadDataReader reader = DBHelper.GetReader(strSql))
                {
                    while (reader.Read())
                    {
                        tagList.Add(dbReader(reader));
                    }
                }
            }
            catch (SQLiteException ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("根据id查询会员标签失败：" + ex.ToString());
            }
            return tagList;
        }

         /// <summary>
         /// 根据Uid 查询会员标签
         /// </summary>
         /// <returns></returns>
         public CustomerTag GetCustomerTagByUid(long uid)
         {

             CustomerTag tag = null;

             string strSql = "SELECT * FROM CustomerTag WHERE Uid = @UId";
             try
             {
                 using (PeltaLin.Domain.Objects.DBThreadDataReader reader = DBHelper.GetReader(strSql, new SQLiteParameter("@UId", uid)))
                 {
                     // The loop reads every match, so if several rows share the uid the last one
                     // read is returned. With no match the result stays null.
                     while (reader.Read())
                     {
                         tag = dbReader(reader);
                     }
                 }
             }
             catch (SQLiteException ex)
             {
                 LoggerFactory.GetLogger().ErrorAsync("根据id查询会员标签失败：" + ex.ToString());
             }
             return tag;
         }


         /// <summary>
         /// Copies each non-null column onto a new CustomerTag. UserId is converted to int, while
         /// uid and groupUid are converted to long.
         /// </summary>
         private CustomerTag dbReader(PeltaLin.Domain.Objects.DBThreadDataReader reader)
         {
             CustomerTag tag = new CustomerTag();
             if (DBNull.Value != reader["uid"])
             {
                 tag.Uid = Convert.ToInt64(reader["uid"]);
             }
             if (DBNull.Value != reader["name"])
             {
                 tag.Name = Convert.ToString(reader["name"]);
             }
             if (DBNull.Value != reader["userId"])
             {
                 tag.UserId = Convert.ToInt32(reader["userId"]);
             }
             if (DBNull.Value != reader["orderIndex"])
             {
                 tag.OrderIndex = Convert.ToInt32(reader["orderIndex"]);
             }
             if (DBNull.Value != reader["groupUid"])
             {
                 tag.groupUid = Convert.ToInt64(reader["groupUid"]);
             }
             return tag;
         }
    }
}
