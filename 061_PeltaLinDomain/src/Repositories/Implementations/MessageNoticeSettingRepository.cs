/*
 * Reads and writes rows of the messageNoticeSetting SQLite table as MessageNoticeSetting objects.
 * Each method opens its own connection from DBConnectionFactory.Create and disposes it before
 * mapping rows with the ToObjects and FirstOrDefault extensions. Any exception is logged and then
 * rethrown. Set writes a batch with REPLACE inside one transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Extensions;
using System.Data.SQLite;
using PeltaLin.Infrastructure.Data.Sqlite;
using PeltaLin.Persistence;
using System.Data.Common;
using System.Linq;

namespace PeltaLin.Domain.Repositories.Implementations
{
    public class MessageNoticeSettingRepository : IMessageNoticeSettingRepository
    {
        public List<MessageNoticeSetting> GetAll()
        {
            var records = new List<MessageNoticeSetting>();
            // Highest uid first: with uids 3, 7 and 5 the list comes back as 7, 5, 3.
            string sql = @"SELECT * FROM messageNoticeSetting ORDER BY uid desc";

            try
            {
                DataTable dt = null;
                using (var work = DBConnectionFactory.Create())
                {
                    dt = work.GetDataTable(sql);
                }
                // If ToObjects yields null, records becomes null rather than the empty list
                // created above.
                records = dt.ToObjects<MessageNoticeSetting>()?.ToList();
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }

            return records;
        }
        public MessageNoticeSetting GetByUid(long uid)
        {
            string sql = @"SELECT * FROM messageNoticeSetting WHERE UId = @UId";

            try
            {
                DataTable dt = null;
                using (var work = DBConnectionFactory.Create())
                {
                    dt = work.GetDataTable(sql,
                        new SQLiteParameter("@UId", uid));
                }
                // Only the first matching row is returned; any further rows with the same UId are
                // ignored.
                return dt.FirstOrDefault<MessageNoticeSetting>();
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
        }
        /// <summary>
        /// Returns true only when every REPLACE affected at least one row. With an empty array the
        /// loop never runs, the empty transaction commits and false is returned.
        /// </summary>
        public bool Set(params MessageNoticeSetting[] messageNoticeSettings)
        {
            bool result = false;
            string sql = @"REPLACE INTO messageNoticeSetting (Uid, Key, Value, Remark, IsPlayVoice) VALUES (@Uid, @Key, @Value, @Remark, @IsPlayVoice)";

            try
            {
                using (var work = DBConnectionFactory.Create())
                {
                    using (var trans = work.Connection.BeginTransaction())
                    {
                        foreach (var item in messageNoticeSettings)
                        {
                            result = work.ExecuteNonQuery(sql,
                                new SQLiteParameter("@Uid", item.Uid),
                                new SQLiteParameter("@Key", item.Key),
                                new SQLiteParameter("@Value", item.Value),
                                new SQLiteParameter("@Remark", item.Remark),
                                new SQLiteParameter("@IsPlayVoice", item.IsPlayVoice)
                                ) > 0;

                            // The first statement that affects zero rows rolls back the earlier
                            // writes of this call and stops, so the batch is all or nothing.
                            if (result == false)
                            {
                                trans.Rollback();
                                return false;
                            }
                        }
                        trans.Commit();
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the message is logged here, while the read methods log the full exception
                // text.
                LoggerFactory.GetLogger().ErrorAsync(ex.Message);
                throw ex;
            }

            return result;
        }
    }
}
