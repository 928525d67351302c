/*
 * Keeps a SQLite table, AIProductMapping, that links an image-recognition label (detectResult) to
 * the barcode a user picked (clickResult), with click and hit counters, a score and a hash key,
 * and turns those links into Product lists. The write paths are a single insert, a batch REPLACE,
 * an insert-only batch filtered against a full-table snapshot, and two modify methods that bump
 * counters on an existing row or fall back to AddAIProductMapping. The read paths join mapping
 * rows to product by barcode, rank them by hitCount and map each row through
 * Product.CreateProduct. The class holds no state of its own: each method gets a connection from
 * DBConnectionFactory.Create or DBThreadConnection.GetThreadConnection and resolves
 * ISystemSettingRepository from ObjectsContainer when it needs the JSON version. Most methods
 * catch exceptions, log them without awaiting ErrorAsync, and return false or whatever was
 * collected so far.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.Linq;

using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.Domain.Repositories.ReverseOrder;
using PeltaLin.Infrastructure.Data.SqlBuilder;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Security;
using PeltaLin.Persistence;

namespace PeltaLin.Domain.Repositories
{
    /// <summary>
    /// Has no fields; the insert-only batch method relies on GetAllProductMapping, and both modify
    /// methods rely on AddAIProductMapping for rows that do not exist yet.
    /// </summary>
    public class AIProductMappingRepository : IAIProductMappingRepository
    {
        /// <summary>
        /// 添加AIProductMapping
        /// </summary>
        /// <param name="model">AIProductMapping</param>
        /// <returns>添加结果</returns>
        public bool AddAIProductMapping(AIProductMapping model)
        {
            // Stays false when anything in the try throws, so callers see a plain false and never
            // the exception.
            Boolean result = false;
            try
            {
                // The version setting is part of the hashed text, so the same detect/click pair
                // gets a different studyReultKey once that setting changes; "1.0" is used when no
                // value is stored.
                var settingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();
                var jsonVersion = settingRepository.GetValue(SystemSettingKey.AIProductMappingJsonVersion, "1.0");
                // The parts are joined with no separator: version "1.0", detect "cup", click "123"
                // give "1.0cup123", which is then MD5-hashed to upper-case hex.
                var stryuanban = string.Format("{0}{1}{2}", jsonVersion, model.DetectResult, model.ClickResult);
                // Any StudyReultKey already set on the model is ignored; the computed key is the
                // one stored.
                var studyReultKey = MD5Crypto.EncryptOutputHex(stryuanban).ToUpper();

                
                // A plain INSERT, so a row that breaks a table constraint makes the call throw,
                // which the catch below turns into false.
                String sql = @"INSERT INTO AIProductMapping (uid, userId, detectResult, clickResult,clickResultName,clickCount,hitCount,updateTime,score,studyReultKey,formAPI)
                VALUES (@uid, @userId, @detectResult, @clickResult,@clickResultName,@clickCount,@hitCount,@updateTime,@score,@studyReultKey,@formAPI)";
                using (DBThreadConnection connection = DBConnectionFactory.Create())
                {
                    // Parameters bind by name, so their order in the array does not have to follow
                    // the column list; the result is true only when at least one row was inserted.
                    result = connection.ExecuteNonQuery(sql, new SQLiteParameter[]
                {
                    new SQLiteParameter("@uid",  model.Uid),
                    new SQLiteParameter("@userId", model.UserId),
                    new SQLiteParameter("@detectResult",  model.DetectResult),
                    new SQLiteParameter("@clickResultName",  model.ClickResultName),
                    new SQLiteParameter("@clickResult",  model.ClickResult),
                    new SQLiteParameter("@clickCount",  model.ClickCount),
                    new SQLiteParameter("@hitCount",  model.HitCount),
                    new SQLiteParameter("@updateTime",  model.UpdateTime),
                    new SQLiteParameter("@score",  model.Score),
                    new SQLiteParameter("@studyReultKey",  studyReultKey),
                    new SQLiteParameter("@formAPI",  model.FormAPI)
                }) > 0;
                }
            }
            catch (Exception ee)
            {
                // The log call is not awaited; the method returns false right after it.
                LoggerFactory.GetLogger().ErrorAsync("AddAIProductMapping出错：" + ee.ToString());
            }
           
            return result;
        }


        /// <summary>
        /// 替换或者添加
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public bool ReplaceAIProductMapping(List<AIProductMapping> list)
        {
            // The connection and transaction are opened outside the try, so a failure while
            // opening them reaches the caller instead of becoming false.
            Boolean result = false;
            using (DBThreadConnection connection = DBConnectionFactory.Create())
            {
                using (TransactionWrapper transaction = connection.BeginTransaction())
                {
                    try
                    {
                     
                        // REPLACE INTO is SQLite's INSERT OR REPLACE: a row that clashes on a
                        // unique or primary key is removed and the new one written. Unlike the
                        // single insert, each item's own StudyReultKey is stored as given, not
                        // recomputed.
                        var sql = @"Replace INTO AIProductMapping (uid, userId, detectResult, clickResult,clickResultName,clickCount,hitCount,updateTime,score,studyReultKey,formAPI)
                                        VALUES (@uid, @userId, @detectResult, @clickResult,@clickResultName,@clickCount,@hitCount,@updateTime,@score,@studyReultKey,@formAPI)";
                        // The per-row affected count is ignored; an empty list commits an empty
                        // transaction and returns true.
                        foreach (var item in list)
                        {
                            transaction.ExecuteNonQuery(sql, new DbParameter[]
                            {
                                new SQLiteParameter("@uid",  item.Uid),
                                new SQLiteParameter("@userId", item.UserId),
                                new SQLiteParameter("@detectResult",  item.DetectResult),
                                new SQLiteParameter("@clickResultName",  item.ClickResultName),
                                new SQLiteParameter("@clickResult",  item.ClickResult),
                                new SQLiteParameter("@clickCount",  item.ClickCount),
                                new SQLiteParameter("@hitCount",  item.HitCount),
                                new SQLiteParameter("@updateTime",  item.UpdateTime),
                                new SQLiteParameter("@score",  item.Score),
                                new SQLiteParameter("@studyReultKey", item.StudyReultKey),
                                new SQLiteParameter("@formAPI",  item.FormAPI)
                            });
                        }

                        // Commit happens only after every row was written, so the batch lands as a
                        // whole or not at all.
                        transaction.Commit();
                        result = true;
                        
                    }
                    catch (Exception ee)
                    {
                        // Any failing row rolls back every row written earlier in this batch.
                        transaction.Rollback();
                        result = false;
                        LoggerFactory.GetLogger().ErrorAsync("AddAIProductMapping出错：" + ee.ToString());
                       
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Inserts only the items whose (DetectResult, ClickResult) pair is not found in the table;
        /// rows already present are left as they are, and nothing existing is updated.
        /// </summary>
        public Boolean BatchUpdateOrAdd(List<AIProductMapping> list)
        {
            bool result = false;
            // The whole table is read before the transaction and outside the try, so a failure
            // here reaches the caller. The existence check runs against this snapshot only, so two
            // items in the list with the same new pair are both inserted.
            var allFoodList = GetAllProductMapping(string.Empty);

            var settingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();
            // Read once for the batch, so every new key in this call uses the same version prefix.
            var jsonVersion = settingRepository.GetValue(SystemSettingKey.AIProductMappingJsonVersion, "1.0");

            using (DBThreadConnection connection = DBConnectionFactory.Create())
            {
                using (TransactionWrapper transaction = connection.BeginTransaction())
                {
                    try
                    {
                        var addSql = @"INSERT INTO AIProductMapping (uid, userId, detectResult, clickResult,clickResultName,clickCount,hitCount,updateTime,score,studyReultKey,formAPI)
                                            VALUES (@uid, @userId, @detectResult, @clickResult,@clickResultName,@clickCount,@hitCount,@updateTime,@score,@studyReultKey,@formAPI)";
                        foreach (var item in list)
                        {
                            // The match ignores userId, so a pair stored for any user counts as
                            // existing. Each item scans the full snapshot.
                            var exists = allFoodList.Any(t => t.DetectResult == item.DetectResult && t.ClickResult == item.ClickResult);
                            if (!exists)
                            {
                                // Same key recipe as AddAIProductMapping: version, detect result
                                // and click result joined, MD5, upper-case hex.
                                var stryuanban = string.Format("{0}{1}{2}", jsonVersion, item.DetectResult, item.ClickResult);
                                var studyReultKey = MD5Crypto.EncryptOutputHex(stryuanban).ToUpper();
                                // The caller's list items are changed in place: each new item gets
                                // a fresh Uid and the current account's integer user id from
                                // SecurityContext.
                                item.Uid = UIdGenerator.CreateNew();
                                item.UserId= SecurityContext.Account.UserIdInt;
                                transaction.ExecuteNonQuery(addSql, new DbParameter[]
                                {
                                new SQLiteParameter("@uid",  item.Uid),
                                new SQLiteParameter("@userId", item.UserId),
                                new SQLiteParameter("@detectResult",  item.DetectResult),
                                new SQLiteParameter("@clickResultName",  item.ClickResultName),
                                new SQLiteParameter("@clickResult",  item.ClickResult),
                                new SQLiteParameter("@clickCount",  item.ClickCount),
                                new SQLiteParameter("@hitCount",  item.HitCount),
                                new SQLiteParameter("@updateTime",  item.UpdateTime),
                                new SQLiteParameter("@score",  item.Score),
                                new SQLiteParameter("@studyReultKey",  studyReultKey),
                                new SQLiteParameter("@formAPI",  item.FormAPI)
                                });
                            }

                        }

                        // Reached only when every insert succeeded; items already present were
                        // skipped, not counted.
                        transaction.Commit();
                        result = true;
                    }
                    catch (Exception ee)
                    {
                        result = false;
                        // Logged before the rollback; result is false and the exception is not
                        // rethrown.
                        LoggerFactory.GetLogger().ErrorAsync("BatchUpdateOrAdd出错：",ee);
                        transaction.Rollback();
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// sqlWhere is appended to the statement as raw SQL text, so it must be a complete
        /// condition fragment; a blank value deletes every row.
        /// </summary>
        public bool DeleteAIProductMapping(string sqlWhere)
        {
            var result = false;
            try
            {
                using (DBThreadConnection connection = DBConnectionFactory.Create())
                {
                    // Counts rows first because deleting from an empty table affects zero rows,
                    // which would otherwise be reported as false.
                    var rowsCountObj = connection.ExecuteScalar("select count(1) from AIProductMapping", new SQLiteParameter[0]);//获取当前表的记录数
                    // A null scalar is treated as 0 rows.
                    var rowsCount = Convert.ToInt32(rowsCountObj ?? 0);//转整型
                    if (rowsCount > 0)
                    {
                        // "where 1=1" lets the optional condition be added with a leading "and"
                        // whether or not one is given.
                        var sql = "delete from AIProductMapping where 1=1 ";
                        if (!string.IsNullOrWhiteSpace(sqlWhere))
                        {
                            sql += " and " + sqlWhere;
                        }
                        // With rows present but none matching the condition, the result is false.
                        result = connection.ExecuteNonQuery(sql, new SQLiteParameter[0]) > 0;
                    }
                    else
                    {
                        // An empty table counts as a successful delete.
                        result = true;
                    }
                }
            }
            catch (Exception ee)
            {
                LoggerFactory.GetLogger().ErrorAsync("删除DeleteAIProductMapping报错：", ee);
            }
            return result;
        }
        /// <summary>
        /// 根据AI识别的结果查询结果
        /// </summary>
        /// <param name="aiProductList"></param>
        /// <returns></returns>
        public IEnumerable<Product> GetAIProductMapping(List<ProductImageRecognitionResponseModel> aiProductList, decimal compareScore = 0.70M)
        {
            // Walks the recognition results in order. The first one scoring above compareScore
            // (0.70 by default) that finds mapping rows replaces the result outright and ends the
            // loop, so products gathered from earlier lower-scoring entries are dropped;
            // below-threshold entries add their products to the list instead.
            List<Product> result = new List<Product>();
            try
            {
                // Uses the thread connection rather than a new one from the factory.
                using (DBThreadConnection connection = DBThreadConnection.GetThreadConnection())
                {
                    // sql carries over from one loop pass to the next; it is reset after an
                    // above-threshold pass and grown during below-threshold passes.
                    String sql = string.Empty;
                    //查询出来的AI识别结果
                    foreach (var productImage in aiProductList)
                    {
                        // Score is cast to decimal so it compares exactly with the decimal
                        // threshold; a value equal to the threshold counts as below it.
                        var productName = productImage.AIScanProductName;
                        //达到阈值，只取相似度最高的1个结果.
                        if ((decimal)productImage.Score > compareScore)
                        {
                            // Up to 10 mapping rows for this label whose stored score also exceeds
                            // the threshold, most hits first; the outer select adds no filter.
                            sql = @"select * from (
                                        select a.detectResult as detectResult, a.score as score,b.* from AIProductMapping a
                                        left join product b on a.clickResult =b.barcode
                                        where a.detectResult=@detectResult and a.score> @score  order by a.hitCount desc limit 10
                                        ) a";
                            var dt = connection.GetDataTable(sql, new DbParameter[]{new SQLiteParameter("@detectResult", productName ),
                                                                                              new SQLiteParameter("@score", compareScore)
                                                                                            });
                            // Nothing stored above the threshold, so the query is repeated without
                            // the score condition; @score is still bound but not used.
                            if (dt == null || dt.Rows.Count == 0)
                            {
                                //没有相似度达到阈值的，再去根据查询数据
                                sql = @"select  a.detectResult as detectResult, a.score as score, b.* from AIProductMapping a
                                left join product b on a.clickResult =b.barcode
                                where a.detectResult=@detectResult order by a.hitCount desc limit 10";
                                dt = connection.GetDataTable(sql, new DbParameter[]{new SQLiteParameter("@detectResult", productName ),
                                                                                            new SQLiteParameter("@score", compareScore)
                                                                                            });
                            }
                            
                            // Only a non-empty table ends the loop; otherwise the next recognition
                            // result is tried.
                            if (dt != null && dt.Rows.Count > 0)
                            {
                                result = dt.ToObjects(row => Product.CreateProduct(row), reverseOrder: true);
                                break;//达到阈值，只取相似度最高的1个结果，不需要再遍历，直接跳出循环.
                            }

                            // Clearing sql keeps this pass's query from being put in front of a
                            // later union all.
                            sql = string.Empty;
                        }
                        else
                        {


                            // A non-empty sql here holds queries from earlier below-threshold
                            // passes, so the new subquery is joined to them with union all.
                            if (!string.IsNullOrWhiteSpace(sql)) { sql += " union all  "; }

                            //没有达到阈值，获取相关结果相加
                            sql += @"select * from (
                                        select a.detectResult as detectResult, a.score as score, b.* from AIProductMapping a
                                        left join product b on a.clickResult = b.barcode
                                        where a.detectResult=@detectResult order by a.hitCount desc limit 5
                            ) a";
                            // @score is bound but none of these subqueries reference it.
                            var dt = connection.GetDataTable(sql, new DbParameter[]{new SQLiteParameter("@detectResult", productName ),
                                                                                            new SQLiteParameter("@score", compareScore)
                                                                                           });
                            if (dt != null && dt.Rows.Count > 0)
                            {
                                var list222 = dt.ToObjects(row => Product.CreateProduct(row), reverseOrder: true);
                                // Skips products whose name already appears in the result, so a
                                // product reached through several labels is listed once.
                                var newLlist = list222.Where(t => !result.Any(a => a.name == t.name));
                                result.AddRange(newLlist);
                            }
                        }
                    }

                    return result;
                }
            }
            catch (Exception ee)
            {
                LoggerFactory.GetLogger().ErrorAsync("GetAIProductMapping出错：" + ee.ToString());
                // Returns the products collected before the exception, which may be an empty list.
                return result;
            }
        }



        /// <summary>
        /// 获取所有的映射，不要频繁调用。数据量会很大。
        /// </summary>
        /// <param name="sqlWhere"></param>
        /// <returns></returns>
        public IEnumerable<AIProductMapping> GetAllProductMapping(string sqlWhere)
        {
            // sqlWhere goes into the builder's Where as given; a blank value loads the whole
            // table, which BatchUpdateOrAdd depends on.
            var sql = SqlStatements.Select("*")
                .From("AIProductMapping");
            if (!string.IsNullOrWhiteSpace(sqlWhere))
            {
                sql = sql.Where(sqlWhere);
            }
            DataTable table;
            using (DBThreadConnection connection = DBConnectionFactory.Create())
            {
                // The connection is disposed before the rows are turned into objects, since the
                // DataTable holds the data on its own.
                table = connection.GetDataTable(sql);
            }
            var ListModels = table.ToObjects(row => AIProductMapping.CreateAIProductMapping(row), reverseOrder: true);
            return ListModels;
        }


        /// <summary>
        /// 获取最后一条映射
        /// </summary>
        /// <returns></returns>
        public AIProductMapping GetLastUpdateProductMapping()
        {
            // Only rows with formAPI=1 are considered; sorting by updateTime descending with limit
            // 1 picks the newest one.
            String sql = "Select * From AIProductMapping where formAPI=1  order by  updatetime desc limit 1";
            DataTable table;
            using (DBThreadConnection connection = DBConnectionFactory.Create())
            {
                table = connection.GetDataTable(sql);
            }
            var ListModels = table.FirstOrDefault(row => AIProductMapping.CreateAIProductMapping(row), reverseOrder: true);
            return ListModels;
        }





        /// <summary>
        /// 修改AIProductMapping（只是记录修改，不记录新增）
        /// 如果检测到表中没有，则添加
        /// </summary>
        /// <param name="model">AIProductMapping</param>
        /// <returns>修改结果</returns>
        public bool ModifyAIProductMapping(AIProductMapping model, ProductDataSourceTypeEnum aIProductScanType)
        {
            // A null model returns false before any database work.
            if (model == null) return false;
            try
            {
                using (DBThreadConnection connection = DBThreadConnection.GetThreadConnection())
                {
                    // Ordered by score descending so that, if several rows match, Rows[0] holds
                    // the highest stored score used below.
                    String sql = @"select * from  AIProductMapping where detectResult=@detectResult and clickResult= @clickResult and userId=@userId order by score desc";
                    var idt = connection.GetDataTable(sql, new DbParameter[]{new SQLiteParameter("@detectResult", model.DetectResult),
                                                                                              new SQLiteParameter("@clickResult", model.ClickResult),
                                                                                              new SQLiteParameter("@userId", model.UserId)});
                    if (idt != null && idt.Rows.Count > 0)
                    {
                        var result = false;
                        // One timestamp is taken so that every update in this call writes the same
                        // time.
                        var updateTime = DateTime.Now;
                        // Values other than Normal and AIScan match no case, so an existing row is
                        // left unchanged and false is returned.
                        switch (aIProductScanType)
                        {
                            //手动搜索
                            case ProductDataSourceTypeEnum.Normal:
                                
                                // A manual pick counts only as a click: hitCount and score stay as
                                // they are.
                                var sqlMan = "update AIProductMapping set clickCount=clickCount+1,updateTime=@updateTime  where detectResult=@detectResult and clickResult= @clickResult and userId=@userId";
                                result = connection.ExecuteNonQuery(sqlMan, new SQLiteParameter[]{new SQLiteParameter("@userId", model.UserId),
                                                                                              new SQLiteParameter("@detectResult", model.DetectResult),
                                                                                              new SQLiteParameter("@clickResult", model.ClickResult),
                                                                                              new SQLiteParameter("@updateTime", updateTime)}) > 0;
                                break;
                            case ProductDataSourceTypeEnum.AIScan:
                                decimal dbscore;
                                // When the stored score is null or does not parse, dbscore stays
                                // 0, so any positive incoming score replaces it.
                                decimal.TryParse(idt.Rows[0]["score"]?.ToString(), out dbscore);
                                var whereSql = "where detectResult=@detectResult and clickResult= @clickResult and userId=@userId";
                                var sardSql = "update AIProductMapping set clickCount=clickCount+1,hitCount=hitCount+1,updateTime=@updateTime  ";
                                // The stored score only ever rises: stored 0.6 with incoming 0.8
                                // becomes 0.8, while incoming 0.5 leaves 0.6.
                                if (dbscore < model.Score)
                                {
                                    sardSql = "update AIProductMapping set clickCount=clickCount+1,hitCount=hitCount+1,updateTime=@updateTime,score=@score  ";
                                }
                                // The WHERE clause is appended after the SET part is chosen, so
                                // both variants update the same rows.
                                sardSql += whereSql;
                                // @score is bound even when the chosen statement does not use it.
                                result = connection.ExecuteNonQuery(sardSql, new SQLiteParameter[]{new SQLiteParameter("@userId", model.UserId),
                                                                                              new SQLiteParameter("@detectResult", model.DetectResult),
                                                                                              new SQLiteParameter("@clickResult", model.ClickResult),
                                                                                              new SQLiteParameter("@score", model.Score),
                                                                                              new SQLiteParameter("@updateTime", updateTime)}) > 0;

                                break;
                        }

                        return result;
                    }
                    else
                    {

                        // A new row starts at one click and no hits; AddAIProductMapping then
                        // computes its studyReultKey.
                        model.ClickCount = 1;
                        model.HitCount = 0;
                        model.UpdateTime = DateTime.Now;
                        return AddAIProductMapping(model);
                    }

                }
            }
            catch (Exception ee)
            {
                LoggerFactory.GetLogger().ErrorAsync("ModifyAIProductMapping出错：" + ee.ToString());
                return false;
            }
        }

        #region V3.0相关的映射
        /// <summary>
        /// V3.0映射：修改AIProductMapping（只是记录修改）
        /// 如果检测到表中没有，则添加
        /// </summary>
        /// <param name="model">AIProductMapping</param>
        /// <returns>修改结果</returns>
        public bool ModifyAIProductMappingV3(AIProductMapping model)
        {
            // Same lookup as ModifyAIProductMapping, but every existing row gets both counters
            // bumped and its score averaged, with no split by scan type.
            if (model == null) return false;
            try
            {
                using (DBThreadConnection connection = DBThreadConnection.GetThreadConnection())
                {
                    String sql = @"select * from  AIProductMapping where detectResult=@detectResult and clickResult= @clickResult and userId=@userId order by score desc";
                    var idt = connection.GetDataTable(sql, new DbParameter[]{new SQLiteParameter("@detectResult", model.DetectResult),
                                                                                              new SQLiteParameter("@clickResult", model.ClickResult),
                                                                                              new SQLiteParameter("@userId", model.UserId)});
                    // Rows found means the pair already exists for this user; otherwise a new row
                    // is added below.
                    if (idt != null && idt.Rows.Count > 0)
                    {
                        var result = false;
                        var updateTime = DateTime.Now;
                        //点击次数(客户端累计总次数).显示的时候排序用
                        //识别次数(云端服务器累计识别选择总次数)
                        //score,累计平均识别分数                       
                        var sardSql = "update AIProductMapping set clickCount=clickCount+1,hitCount=hitCount+1,updateTime=@updateTime,"
                                      + "score=(score*clickCount+@score)/(clickCount+1) ";
                        // SQL evaluates every SET expression with the row's old values, so the
                        // score is a running mean weighted by the old clickCount: score 0.6,
                        // clickCount 3 and incoming 0.8 give (0.6*3+0.8)/4 = 0.65, and clickCount
                        // becomes 4.
                        sardSql += "where detectResult=@detectResult and clickResult= @clickResult and userId=@userId";
                        result = connection.ExecuteNonQuery(sardSql, new SQLiteParameter[] {
                                                                                              new SQLiteParameter("@userId", model.UserId),
                                                                                              new SQLiteParameter("@detectResult", model.DetectResult),
                                                                                              new SQLiteParameter("@clickResult", model.ClickResult),
                                                                                              new SQLiteParameter("@updateTime", updateTime),
                                                                                              new SQLiteParameter("@score", model.Score)}) > 0;
                        return result;
                    }
                    else
                    {

                        // Starts the new row at one click and no hits, as in
                        // ModifyAIProductMapping.
                        model.ClickCount = 1;
                        model.HitCount = 0;
                        model.UpdateTime = DateTime.Now;
                        return AddAIProductMapping(model);
                    }

                }
            }
            catch (Exception ee)
            {
                LoggerFactory.GetLogger().ErrorAsync("ModifyAIProductMapping出错：" + ee.ToString());
                return false;
            }
        }
        #endregion
        /// <summary>
        /// 根据当前服务器的识别结果作为条件，查询相关的产品
        /// </summary>
        /// <param name="productImageRecognitionResponseModel"></param>
        /// <param name="compareScore">比较的分数，如果为空，则不根据分数比较</param>
        /// <returns></returns>
        public IEnumerable<Product> GetAIProductMapping(ProductImageRecognitionResponseModel productImageRecognitionResponseModel, decimal? compareScore)
        {
            // A null compareScore drops the score filter. Both branches return at most 15 rows,
            // most hits first, for products that are enabled or have no enable value.
            List<Product> result = new List<Product>();
            try
            {
                using (DBThreadConnection connection = DBThreadConnection.GetThreadConnection())
                {
                    var sql = string.Empty;
                    // A null request model throws here; the catch logs it and returns the empty
                    // list.
                    var productName = productImageRecognitionResponseModel.AIScanProductName;
                    if (compareScore.HasValue)
                    {
                        // The b.barcode!='' test also drops mapping rows with no matching product,
                        // because a NULL barcode fails it, so the left join acts like an inner
                        // join here.
                        sql = @"select * from (
                                        select a.detectResult as detectResult, a.score as score,b.* from AIProductMapping a
                                        left join product b on b.barcode=a.clickResult 
                                        where (b.enable IS NULL OR b.enable == 1) and a.detectResult=@detectResult and a.score> @score and b.barcode!='' order by a.hitCount desc limit 15
                                        ) a";
                        var dt = connection.GetDataTable(sql, new DbParameter[]{new SQLiteParameter("@detectResult", productName ),
                                                                                              new SQLiteParameter("@score", compareScore)
                                                                                            });
                        if (dt != null && dt.Rows.Count > 0)
                        {
                            // Replaces the empty list only when rows were found; otherwise the
                            // empty list is returned.
                            result = dt.ToObjects(row => Product.CreateProduct(row), reverseOrder: true);
                        }
                    }
                    else//没有达到阈值，获取相关结果相加
                    {

                        // The same query without the score condition, so only the @detectResult
                        // parameter is bound.
                        sql = @"select * from (
                                        select a.detectResult as detectResult, a.score as score,b.* from AIProductMapping a
                                        left join product b on b.barcode=a.clickResult
                                        where (b.enable IS NULL OR b.enable == 1) and a.detectResult=@detectResult and b.barcode!='' order by a.hitCount desc limit 15
                                        ) a";

                        var dt = connection.GetDataTable(sql, new DbParameter[]{new SQLiteParameter("@detectResult", productName )
                                                                                           });
                        if (dt != null && dt.Rows.Count > 0)
                        {
                            result = dt.ToObjects(row => Product.CreateProduct(row), reverseOrder: true);

                        }
                    }


                    return result;
                }
            }
            catch (Exception ee)
            {
                LoggerFactory.GetLogger().ErrorAsync("GetAIProductMapping2出错：" + ee.ToString());
                return result;
            }
        }

        /// <summary>
        /// 根据当前服务器的识别结果作为条件，查询相关的产品
        /// </summary>
        /// <param name="productNameList"></param>
        /// <param name="compareScore">比较的分数，如果为空，则不根据分数比较</param>
        /// <returns></returns>
        public IEnumerable<Product> GetAIProductMapping(List<String> productNameList, decimal? compareScore)
        {
            // Same lookup as the single-label overload but over several labels at once, with an
            // extra filter on productOption's hide flags.
            List<Product> result = new List<Product>();
            try
            {
                using (DBThreadConnection connection = DBThreadConnection.GetThreadConnection())
                {
                    var sql = string.Empty;
                    // Each label gets its own numbered parameter, so the labels are never written
                    // into the SQL text: ["a","b"] become @name0 and @name1.
                    var nameParameters = productNameList.Select((o, i) => new SQLiteParameter("@name" + i, o.ToString())).ToList();
                    // Joins the parameter names into the IN list, e.g. "@name0,@name1" gives "in
                    // (@name0,@name1)".
                    var productStr = string.Join(",", nameParameters.Select(p => p.ParameterName).ToArray());
                    // The limit of 15 applies across all labels together, not to each label.
                    if (compareScore.HasValue)
                    {
                        //v4.3：显示粗体条件：匹配的结果必须，在文档里勾选了“在点单里隐藏”或者“在扫码界面隐藏”(添加隐藏条件ifnull(c.hideFromOrder,0)=1 Or ifnull(c.hideFromEShop,0) <> 1)，或者匹配的结果必须为未启用状态
                        sql = @"select * from (
                                        select a.detectResult as detectResult, a.score as score,b.* from AIProductMapping a
                                        left join product b on b.barcode=a.clickResult 
                                        LEFT JOIN productOption c ON  c.productUId = b.uId 
                                        where (b.enable IS NULL OR b.enable == 1) and (ifnull(c.hideFromOrder, 0) = 1 Or ifnull(c.hideFromEShop, 0) <> 1) 
                                        and  a.detectResult in (" + productStr + ") and a.score> @score and b.barcode!='' order by a.hitCount desc limit 15" +//匹配所有相关的
                                        ") a";
                        // Starts from a copy of the name parameters and adds @score, so
                        // nameParameters itself stays without it.
                        var parameters = new List<DbParameter>(nameParameters);
                        parameters.Add(new SQLiteParameter("@score", compareScore));
                        var dt = connection.GetDataTable(sql, parameters.ToArray());
                        if (dt != null && dt.Rows.Count > 0)
                        {
                            result = dt.ToObjects(row => Product.CreateProduct(row), reverseOrder: true);
                        }
                    }
                    else//没有达到阈值，获取相关结果相加
                    {
                        // The same query without the score condition; only the name parameters are
                        // bound.
                        sql = @"select * from (
                                        select a.detectResult as detectResult, a.score as score,b.* from AIProductMapping a
                                        left join product b on b.barcode=a.clickResult
                                        LEFT JOIN productOption c ON  c.productUId = b.uId 
                                        where (b.enable IS NULL OR b.enable == 1) and (ifnull(c.hideFromOrder, 0) = 1 Or ifnull(c.hideFromEShop, 0) <> 1) 
                                        and a.detectResult in (" + productStr + ") and b.barcode!='' order by a.hitCount desc limit 15" +//匹配所有相关的
                                        ") a";
                        var dt = connection.GetDataTable(sql, nameParameters.ToArray());
                        if (dt != null && dt.Rows.Count > 0)
                        {
                            result = dt.ToObjects(row => Product.CreateProduct(row), reverseOrder: true);

                        }
                    }


                    return result;
                }
            }
            catch (Exception ee)
            {
                LoggerFactory.GetLogger().ErrorAsync("GetAIProductMapping3出错：" + ee.ToString());
                // Returns what was collected before the exception, usually the empty list.
                return result;
            }
        }
    }
}
