/*
 * Loads enabled customer baby tags from the SQLite customerbabytag table, either for one tag group
 * or for all groups. Both queries map each row through the shared Reader, which copies only
 * non-null columns into a CustomerBabyTag. On error the exception is logged and an empty list is
 * returned.
 */
using PeltaLin.Domain.Objects;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using PeltaLin.Infrastructure.Data.Log;
using System.Data;

namespace PeltaLin.Domain.Repositories.Implementations
{
    public class CustomerBabyTagRepository : ICustomerBabyTagRepository
    {
        /// <summary>
        /// Maps tagType to a group uid: 1 gives 10000, 2 gives 10001, and any other value falls
        /// back to 10000. For example, tagType 3 returns the same tags as tagType 1.
        /// </summary>
        public List<CustomerBabyTag> GetCustomerBabyTags(int tagType)  
        {
            long groupUid = 10000;
            if (tagType == 1)
                groupUid = 10000;
            else if (tagType == 2) groupUid = 10001;
            List<CustomerBabyTag> customerBabyTags = new List<CustomerBabyTag>();
            string querySql = @"select * from customerbabytag where enable=1 and groupUid=@groupUid";

            try
            {
                DataTable dt;
                using (var conn = DBConnectionFactory.Create())
                {
                    dt = conn.GetDataTable(querySql, new SQLiteParameter("@groupUid", groupUid));
                    // When rows exist, the list returns from inside the using block; with no rows
                    // the same empty list is returned after it.
                    if (dt.Rows.Count > 0)
                    {
                        foreach (DataRow row in dt.Rows)
                        {
                            customerBabyTags.Add(Reader(row));
                        }

                        return customerBabyTags;
                    }
                }

            }
            catch (Exception ex)
            {
                Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync("获取customerbabytag宝宝标签时出错：" + ex.ToString());
            }

            return customerBabyTags;
        }

        /// <summary>
        /// Same row-to-tag mapping as GetCustomerBabyTags, but without a group filter, so tags of
        /// every group are included.
        /// </summary>
        public List<CustomerBabyTag> GetAllCustomerBabyTags()
        {
            var result = new List<CustomerBabyTag>();
            string custJobTable = @"select * from customerbabytag where enable=1";
            try
            {
                DataTable customerBabyTagTable;
                using (var conn = DBConnectionFactory.Create())
                {
                    customerBabyTagTable = conn.GetDataTable(custJobTable);
                    if (customerBabyTagTable.Rows.Count > 0)
                    {
                        foreach (DataRow row in customerBabyTagTable.Rows)
                        {
                            result.Add(Reader(row));
                        }
                        return result;
                    }
                }
            }
            catch (Exception ex)
            {
                Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync("获取customerbabytag宝宝标签时出错：" + ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// Copies each column only when it is not DBNull, so null columns keep the CustomerBabyTag
        /// defaults. The direct (long) and (int) casts require the DataTable to hold exactly those
        /// CLR types, or they throw and the caller logs the error.
        /// </summary>
        private static CustomerBabyTag Reader(DataRow row)
        {
            var tag = new CustomerBabyTag();
            if (!(System.DBNull.Value == row["uid"]))
                tag.uid = (long)row["uid"];
            if (!(System.DBNull.Value == row["userId"]))
                tag.userId = (long)row["userId"];
            if (!(System.DBNull.Value == row["groupUid"]))
                tag.groupUid = (long)row["groupUid"];
            if (!(System.DBNull.Value == row["name"]))
                tag.name = row["name"].ToString();
            if (!(System.DBNull.Value == row["orderIndex"]))
                tag.orderIndex = (int)row["orderIndex"];
            if (!(System.DBNull.Value == row["createdUserId"]))
                tag.createdUserId = (long)row["createdUserId"];
            if (!(System.DBNull.Value == row["enable"]))
                tag.enable = (int)row["enable"];
            // Convert.ToDateTime accepts both a DateTime value and a date string, so either
            // storage form of the timestamps is read.
            if (!(System.DBNull.Value == row["createDateTime"]))
                tag.createDateTime = Convert.ToDateTime(row["createDateTime"]);
            if (!(System.DBNull.Value == row["updateDateTime"]))
                tag.updateDateTime = Convert.ToDateTime(row["updateDateTime"]);

            return tag;
        }
    }
}
