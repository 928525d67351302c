/*
 * Stores and updates rows in the local SQLite table AIFreshOperateLog, with its isSent column
 * driving a send-then-mark cycle. Add inserts a record, GetAIFreshOperateLogModelList reads the
 * records with a given isSent value, and UpdateSent writes back the send time, flag and retry
 * fields for one record matched by uid. Each method opens its own connection from
 * DBConnectionFactory and disposes it before returning, so the calls share no state. A
 * SQLiteException is logged and turned into a false or empty result; other exception types reach
 * the caller.
 */
using models = PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.Infrastructure.Data.Log;

using System.Data;
using System.Data.SQLite;
using System.Data.Common;
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    public class AIFreshOperateLogRepository : IAIFreshOperateLogRepository
    {
        /// <summary>
        /// Returns true only when the insert reports at least one affected row. A SQLiteException
        /// is logged and leaves the result false.
        /// </summary>
        public bool Add(models.AIFreshOperateLogModel model)
        {
            bool isSuccess = false;
            string commandText = @"INSERT INTO AIFreshOperateLog (uid,detectResultClick,dateTime,selectResult,pictureId,recommendResult,detectResult,isSent) VALUES(@uid,@detectResultClick,@dateTime,@selectResult,@pictureId,@recommendResult,@detectResult,@isSent);";

            try
            {
                // detectResult is serialized with JsonHelper.ToJson before binding, so the column
                // holds JSON text that readers must parse back. Every other field is bound
                // straight from the model.
                SQLiteParameter[] parameters ={new SQLiteParameter("@uid",model.uid),
                                             new SQLiteParameter("@detectResultClick",model.detectResultClick),
                                             new SQLiteParameter("@dateTime",model.dateTime),
                                             new SQLiteParameter("@selectResult",model.selectResult),
                                             new SQLiteParameter("@pictureId",model.pictureId),
                                             new SQLiteParameter("@recommendResult",model.recommendResult),
                                             new SQLiteParameter("@detectResult",JsonHelper.ToJson(model.detectResult)),
                                             new SQLiteParameter("@isSent",model.isSent)};
                using (var dbConnection = models.DBConnectionFactory.Create())
                {
                    isSuccess = dbConnection.ExecuteNonQuery(commandText, parameters) > 0;
                }
            }
            catch (SQLiteException ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("新增生鲜AI埋点操作记录时失败：" + ex);
            }
            return isSuccess;
        }

        /// <summary>
        /// The result holds every row whose isSent column equals the argument, each mapped through
        /// AIFreshOperateLogModel.Create. On a SQLiteException the empty list created below is
        /// returned, so a failure looks the same as having no matching rows.
        /// </summary>
        public IEnumerable<models.AIFreshOperateLogModel> GetAIFreshOperateLogModelList(int isSent)
        {
            IEnumerable<models.AIFreshOperateLogModel> result = new List<models.AIFreshOperateLogModel>();
            try
            {
                SQLiteParameter[] parameters ={new SQLiteParameter("@isSent",isSent)};
                string sql = "select * FROM AIFreshOperateLog where isSent=@isSent";

                DataTable listInfo;
                using (var dbConnection = models.DBConnectionFactory.Create())
                {
                    listInfo = dbConnection.GetDataTable(sql, parameters);
                }

                // The DataTable was filled before the connection was disposed, so mapping works on
                // data already in memory.
                return listInfo.ToObjects(row => models.AIFreshOperateLogModel.Create(row), true);
            }
            catch (SQLiteException ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("查找生鲜AI埋点操作记录时失败：" + ex);
                return result;
            }
        }

        /// <summary>
        /// Only the uid is matched, so an unknown uid changes zero rows and the method returns
        /// false. All five status columns are overwritten from the model. The caller must therefore
        /// fill retryCount, lastRetryDate and stopRetry even when it only marks a record as sent.
        /// </summary>
        public bool UpdateSent(models.AIFreshOperateLogModel model)
        {
            bool isSuccess = false;
            string commandText = @"update AIFreshOperateLog set sentDateTime=@sentDateTime,isSent=@isSent,stopRetry=@stopRetry,lastRetryDate=@lastRetryDate,retryCount=@retryCount where uid=@uid;";

            try
            {
                SQLiteParameter[] parameters ={new SQLiteParameter("@uid",model.uid),
                                             new SQLiteParameter("@sentDateTime",model.sentDateTime),
                                             new SQLiteParameter("@isSent",model.isSent),
                                             new SQLiteParameter("@stopRetry",model.stopRetry),
                                             new SQLiteParameter("@lastRetryDate",model.lastRetryDate),
                                             new SQLiteParameter("@retryCount",model.retryCount)};
                using (var dbConnection = models.DBConnectionFactory.Create())
                {
                    isSuccess = dbConnection.ExecuteNonQuery(commandText, parameters) > 0;
                }
            }
            catch (SQLiteException ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("修改生鲜AI埋点上传状态操作记录时失败：" + ex);
            }
            return isSuccess;
        }
    }
}
