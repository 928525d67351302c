/*
 * Reads login data from the user and accesstoken tables. Each query runs with named parameters on
 * a short-lived connection. The rows are mapped into objects after the connection is disposed.
 */
using PeltaLin.HostExtension.Common;
using PeltaLin.HostExtension.Objects;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;

namespace PeltaLin.HostExtension
{
    /// <summary>
    /// 用户服务
    /// </summary>
    internal class UserService : BaseDataService
    {
        /// <summary>
        /// 获取用户
        /// </summary>
        /// <param name="account">账户</param>
        public User GetUser(string account)
        {
            User user = new User();
            string sql = "select id, account, password, enable from user where account = @account";
            // The account value is bound as a parameter rather than placed into the SQL text.
            var parameter = CreateDbParameter("@account", account, false);
            DataTable table;
            using (DbConnection connection = CreateConnection(true))
            {
                table = SqlExtensions.GetDataTable(connection, DbProviderFactory, sql, new DbParameter[] { parameter });
            }
            // If several rows share the account, the first mapped row is returned; no row gives
            // null.
            var lstUser = table.ToObjects(row => User.Create(row), true);
            if (lstUser.Count == 0)
            {
                return null;
            }
            user = lstUser.First();
            return user;
        }

        /// <summary>
        /// 获取用户令牌
        /// </summary>
        /// <param name="userId">用户编号</param>
        /// <param name="deviceNumber">设备编号</param>
        public List<AccessToken> GetUserToken(int userId, string deviceNumber)
        {
            // Expiry is compared against the database's own Now(), so only tokens for this user
            // and device that are still valid by that clock come back. The list may hold several
            // tokens or none.
            string sql = "select id, accessToken, accessTokenExpiresAt, deviceNumber, userId from accesstoken where userId = @userId and deviceNumber = @deviceNumber and accessTokenExpiresAt > Now()";
            DataTable table;
            using (DbConnection connection = CreateConnection(true))
            {
                table = SqlExtensions.GetDataTable(connection, DbProviderFactory, sql, new DbParameter[] { CreateDbParameter("@userId", userId, false), CreateDbParameter("@deviceNumber", deviceNumber, false) });
            }
            var lstUser = table.ToObjects(row => AccessToken.Create(row), true);
            return lstUser;
        }
    }
}
