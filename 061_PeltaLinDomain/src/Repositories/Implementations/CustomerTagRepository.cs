/*
 * Reads customer tag groups and customer tags from the PosUserDefaultData SQLite database. Every
 * method opens its own connection, fills a DataTable, and disposes the connection before mapping
 * rows to objects. On an exception, each method logs the error and returns an empty list, an empty
 * array or null. GetCustomerTagByMapping collects the tag uids from mapping records and hands them
 * to GetCustomerTagsByUids, which puts them in a single IN clause.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.Linq;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Repositories.Implementations
{
    public class CustomerTagRepository : ICustomerTagRepository
    {
        #region 会员标签
        /// <summary>
        /// 获取会员标签排序
        /// </summary>
        /// <returns></returns>
        public List<CustomerTagGroup> GetAll()
        {
            var dataList = new List<CustomerTagGroup>();
            // Descending order puts the highest orderIndex first, so indexes 5, 2 and 9 come back
            // as 9, 5, 2.
            string selectSql = "SELECT * FROM CustomerTagGroup order by orderIndex desc";
            try
            {
                DataTable dataTable;
                using (DBThreadConnection conn = DBConnectionFactory.Create(Databases.PosUserDefaultData))
                {
                    dataTable = conn.GetDataTable(selectSql);
                }
                // Mapping runs on the DataTable after the using block, so the connection is
                // already released here. If the mapping throws, dataList stays the empty list.
                dataList = dataTable.ToObjects<CustomerTagGroup>(true).ToList();
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync($"获取CustomerTagGroup会员标签分组时出错：{ex.ToString()}");
            }
            return dataList;
        }
        /// <summary>
        /// 会员标签
        /// </summary>
        /// <returns></returns>
        public List<CustomerTag> GetCustomerTagAll()
        {
            var dataList = new List<CustomerTag>();
            // Tags come back ordered the same way as groups, highest orderIndex first.
            string selectSql = "SELECT * FROM customerTag order by orderIndex desc";
            try
            {
                DataTable dataTable;
                using (DBThreadConnection conn = DBConnectionFactory.Create(Databases.PosUserDefaultData))
                {
                    dataTable = conn.GetDataTable(selectSql);
                }
                dataList = dataTable.ToObjects<CustomerTag>(true).ToList();
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync($"获取CustomerTagG会员标签时出错：{ex.ToString()}");
            }
            return dataList;
        }
        #endregion

        #region 会员标签
        /// <summary>
        /// 根据会员 获取会员标签
        /// </summary>
        /// <param name="customerTagMappings"></param>
        /// <returns></returns>
        public List<CustomerTag> GetCustomerTagByMapping(List<CustomerTagMapping> customerTagMappings)
        {
            List<CustomerTag> customerTagList = new List<CustomerTag>();
            // A null or empty list returns at once, without opening a connection or building an IN
            // clause.
            if (customerTagMappings == null || customerTagMappings.Count == 0)
                return customerTagList;
            // The IN query returns each tag row once. Mappings with uids 7, 7 and 9 therefore
            // yield two tags, not three.
            customerTagList.AddRange(GetCustomerTagsByUids(customerTagMappings.Select(o => o.customerTagUid).ToArray()));

            return customerTagList;

        }
        #endregion

        #region 根据uid获取会员标签
        /// <summary>
        /// 根据uid获取会员标签
        /// </summary>
        /// <param name="uid"></param>
        /// <returns></returns>
        public CustomerTag GetCustomerTagByUid(long uid)
        {
            CustomerTag customerTag = null;
            // The uid is bound as a parameter rather than written into the SQL text.
            string query = "SELECT * FROM CustomerTag WHERE Uid = @UId";
            try
            {
                DataTable tables;
                using (var db = DBConnectionFactory.Create(Databases.PosUserDefaultData))
                {
                    tables = db.GetDataTable(query, new SQLiteParameter("@UId", uid));

                }
                
                // The return sits inside the try, so the null customerTag below is returned only
                // when an exception was logged.
                return tables.FirstOrDefault<CustomerTag>(true, true);
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync($"根据id查询会员标签失败：{ex.ToString()}");
            }

            return customerTag;
        }
        #endregion

        /// <summary>
        /// 根据会员Uids 批量获取会员标签
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public IEnumerable<CustomerTag> GetCustomerTagsByUids(params long[]  ids)
        {
            // An empty array, not null, is what the caller gets on failure.
            IEnumerable<CustomerTag> customerTags = new CustomerTag[0];
            // The ids are longs, so only digits and minus signs reach the SQL text. For example,
            // ids 3 and 15 give "WHERE Uid in (3,15)".
            string selectsql = $"SELECT * FROM CustomerTag WHERE Uid in ({string.Join(",", ids.Select(o => o.ToString()).ToArray())})";
            try
            {
                DataTable tables;
                using (var db = DBConnectionFactory.Create(Databases.PosUserDefaultData))
                {
                    tables = db.GetDataTable(selectsql);
                }
                // The mapped rows are returned directly from inside the try.
                return tables.ToObjects<CustomerTag>(true);
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync($"根据id查询会员标签失败：{ex.ToString()}");
            }

            return customerTags;
        }
    }
}
