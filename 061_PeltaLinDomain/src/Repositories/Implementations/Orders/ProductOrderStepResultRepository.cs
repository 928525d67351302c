/*
 * Appends one ProductOrderStepResult row per call to the offline database. The row records the
 * uid, the retry flag and interval, the message, the success flag, the execution cost and whether
 * the step was run manually.
 */
namespace PeltaLin.Domain.Repositories.Implementations.Orders
{
    using PeltaLin.Domain.Objects;
    using PeltaLin.Infrastructure.Data.Log;
    using System;
    using System.Data.Common;
    using System.Data.SQLite;
    public class ProductOrderStepResultRepository : IProductOrderStepResultRepository
    {
        /// <summary>
        /// Returns nothing: the affected row count is ignored, and any exception is logged and
        /// swallowed. Callers cannot learn whether the step record was saved.
        /// </summary>
        public void Add(ProductOrderStepResult stepResult)
        {
            var strSql = @"INSERT INTO ProductOrderStepResult (uid, enableRetry,retryInterval,message,isSuccess,ExecutionCost,manualExecute)
                                   VALUES ( @uid,@enableRetry,@retryInterval,@message,@isSuccess,@ExecutionCost,@manualExecute);
";
            try
            {
                using (var connection = DBConnectionFactory.Create(Databases.OfflineDatabase))
                {
                    connection.ExecuteNonQuery(
                        strSql,
                        new SQLiteParameter("@uid", stepResult.uId),
                        new SQLiteParameter("@enableRetry", stepResult.EnableRetry),
                        new SQLiteParameter("@retryInterval", stepResult.RetryIntervalMilliseconds),
                        new SQLiteParameter("@message", stepResult.Message),
                        new SQLiteParameter("@isSuccess", stepResult.IsSuccess),
                        new SQLiteParameter("@ExecutionCost", stepResult.ExecutionCost),
                        new SQLiteParameter("@manualExecute", stepResult.ManualExecute)
                        );
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("保存网单处理步骤日志失败！",ex);
            }
        }
    }
}
