/*
 * Maintains the AIProductImage table of the default SQLite database, which holds image bytes with
 * a barcode and an identityId, and reads products joined to the newest image. Each method opens a
 * fresh connection from DBConnectionFactory for each statement and builds the objects it returns
 * through AIProductImage.Create or Product.CreateProduct. On SQLiteException a method logs the
 * error and returns false, an empty sequence or a blank Product. Writes go through SQLite REPLACE
 * INTO, deletes go through identityId lists or a whole-table clear, and the paged search pages
 * over distinct barcodes rather than over image rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Objects;
using System.Data.SQLite;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.Infrastructure.Data;

namespace PeltaLin.Domain.Repositories.Implementations
{
    public class AIProductImageRepository : IAIProductImageRepository
    {
        /// <summary>
        /// 新增对象
        /// </summary>
        /// <returns>是否保存成功</returns>
        public bool Add(string barcode, string identityId, byte[] buffer, string operateSource)
        {
            // Add and Replace run the same REPLACE INTO statement. If the new row collides with an
            // existing one on a unique or primary key, SQLite deletes the old row and inserts this
            // one, so a duplicate key replaces the row instead of failing.
            var result = false;
            #region Sql
            var sql = @"Replace INTO AIProductImage (
                               Barcode,
                               identityId,
                               ImageBuffer,
                               CreatedDate,
                               OperateSource
                           )
                           VALUES(
                               @Barcode,
                               @identityId,
                               @ImageBuffer,
                               @CreatedDate,
                               @OperateSource
                           );
            ";
            #endregion
            try
            {
                var parameters = new[] {

                    new SQLiteParameter("@Barcode", barcode),
                    new SQLiteParameter("@identityId",identityId),
                    new SQLiteParameter("@ImageBuffer",buffer),
                    new SQLiteParameter("@CreatedDate",DateTime.Now),
                    new SQLiteParameter("@OperateSource",operateSource),
                 
                };
                using (var dbContext = DBConnectionFactory.Create(Databases.Default))
                {
                    result = dbContext.ExecuteNonQuery(sql, parameters) > 0;
                }
            }
            catch (SQLiteException ex)
            {

                LoggerFactory.GetLogger().ErrorAsync("新增AIProductImage失败：" + ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// Behaves exactly as Add; only the logged error message differs.
        /// </summary>
        public bool Replace(string barcode, string identityId, byte[] buffer, string operateSource)
        {
            var result = false;
            #region Sql
            var sql = @"REPLACE INTO AIProductImage (
                               Barcode,
                               identityId,
                               ImageBuffer,
                               CreatedDate,
                               OperateSource
                           )
                           VALUES(
                               @Barcode,
                               @identityId,
                               @ImageBuffer,
                               @CreatedDate,
                               @OperateSource
                           );
            ";
            #endregion
            try
            {
                var parameters = new[] {

                    new SQLiteParameter("@Barcode", barcode),
                    new SQLiteParameter("@identityId",identityId),
                    new SQLiteParameter("@ImageBuffer",buffer),
                    new SQLiteParameter("@CreatedDate",DateTime.Now),
                    new SQLiteParameter("@OperateSource",operateSource),
                 
                };
                using (var dbContext = DBConnectionFactory.Create(Databases.Default))
                {
                    result = dbContext.ExecuteNonQuery(sql, parameters) > 0;
                }
            }
            catch (SQLiteException ex)
            {

                LoggerFactory.GetLogger().ErrorAsync("AIProductImage模型替换失败：" + ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// Clears the table. An already empty table returns true without running the delete;
        /// otherwise the result comes from the delete's affected-row count.
        /// </summary>
        public bool RemoveAll()
        {
            var result = false;
           
            #region Sql
            var sql = @"select * FROM AIProductImage ";
            #endregion
            try
            {
                // The single unnamed SQLiteParameter is not referenced by either statement, and
                // both statements receive this same array.
                var parameters = new[] {
                    new SQLiteParameter(),
                   
                };
                System.Data.DataTable dt;
                using (var dbContext = DBConnectionFactory.Create(Databases.Default))
                {
                    dt = dbContext.GetDataTable(sql, parameters);
                }
                bool isExistAIProductImage = dt.Rows.Count > 0;
                if (!isExistAIProductImage)
                    return true;
                #region Sql
                sql = @"DELETE FROM AIProductImage ";
                #endregion
                using (var dbContext = DBConnectionFactory.Create(Databases.Default))
                {
                    result = dbContext.ExecuteNonQuery(sql, parameters) > 0;
                }
            }
            catch (SQLiteException ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("删除AIProductImageRepository时失败：" + ex.ToString());
            }
            return result;
        }
        /// <summary>
        /// Deletes every row with this identityId and returns false when none matched.
        /// </summary>
        public bool Remove( string identityId)
        {
            var result = false;
            #region Sql
            var sql = "DELETE FROM AIProductImage WHERE identityId =@identityId";
            #endregion
            try
            {
                var parameters = new[] {
                    
                   new SQLiteParameter("@identityId", identityId),
                   
                };
                using (var dbContext = DBConnectionFactory.Create(Databases.Default))
                {
                    result = dbContext.ExecuteNonQuery(sql, parameters) > 0;
                }
            }
            catch (SQLiteException ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("删除预付卡记录时失败：" + ex.ToString());
            }
            return result;
        }
        public bool RemoveMore(string MoreidentityId)
        {
            var result = false;
            #region Sql
            // A comma-separated list such as "a,b" binds each id as its own parameter.
            var identityIds = (MoreidentityId ?? string.Empty).Split(',');
            // Null input becomes one empty id, which gives IN (@identityId0) bound to an empty
            // string. Ids are not trimmed, so a list like a, b searches for the second id with its
            // leading space.
            var sql = "DELETE FROM AIProductImage WHERE identityId IN (" + string.Join(",", identityIds.Select((id, i) => "@identityId" + i)) + ")";
            #endregion
            try
            {
                // Names and values are generated from the same index, so the i-th placeholder
                // always binds the i-th split id.
                var parameters = identityIds.Select((id, i) => new SQLiteParameter("@identityId" + i, id)).ToArray();
                using (var dbContext = DBConnectionFactory.Create(Databases.Default))
                {
                    result = dbContext.ExecuteNonQuery(sql, parameters) > 0;
                }
            }
            catch (SQLiteException ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("删除预付卡记录时失败：" + ex.ToString());
            }
            return result;
        }
        /// <summary>
        /// Returns all rows whose barcode equals the argument, image bytes included.
        /// </summary>
        public IEnumerable<AIProductImage> GetRanges(string barcode)
        {
            IEnumerable<AIProductImage> model = new AIProductImage[] { };
            #region sql
            string sql = @"select * FROM AIProductImage WHERE barcode =@barcode";
            #endregion
            try
            {

                var parameters = new[] { 
                
                new SQLiteParameter("@barcode",barcode),
                };
                System.Data.DataTable dt;
                using (var dbContext = DBConnectionFactory.Create(Databases.Default))
                {
                    dt = dbContext.GetDataTable(sql, parameters);
                }
                return dt.ToObjects(row => AIProductImage.Create(row));
            }
            catch (SQLiteException ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("AIProductImageRepository获取GetRanges记录时失败：" + ex.ToString());
            }
            return model;
        }

        /// <summary>
        /// Reads the whole table, including every image buffer.
        /// </summary>
        public IEnumerable<AIProductImage> GetProductImage()
        {
            IEnumerable<AIProductImage> model = new AIProductImage[] { };
            #region sql
            string sql = @"select * FROM AIProductImage ";
            #endregion
            try
            {

                var parameters = new[] { 
                
                new SQLiteParameter()
                };
                System.Data.DataTable dt;
                using (var dbContext = DBConnectionFactory.Create(Databases.Default))
                {
                    dt = dbContext.GetDataTable(sql, parameters);
                }
                return dt.ToObjects(row => AIProductImage.Create(row));
            }
            catch (SQLiteException ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("删除预付卡记录时失败：" + ex.ToString());
            }
            return model;
        }
        /// <summary>
        /// Pages over the distinct barcodes that match the keyword, then returns every image row of
        /// the barcodes on that page, so one page can hold more rows than pageSize.
        /// </summary>
        public IEnumerable<AIProductImage> GetRanges(string keyword, int pageIndex, int pageSize, out int recordCount)
        {
            IEnumerable<AIProductImage> model = new AIProductImage[] { };
            recordCount = 0;
            #region sql
            string sql = @"select distinct(ga.barcode) from AIProductImage ga  
                                left join product p on ga.Barcode == p.FullBarcode
                                where (ga.barcode like '%keyword%' or p.name like '%keyword%' or p.pinyin like '%keyword%' or 'keyword' == '') order by ga.barcode";
            // Each occurrence of the word keyword in the template is replaced by the search text
            // with its single quotes doubled, so the text stays inside the SQL string literals. A
            // null or empty keyword makes the final condition '' == '' true, which lists every
            // barcode. Any % or _ in the search text still acts as a LIKE wildcard.
            sql = sql.Replace("keyword", keyword == null ? "" : keyword.Replace("'", "''"));
            #endregion
            #region sql2
            // Counts distinct matching barcodes, not image rows. This query is handed to
            // GetPageDatasInRanges as the count query that sets recordCount.
            string sql2 = @"SELECT count(*) from (" + sql + ") as t";
            #endregion
            #region Sql
            // pageIndex is 1-based: pageIndex 3 with pageSize 20 gives limit 20 offset 40, which
            // selects the 41st to 60th barcode. Rows come back ordered by barcode, with the newest
            // CreatedDate first within each barcode.
            string pagingSql = @"select * from AIProductImage a 
left join product j on a.Barcode == j.FullBarcode
where 
a.Barcode in (" + sql + " limit " + pageSize + " offset " + (pageIndex - 1) * pageSize + ") order by barcode asc, CreatedDate desc";
            #endregion

            try
            {
                System.Data.DataTable dt;
                using (var dbContext = DBConnectionFactory.Create(Databases.Default))
                {
                    // No parameters are bound because the keyword is already embedded in the SQL
                    // text.
                    dt = dbContext.GetPageDatasInRanges(pagingSql, sql2, pageIndex, pageSize, out recordCount, new SQLiteParameter[0]);
                }
                return dt.ToObjects(row => AIProductImage.Create(row));
            }
            catch (SQLiteException ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("查询预付卡记录时失败：" + ex.ToString());
            }
            return model;
        }

        /// <summary>
        /// Takes the most recent image row, joins it to product on product.barcode, and maps that
        /// joined row through Product.CreateProduct.
        /// </summary>
        public Product GetAILatelyProduct()
        {
            Product result = new Product();
            #region sql
            string sql = @"select * FROM AIProductImage a
                            left join product b on a.Barcode=b.barcode
                            order by a.CreatedDate desc
                            limit 1 ";
            #endregion
            try
            {

                var parameters = new[] { 
                
                new SQLiteParameter()
                };
                System.Data.DataTable dt;
                using (var dbContext = DBConnectionFactory.Create(Databases.Default))
                {
                    dt = dbContext.GetDataTable(sql, parameters);
                }
                // The empty Product created above remains only when the query throws a
                // SQLiteException. Otherwise result takes whatever FirstOrDefault returns for the
                // table.
                result = dt.FirstOrDefault(row => Product.CreateProduct(row));  
            }
            catch (SQLiteException ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取GetAILatelyProduct记录时失败：" + ex.ToString());
            }
            return result;
        }
        /// <summary>
        /// Performs the same lookup against AIProductImageCloud, ordered by that table's
        /// createdDatetime column.
        /// </summary>
        public Product GetLatelyAIProductImageCloud()
        {
            Product result = new Product();
            #region sql
            string sql = @"select * FROM AIProductImageCloud a
                            left join product b on a.Barcode=b.barcode
                            order by a.createdDatetime desc
                            limit 1 ";
            #endregion
            try
            {

                var parameters = new[] { 
                
                new SQLiteParameter()
                };
                System.Data.DataTable dt;
                using (var dbContext = DBConnectionFactory.Create(Databases.Default))
                {
                    dt = dbContext.GetDataTable(sql, parameters);
                }
                result = dt.FirstOrDefault(row => Product.CreateProduct(row));
            }
            catch (SQLiteException ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取GetLatelyAIProductImageCloud时失败：" + ex.ToString());
            }
            return result;
        }
    }
}
