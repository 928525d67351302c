/*
 * Tracks, per message type, the last notification id and time already received, stored in the
 * order database's NotifyFlag table. GetLastNotifys reads the flags for the requested types and
 * pads each requested type that has no row with a placeholder whose lastId is -1. SetLastNotifys
 * writes a batch back in one insert-or-replace statement. GetLastWebOrderNotify reads the single
 * highest-lastId flag for message type 2000.
 */
using System.Text;
using System.Collections.Generic;
using PeltaLin.Domain.Objects;
using System.Data;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Extensions;
using System.Linq;
using System.Data.Common;

namespace PeltaLin.Domain.Repositories.Implementations
{
    public class NotifyFlagRepository : INotifyFlagRepository
    {
        /// <summary>
        /// 根据指定的消息类型获取
        /// 如果数据库中没有某消息类型，则以lastId为-1填充
        /// </summary>
        /// <param name="messageTypes"></param>
        public List<NotifyFlag> GetLastNotifys(int[] messageTypes)
        {
            List<NotifyFlag> res = null;

            string sql;
            // A null or empty array means no filter: every NotifyFlag row is returned and no
            // padding is done.
            if (messageTypes == null || messageTypes.Length == 0)
            {
                sql = "select * from NotifyFlag";
            }
            else
            {
                // Builds an IN list from the integer values. Example: {1, 2, 3} gives "select *
                // from NotifyFlag where messageType in (1, 2, 3)".
                var sb = new StringBuilder(256);
                sb = sb.Append("select * from NotifyFlag where messageType in (");
                for (int i = 0; i < messageTypes.Length; i++)
                {
                    if (i == 0)
                    {
                        sb = sb.Append(messageTypes[i].ToString());
                    }
                    else
                    {
                        sb = sb.Append(", " + messageTypes[i].ToString());
                    }
                }
                sb = sb.Append(")");

                sql = sb.ToString();
            }

            try
            {
                DataTable dt;
                using (var conn = DBConnectionFactory.Create(Databases.OrderDb))
                {
                    dt = conn.GetDataTable(sql);
                }
                res = dt.ToObjects<NotifyFlag>(true).ToList();
            }
            catch (System.Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取NotifyFlag时出错：" + ex.ToString());
                // On error null is returned and the padding below is skipped, so callers must
                // handle null separately from an empty list.
                return null;
            }

            //需要对传入的messageType（比如3种消息类型，现在数据库中只有2种），补充一条lastId为-1的记录，表示从未没有获取到此类（第N种）消息
            if (messageTypes != null && messageTypes.Length != 0)
            {
                // Does a linear search of the loaded rows for each requested type. Example:
                // requesting {1, 2, 3} while rows exist only for 1 and 3 appends one flag for type
                // 2 with lastId -1 and a null lastTime. Padded entries go into res before later
                // types are checked, so a type repeated in the array and absent from the table is
                // padded only once.
                for (int i = 0; i < messageTypes.Length; i++)
                {
                    bool exist = false;
                    if (res != null && res.Count() > 0)
                    {
                        for (int j = 0; j < res.Count(); j++)
                        {
                            if (res[j].messageType == messageTypes[i])
                            {
                                exist = true;
                                break;
                            }
                        }
                    }

                    //如果数据库中没有此消息类型，则添加一条特殊的消息
                    if (!exist)
                    {
                        var notify = new NotifyFlag
                        {
                            messageType = messageTypes[i],
                            lastId      = -1,
                            lastTime    = null
                        };
                        res.Add(notify);
                    }
                }
            }
            
            return res;
        }

        /// <summary>
        /// 保存/更新最近的消息
        /// </summary>
        /// <param name="notifys"></param>
        public bool SetLastNotifys(List<NotifyFlag> notifys)
        {
            bool flag = false;

            //构造批量更新语句
            var sb = new StringBuilder(256);
            // Writes all flags in one statement: each becomes a "(messageType, lastId, 'time')"
            // tuple, joined by commas. A row that conflicts on a unique key is replaced rather
            // than duplicated.
            sb.Append("insert or replace into NotifyFlag (messageType, lastId, lastTime)values");
            for (int i = 0; i < notifys.Count(); i++)
            {
                if (i != 0)
                {
                    sb.Append(",");
                }

                var note = notifys[i];
                // Defaults to the current local time, which is used when the flag has no lastTime.
                // The format yyyy-MM-dd HH:mm:ss matches the other date columns.
                var dateTime = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                if (note.lastTime != null && note.lastTime.HasValue)
                {
                    dateTime = note.lastTime.Value.ToString("yyyy-MM-dd HH:mm:ss");
                }

                // Values are written into the SQL text, with the time quoted as a string literal.
                // Example: messageType 2000, lastId 15 and a time T give (2000, 15, 'T').
                sb.AppendFormat("({0}, {1}, '{2}')", note.messageType, note.lastId, dateTime);
            }

            string sql = sb.ToString();

            try
            {
                using (var conn = DBConnectionFactory.Create(Databases.OrderDb))
                {
                    // True when the statement affected at least one row.
                    flag = conn.ExecuteNonQuery(sql) > 0;
                }
            }
            catch (System.Data.SQLite.SQLiteException ex)
            {
                // SQLite errors are logged and give false, while other exceptions are logged and
                // rethrown.
                LoggerFactory.GetLogger().ErrorAsync("更新NotifyFlag时异常：" + ex.ToString());
            }
            catch (System.Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync(e.ToString());
                throw e;
            }

            return flag;
        }

        public NotifyFlag GetLastWebOrderNotify()
        {
            NotifyFlag result = null;

            // Reads only message type 2000. ORDER BY lastId DESC LIMIT 1 picks the flag with the
            // largest lastId.
            string sql = "SELECT * FROM notifyFlag WHERE messageType = 2000 ORDER BY lastId DESC LIMIT 1";

            try
            {
                DataTable dt;
                using (var conn = DBConnectionFactory.Create(Databases.OrderDb))
                {
                    dt = conn.GetDataTable(sql);
                }

                // Null when no row matches or when a SQLite error is caught.
                result = dt.FirstOrDefault<NotifyFlag>(true, true);
            }
            catch (System.Data.SQLite.SQLiteException ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取最近一条网单NotifyFlag记录出错：" + ex.ToString());
            }
            catch (System.Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync(e.ToString());
                throw e;
            }

            return result;
        }
    }
}
