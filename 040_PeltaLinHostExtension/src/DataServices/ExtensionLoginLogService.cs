/*
 * Records client login sessions in the extensionloginlog table and prunes old ones. AddLogin and
 * the token-based UpdateLogout open a host connection for the token's user. They then delegate to
 * the connection-taking Add and UpdateLogout, each of which builds parameters and runs one
 * statement. A session row is matched by user, device and session id, so a logout closes only the
 * row with that same triple. DeleteUselessLog works on its own and sweeps every area in bounded
 * batches.
 */
using System;
using System.Data;
using System.Data.Common;
using PeltaLin.HostExtension.Common;
using PeltaLin.HostExtension.Objects;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Persistence;
using PeltaLin.HostExtension.Communication;

namespace PeltaLin.HostExtension.DataServices
{
    internal class ExtensionLoginLogService : BaseDataService
    {
        /// <summary>
        /// Builds one parameter per inserted column; the names must match the placeholders in Add's
        /// INSERT, or the statement fails to bind.
        /// </summary>
        public DbParameter[] CreateParameters(ExtensionLoginLog data)
        {
            return new DbParameter[]{
                CreateHostDbParameter("@userId", data.UserId, false),
                CreateHostDbParameter("@deviceId", data.DeviceId),
                CreateHostDbParameter("@deviceName", data.DeviceName),
                CreateHostDbParameter("@platform", data.Platform, false),
                CreateHostDbParameter("@loginDateTime", data.LoginDateTime, false),
                CreateHostDbParameter("@logoutDateTime", data.LogoutDateTime, false),
                CreateHostDbParameter("@version", data.Version, false),
                CreateHostDbParameter("@versionName", data.VersionName),
                CreateHostDbParameter("@domain", data.Domain),
                CreateHostDbParameter("@isHost", data.IsHost, false),
                CreateHostDbParameter("@offlineTime", data.OfflineTime, false),
                CreateHostDbParameter("@sessionId", data.SessionId, false)
                };

        }

        internal bool Add(ISQLExecutor conn, ExtensionLoginLog data)
        {
            string sqlSentence = @"INSERT INTO extensionloginlog (userId,deviceId,deviceName,platform,loginDateTime,logoutDateTime,version,versionName,domain,isHost,offlineTime,sessionId)
                                  VALUES (@userId,@deviceId,@deviceName,@platform,@loginDateTime,@logoutDateTime,@version,@versionName,@domain,@isHost,@offlineTime,@sessionId);";

            // Returns true only when at least one row was inserted.
            int ret = conn.ExecuteNonQuery(sqlSentence, this.CreateParameters(data));

            return ret > 0;
        }

        internal bool UpdateLogout(ISQLExecutor conn, int userId, String deviceId, long sessionId)
        {
            // The logout time comes from the server's local clock, not from the client.
            DateTime now = DateTime.Now;
            String sqlUpdate = "UPDATE extensionloginlog SET logoutDateTime=@logoutDateTime WHERE userId=@userId AND deviceId=@deviceId AND sessionId=@sessionId";
            // Returns false when no row matches the user, device and session, for example a logout
            // whose login was never recorded.
            int ret = conn.ExecuteNonQuery(sqlUpdate, new DbParameter[] {
                CreateHostDbParameter("@userId", userId, false),
                CreateHostDbParameter("@deviceId", deviceId),
                CreateHostDbParameter("@sessionId", sessionId, false),
                CreateHostDbParameter("@logoutDateTime", now, false)
            });

            return ret > 0;
        }

        internal ExtensionLoginLog GetLast(ISQLExecutor conn, int userId, String deviceId)
        {
            // Only the newest login by loginDateTime is read, so the result reflects the most
            // recent session for that user and device.
            string sqlSelect = "SELECT * FROM extensionloginlog WHERE userId=@userId AND deviceId=@deviceId order by loginDateTime desc limit 1 ";
            DataTable dt = conn.GetDataTable(sqlSelect, new DbParameter[] {
                CreateHostDbParameter("@userId", userId, false),
                CreateHostDbParameter("@deviceId", deviceId)
            });

            return dt.FirstOrDefault(o => ExtensionLoginLog.Create(o));
        }

        public void AddLogin(AsyncUserToken token, String ipList)
        {
            // LogoutDateTime and OfflineTime keep their default values here and are only set by
            // later updates; Domain carries the supplied ipList.
            ExtensionLoginLog log = new ExtensionLoginLog
            {
                UserId = token.UserId,
                DeviceId = token.DeviceId,
                DeviceName = token.DeviceName,
                Platform = token.Platform,
                LoginDateTime = DateTime.Now,
                Version = token.ClientVersion,
                VersionName = token.ClientVersionName,
                IsHost = token.IsHost,
                Domain = ipList,
                SessionId = token.SessionId
            };
            // The connection belongs to this block and is disposed after the single insert.
            using (ConnectionWrapper conn = this.CreateHostConn(token.UserId))
            {
                Add(conn, log);
            }
        }
        public void UpdateLogout(AsyncUserToken token)
        {
            using (ConnectionWrapper conn = this.CreateHostConn(token.UserId))
            {
                UpdateLogout(conn, token.UserId, token.DeviceId, token.SessionId);
            }
        }

        /// <summary>
        /// Deletes rows logged at or before the cutoff in every area, oldest first, at most 990 per
        /// statement. A batch that removes fewer than 990 rows ends that area's loop. For 2000
        /// matching rows the batches remove 990, 990 and 20, then the loop stops. The method
        /// returns true whenever it does not throw.
        /// </summary>
        public bool DeleteUselessLog(DateTime loginDateTime) {
            string sqlDel = "delete from extensionloginlog where loginDateTime<=@loginDateTime ORDER BY loginDateTime ASC limit " + 990;
            List<int> areaIds = ConnBuilder.Instance.GetAreaIds();
            foreach (int areaId in areaIds) {
                // Each area gets its own connection, which is disposed before the next area is
                // processed.
                using (ConnectionWrapper conn = this.CreateHostConnByArea(areaId))
                {
                    while (true) {
                        int ret = conn.ExecuteNonQuery(sqlDel, new DbParameter[]{
                            CreateHostDbParameter("@loginDateTime", loginDateTime, false)
                        });
                        if (ret < 990) {
                            break;
                        }
                    }
                }
            }

            return true;
        }
    }
}
