/*
 * Stores and maintains AI study log rows in the AIStudyLogs table of the main SQLite database.
 * Single logs and mapping-based logs go through the same parameterised insert, while batch inserts
 * and sent-status updates each run in one transaction on one connection. A sync flow can read rows
 * by isSent, mark them with UpdateSent by uid, and later purge sent rows by age. SQLite errors are
 * logged and reported as false or an empty list, except in DeleteSentAiStudyLog, where they
 * propagate.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.Persistence;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using PeltaLin.Infrastructure.Data;

namespace PeltaLin.Domain.Repositories.Implementations
{
    /// <summary>
    /// Each method opens its own connection from DBConnectionFactory and disposes it before
    /// returning, so no connection or transaction is shared between calls.
    /// </summary>
    public class AiStudyLogRepository : IAiStudyLogRepository
    {
        #region Add
        /// <summary>
        /// 新增学习日志
        /// </summary>
        /// <param name="model"></param>
        /// <returns>是否成功</returns>
        public bool Add(AiStudyLog model)
        {
            // Stays false unless the insert reports at least one affected row or a SQLiteException
            // is caught.
            var result = false;
            var sql = "INSERT INTO AIStudyLogs (userId,uid,studyReultKey,deviceNumber,model,algorithmVersion,detectResult,clickResult,clickCount,score,hitCount,isSent,sentDateTime,updateDateTime,createDateTime)" +
                      " VALUES(@userId,@uid,@studyReultKey,@deviceNumber,@model,@algorithmVersion,@detectResult,@clickResult,@clickCount,@score,@hitCount,@isSent,@sentDateTime,@updateDateTime,@createDateTime);";
            try
            {
                // Every column is bound by name, and each model property maps one to one onto the
                // column list in the insert text.
                var args = new[]{
                     new SQLiteParameter("@userId", model.userId),
                     new SQLiteParameter("@uid", model.uid),
                     new SQLiteParameter("@studyReultKey", model.studyReultKey),
                     new SQLiteParameter("@deviceNumber", model.deviceNumber),
                     new SQLiteParameter("@model", model.model),
                     new SQLiteParameter("@algorithmVersion", model.algorithmVersion),
                     new SQLiteParameter("@detectResult", model.detectResult),
                     new SQLiteParameter("@clickResult", model.clickResult),
                     new SQLiteParameter("@clickCount", model.clickCount),
                     new SQLiteParameter("@score", model.score),
                     new SQLiteParameter("@hitCount", model.hitCount),
                     new SQLiteParameter("@isSent", model.isSent),
                     new SQLiteParameter("@sentDateTime", model.sentDateTime),
                     new SQLiteParameter("@updateDateTime", model.updateDateTime),
                     new SQLiteParameter("@createDateTime", model.createDateTime),
                    };
                using (var conn = DBConnectionFactory.Create(Databases.Main))
                {
                    // The affected-row count is compared with zero, so a successful single-row
                    // insert yields true.
                    result = conn.ExecuteNonQuery(sql, args) > 0;
                }
            }
            catch (SQLiteException ex)
            {
                // The error is logged and the method falls through to return false instead of
                // throwing; exceptions other than SQLiteException are not caught here.
                LoggerFactory.GetLogger().ErrorAsync($"AiStudyLogRepository失败：{ex.ToString()}");
            }

            return result;
        }

        /// <summary>
        /// 批量新增学习日志
        /// </summary>
        /// <param name="list"></param>
        /// <returns>是否成功</returns>
        public bool Add(List<AiStudyLog> list)
        {
            var result = false;
            var sql = "INSERT INTO AIStudyLogs (userId,uid,studyReultKey,deviceNumber,model,algorithmVersion,detectResult,clickResult,clickCount,score,hitCount,isSent,sentDateTime,updateDateTime,createDateTime)" +
                      " VALUES(@userId,@uid,@studyReultKey,@deviceNumber,@model,@algorithmVersion,@detectResult,@clickResult,@clickCount,@score,@hitCount,@isSent,@sentDateTime,@updateDateTime,@createDateTime);";
            // The connection and the transaction are both disposed at the end of the block,
            // whether the loop finishes or an exception is caught.
            using (var conn = DBConnectionFactory.Create(Databases.Main))
            using (var tran = conn.BeginTransaction())
            {
                try
                {
                    // An empty list runs no statements, commits an empty transaction and returns
                    // true.
                    foreach (var item in list)
                    {
                        // A fresh parameter array is built for every item because the values
                        // change per row while the SQL text stays the same.
                        var args = new[]{
                     new SQLiteParameter("@userId", item.userId),
                     new SQLiteParameter("@uid", item.uid),
                     new SQLiteParameter("@studyReultKey", item.studyReultKey),
                     new SQLiteParameter("@deviceNumber", item.deviceNumber),
                     new SQLiteParameter("@model", item.model),
                     new SQLiteParameter("@algorithmVersion", item.algorithmVersion),
                     new SQLiteParameter("@detectResult", item.detectResult),
                     new SQLiteParameter("@clickResult", item.clickResult),
                     new SQLiteParameter("@clickCount", item.clickCount),
                     new SQLiteParameter("@score", item.score),
                     new SQLiteParameter("@hitCount", item.hitCount),
                     new SQLiteParameter("@isSent", item.isSent),
                     new SQLiteParameter("@sentDateTime", item.sentDateTime),
                     new SQLiteParameter("@updateDateTime", item.updateDateTime),
                     new SQLiteParameter("@createDateTime", item.createDateTime),
                    };
                        tran.ExecuteNonQuery(sql, args);
                    }
                    // Rows become permanent together only here, after every insert in the loop has
                    // run without an exception.
                    tran.Commit();
                    // Success means the commit ran, not that any row count was checked; per-row
                    // results are ignored.
                    result = true;
                }
                catch (SQLiteException ex)
                {
                    result = false;
                    LoggerFactory.GetLogger().ErrorAsync($"批量AddAiStudyLog失败：{ex.ToString()}");
                }
            }
            return result;
        }

        /// <summary>
        /// 添加AI菜名库学习日志
        /// </summary>
        /// <param name="aiStudyProductMappingModel"></param>
        /// <returns></returns>
        public bool Add(AIStudyProductMapping aiStudyProductMappingModel)
        {
            // A null mapping is rejected before any hashing or database work.
            if (aiStudyProductMappingModel == null) return false;
            // The three values are concatenated with no separator, so versions "1" and "12" with
            // detect results "23" and "3" (same click result) produce the same string and the same
            // key.
            var StudyReult = $"{aiStudyProductMappingModel.algorithmVersion}{aiStudyProductMappingModel.DetectResult}{aiStudyProductMappingModel.ClickResult}";
            // studyReultKey is the upper-cased hex output of MD5Crypto over that concatenated
            // string.
            var studyReultKey = PeltaLin.Infrastructure.Security.MD5Crypto.EncryptOutputHex(StudyReult, null, true).ToUpper();
            // isSent, sentDateTime and updateDateTime are not set here, so the inserted row
            // carries whatever values AiStudyLog gives them by default.
            AiStudyLog model = new AiStudyLog()
            {
                algorithmVersion = aiStudyProductMappingModel.algorithmVersion,
                deviceNumber = aiStudyProductMappingModel.deviceNumber,
                model = aiStudyProductMappingModel.model,
                clickCount = aiStudyProductMappingModel.ClickCount,
                clickResult = aiStudyProductMappingModel.ClickResult,
                createDateTime = DateTime.Now,
                detectResult = aiStudyProductMappingModel.DetectResult,
                hitCount = aiStudyProductMappingModel.HitCount,
                score = aiStudyProductMappingModel.Score,
                userId = aiStudyProductMappingModel.UserId,
                uid = UIdGenerator.CreateNew(),
                studyReultKey = studyReultKey,
            };
            // Delegates to the single-row Add, so its error handling and true/false result apply
            // unchanged.
            return Add(model);
        }
        #endregion

        #region Get
        /// <summary>
        /// 获取学习信息
        /// </summary>
        /// <param name="isSent"></param>
        /// <returns></returns>
        public IEnumerable<AiStudyLog> GetAiStudyLogList(int isSent)
        {
            // Returned when a SQLiteException is caught, so callers get an empty sequence instead
            // of null.
            var result = new List<AiStudyLog>();
            try
            {
                var args = new[]
                {
                    new SQLiteParameter("@isSent", isSent),
                };
                var sql = "select * FROM AiStudyLogs where isSent=@isSent";
                DataTable dt;
                using (var conn = DBConnectionFactory.Create(Databases.Main))
                {
                    // The table is filled and the connection closed before mapping, so row
                    // conversion runs without a connection open.
                    dt = conn.GetDataTable(sql, args);
                }
                // Each DataRow is turned into an AiStudyLog by AiStudyLog.Create; exceptions other
                // than SQLiteException raised during mapping are not caught.
                return dt.ToObjects(row => AiStudyLog.Create(row));
            }
            catch (SQLiteException ex)
            {
                LoggerFactory.GetLogger().ErrorAsync($"GetAiStudyLogList失败：{ex.ToString()}");
            }
            return result;
        }
        #endregion

        #region update
        /// <summary>
        /// 更新数据传输状态
        /// </summary>
        /// <returns></returns>
        public bool UpdateSent(List<AiStudyLog> list)
        {
            var result = false;
            // Rows are matched by uid only; a uid that matches no row updates nothing and does not
            // count as a failure.
            var sql = "update AiStudyLogs set sentDateTime=@sentDateTime,isSent=@isSent where uid=@uid;";
            using (var conn = DBConnectionFactory.Create(Databases.Main))
            using (var tran = conn.BeginTransaction())
            {
                try
                {
                    foreach (var item in list)
                    {
                        var args = new[]{
                           new SQLiteParameter("@uid", item.uid),
                           new SQLiteParameter("@sentDateTime", item.sentDateTime),
                           new SQLiteParameter("@isSent", item.isSent),
                        };

                        tran.ExecuteNonQuery(sql, args);
                    }
                    // All status changes in the list are committed together; an empty list commits
                    // nothing and still returns true.
                    tran.Commit();
                    result = true;
                }
                catch (SQLiteException ex)
                {
                    result = false;
                    // On a SQLiteException the transaction is rolled back, so none of the list's
                    // status changes are kept.
                    tran.Rollback();
                    LoggerFactory.GetLogger().ErrorAsync($"AiStudyLog_UpdateSent失败：{ex.ToString()}");
                }
            }
            return result;
        }

        /// <summary>
        /// 删除已传输的日志
        /// </summary>
        /// <param name="day"></param>
        /// <returns></returns>
        public bool DeleteSentAiStudyLog(int day)
        {
            var result = false;
            // SQLite's 'now' is UTC, so with day = 7 the offset becomes '-7 day' and the cut-off
            // is UTC midnight seven days before today; only rows already marked isSent=1 and
            // created before that point are removed.
            var sql = "delete from AiStudyLogs where isSent=1 and createDateTime< datetime('now', 'start of day', @dayOffset)";
            var args = new[]
            {
                new SQLiteParameter("@dayOffset", $"-{day} day"),
            };

            using (var conn = DBConnectionFactory.Create(Databases.Main))
            {
                // Returns true only if at least one row was deleted, and there is no try/catch
                // here, so a SQLiteException reaches the caller.
                result = conn.ExecuteNonQuery(sql, args) > 0;
            }
            return result;
        }
        #endregion
    }
}
