/*
 * Persists AIProductImageCloud rows in the PosData SQLite database and reads them back joined to
 * the product table, so each result also carries the product's name as productName. Each method
 * opens its own DBThreadConnection and disposes it before returning, so no state is shared between
 * calls. Writes use REPLACE INTO, which in SQLite removes a row that conflicts on a unique or
 * primary key and then inserts the new one. Most methods log failures and return false or an empty
 * result; GetAIProductImageCloud has no catch, so its errors reach the caller. Remove and Delete
 * share BuildImageIdIn to bind each id separately.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Data.SqlBuilder;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.Persistence;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.Linq;

namespace PeltaLin.Domain.Repositories.Implementations
{
    public class AIProductImageCloudRepository : IAIProductImageCloudRepository
    {
        /// <summary>
        /// Returns true only when the statement reports at least one affected row. Only
        /// SQLiteException is caught, so other exceptions, such as a null model, propagate.
        /// </summary>
        public bool Add(AIProductImageCloud model)
        {
            bool isSuccess = false;
            string insertSql = @"Replace INTO AIProductImageCloud (id,userId,collectUserId,barcode,imageId,approveStatus,isDelete,createdDatetime,updatedDatetime,feature)
                           VALUES(@id,@userId,@collectUserId,@barcode,@imageId,@approveStatus,@isDelete,@createdDatetime,@updatedDatetime,@feature);";
            try
            {
                SQLiteParameter[] parameters =
                {
                    new SQLiteParameter("@id", model.id),
                    new SQLiteParameter("@userId", model.userId),
                    new SQLiteParameter("@collectUserId", model.collectUserId),
                    new SQLiteParameter("@barcode",model.barcode),
                    new SQLiteParameter("@imageId", model.imageId),
                    new SQLiteParameter("@approveStatus",model.approveStatus),
                     new SQLiteParameter("@isDelete", model.isDelete),
                     new SQLiteParameter("@createdDatetime", model.createdDatetime),
                     new SQLiteParameter("@updatedDatetime", model.updatedDatetime),
                     new SQLiteParameter("@feature", model.feature)
                };
                using (DBThreadConnection sqlData = DBConnectionFactory.Create(Databases.PosData))
                {
                    isSuccess = sqlData.ExecuteNonQuery(insertSql, parameters) > 0;
                }
            }
            catch (SQLiteException ex)
            {
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync("新增AIProductImageCloud失败：" + ex.ToString());
            }
            return isSuccess;
        }
       

        /// <summary>
        /// Writes the whole list in one transaction: any exception rolls back every row written so
        /// far and returns false. An empty list commits nothing and returns true.
        /// </summary>
        public bool Replace(List<AIProductImageCloud> list)
        {
            bool isSuccess = false;
            using (DBThreadConnection eConnection = DBConnectionFactory.Create(Databases.PosData))
            {
                using (TransactionWrapper transaction = eConnection.BeginTransaction())
                {
                    try
                    {
                        // Fresh parameters are built for each model, while the SQL text is shared
                        // by every iteration.
                        string insertSql = @"Replace INTO AIProductImageCloud (id,userId,collectUserId,barcode,imageId,approveStatus,isDelete,createdDatetime,updatedDatetime,feature)
                           VALUES(@id,@userId,@collectUserId,@barcode,@imageId,@approveStatus,@isDelete,@createdDatetime,@updatedDatetime,@feature);";
                        foreach (var model in list)
                        {
                            SQLiteParameter[] parameters =
                            {
                                new SQLiteParameter("@id", model.id),
                                new SQLiteParameter("@userId", model.userId),
                                new SQLiteParameter("@collectUserId", model.collectUserId),
                                new SQLiteParameter("@barcode",model.barcode),
                                new SQLiteParameter("@imageId", model.imageId),
                                new SQLiteParameter("@approveStatus",model.approveStatus),
                                 new SQLiteParameter("@isDelete", model.isDelete),
                                 new SQLiteParameter("@createdDatetime", model.createdDatetime),
                                 new SQLiteParameter("@updatedDatetime", model.updatedDatetime),
                                 new SQLiteParameter("@feature", model.feature)
                            };
                            transaction.ExecuteNonQuery(insertSql, parameters);
                        }
                        transaction.Commit();
                        isSuccess = true;
                    }
                    catch (Exception ex)
                    {
                        transaction.Rollback();
                        isSuccess = false;
                        PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync("AIProductImageCloudList出错：" + ex.ToString());
                    }
                }
            }
            return isSuccess;
        }



        /// <summary>
        /// sqlWhere and orderbyCoulmn are inserted into the statement only when non-blank, so
        /// passing empty strings returns every row in storage order.
        /// </summary>
        public IEnumerable<AIProductImageCloud> GetAIProductImageCloud(string sqlWhere, string orderbyCoulmn, bool isAsc = true)
        {
            var sqlStatement = SqlStatements.Select("a.*,j.name as productName")
               .From("AIProductImageCloud a")
               .LeftOuterJoin(new TableClause("product j"), "a.Barcode == j.FullBarcode");

            if (!string.IsNullOrWhiteSpace(sqlWhere))
            {
                sqlStatement = sqlStatement.Where(sqlWhere);
            }
            if (!string.IsNullOrWhiteSpace(orderbyCoulmn))
            {
                sqlStatement = sqlStatement.OrderBy(orderbyCoulmn, isAsc);
            }

            DataTable result;
            using (DBThreadConnection eConnection = DBConnectionFactory.Create(Databases.PosData))
            {
                result = eConnection.GetDataTable(sqlStatement);
            }

            var dtos = result.ToObjects(row => AIProductImageCloud.Create(row));

            return dtos;
        }


        /// <summary>
        /// Pages by distinct barcode, not by row. For pageIndex 2 and pageSize 10 the inner query
        /// takes barcodes 11 to 20 (limit 10 offset 10) and the outer query returns every image row
        /// for those barcodes, so a page can hold more than pageSize rows.
        /// </summary>
        public IEnumerable<AIProductImageCloud> GetAIProductImageCloudRanges(string keyword, int pageIndex, int pageSize, out int recordCount)
        {
            IEnumerable<AIProductImageCloud> items = new AIProductImageCloud[0];

            recordCount = 0;
            // The @keyword == '' branch makes an empty keyword match all rows; keyword is matched
            // as a substring of the barcode, product name or pinyin.
            string sql = @"select distinct(ga.barcode) from AIProductImageCloud ga  
                                left join product p on ga.Barcode == p.FullBarcode
                                where (ga.barcode like '%' || @keyword || '%' or p.name like '%' || @keyword || '%' or p.pinyin like '%' || @keyword || '%' or @keyword == '') order by ga.updatedDatetime desc";
            // recordCount counts distinct matching barcodes, which matches the unit that the
            // paging uses.
            string countSql = "SELECT count(*) from (" + sql + ") as t";

            string tableSql = @"select *,j.name as productName from AIProductImageCloud a 
left join product j on a.Barcode == j.FullBarcode
where 
a.Barcode in (" + sql + " limit " + pageSize + " offset " + (pageIndex - 1) * pageSize + ") order by a.updatedDatetime desc";

            try
            {
                // A null keyword is bound as an empty string, so it also matches everything.
                SQLiteParameter[] parameters = { new SQLiteParameter("@keyword", keyword ?? "") };
                DataTable result;
                using (DBThreadConnection eConnection = DBConnectionFactory.Create(Databases.PosData))
                {
                    result = eConnection.GetPageDatasInRanges(tableSql, countSql, pageIndex, pageSize, out recordCount, parameters);
                }

                items = result.ToObjects(row => AIProductImageCloud.Create(row));

            }
            catch (SQLiteException ex)
            {
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync("查询AIProductImageCloud时失败：" + ex.ToString());
                // On a database error the empty array set at the start is returned and recordCount
                // stays 0 unless the paging call had already set it.
                return items;
            }

            return items;
        }


        /// <summary>
        /// Reads the whole table sorted by updatedDatetime descending and keeps the first row, the
        /// most recently updated one; returns null when the table is empty.
        /// </summary>
        public AIProductImageCloud GetLatelyAIProductImageCloud()
        {
            var list = GetAIProductImageCloud("" , "updatedDatetime" , false);
            if (list != null && list.Count() > 0)
            {
                return list.FirstOrDefault();
            }
            return null;
        }


        /// <summary>
        /// 全删除操作
        /// </summary>
        public bool RemoveAll()
        {
            // Returns true without deleting when the table is already empty; otherwise the result
            // depends on the DELETE reporting affected rows. Errors log and return false.
            bool flag = false;
            string sql = "select * FROM AIProductImageCloud ";
            try
            {
                SQLiteParameter[] parameters = { new SQLiteParameter() };
                DataTable dr;
                using (DBThreadConnection eConnection = DBConnectionFactory.Create(Databases.PosData))
                {
                    // The row check and the delete run on two separate connections, one after the
                    // other.
                    dr = eConnection.GetDataTable(sql, parameters);
                }
                if (dr.Rows.Count == 0) return true;
                sql = "DELETE FROM AIProductImageCloud ";
                using (DBThreadConnection eConnection = DBConnectionFactory.Create(Databases.PosData))
                {
                    flag = eConnection.ExecuteNonQuery(sql, parameters) > 0; ;
                }
            }
            catch (SQLiteException ex)
            {
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync("删除AIProductImageCloud失败：" + ex.ToString());

            }
            return flag;
        }

        /// <summary>
        /// imageIds is split on commas and each part is bound as its own value, so IN matches an
        /// imageId equal to any of the listed ids.
        /// </summary>
        public bool Remove(string imageIds)
        {
            // Returns true only when at least one row was actually deleted.
            bool flag = false;
            SQLiteParameter[] parameters;
            string sql = @"DELETE FROM AIProductImageCloud WHERE imageId IN (" + BuildImageIdIn(imageIds, out parameters) + ")";
            try
            {
                using (DBThreadConnection eConnection = DBConnectionFactory.Create(Databases.PosData))
                {
                    flag = eConnection.ExecuteNonQuery(sql, parameters) > 0;
                }
            }
            catch (SQLiteException ex)
            {
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync("AIProductImageCloudRepository删除Remove记录时失败：" + ex.ToString());

            }
            return flag;
        }

        /// <summary>
        /// Unlike Remove, returns true whenever the statement runs without an SQLiteException, even
        /// if no imageId matched.
        /// </summary>
        public bool Delete(string imageIds)
        {
            bool flag = false;
            SQLiteParameter[] parameters;
            string sql = @"DELETE FROM AIProductImageCloud WHERE imageId IN (" + BuildImageIdIn(imageIds, out parameters) + ")";
            try
            {
                using (DBThreadConnection eConnection = DBConnectionFactory.Create(Databases.PosData))
                {
                    eConnection.ExecuteNonQuery(sql, parameters);
                }
                flag = true;
            }
            catch (SQLiteException ex)
            {
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync("AIProductImageCloudRepository删除Delete记录时失败：" + ex.ToString());

            }
            return flag;
        }

        private static string BuildImageIdIn(string imageIds, out SQLiteParameter[] parameters)
        {
            string[] ids = imageIds == null ? new string[] { null } : imageIds.Split(',');
            parameters = new SQLiteParameter[ids.Length];
            string[] names = new string[ids.Length];
            for (int i = 0; i < ids.Length; i++)
            {
                names[i] = "@imageId" + i;
                parameters[i] = new SQLiteParameter(names[i], ids[i]);
            }
            return string.Join(",", names);
        }
    }
}
