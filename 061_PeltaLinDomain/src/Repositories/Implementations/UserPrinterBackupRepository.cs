/*
 * Looks up the backup printer record for a port type and source port value in the
 * userprinterbackup table of the main database.
 */
using System;
using System.Data.SQLite;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Repositories.Implementations
{
    /// <summary>
    /// 打印机备份Repository实现
    /// </summary>
    public class UserPrinterBackupRepository : IUserPrinterBackupRepository
    {
        /// <summary>
        /// 根据物理类型和端口值查询
        /// </summary>
        public UserPrinterBackup GetBySourcePortValue(int portType, string sourcePortValue)
        {
            // A null or empty port value returns null without opening a connection.
            if (string.IsNullOrEmpty(sourcePortValue))
                return null;

            const string sql = "SELECT * FROM userprinterbackup WHERE portType = @portType AND sourcePortValue = @sourcePortValue";

            try
            {
                using (var conn = DBConnectionFactory.Create(Databases.Main))
                {
                    var dt = conn.GetDataTable(sql,
                        new SQLiteParameter("@portType", portType),
                        new SQLiteParameter("@sourcePortValue", sourcePortValue));
                    // If several rows match, only the first in result order is returned.
                    return dt.ToObjects<UserPrinterBackup>().FirstOrDefault();
                }
            }
            catch (Exception)
            {
                // Exceptions are swallowed without logging, so a caller cannot tell a database
                // failure from no match.
                return null;
            }
        }
    }
}
