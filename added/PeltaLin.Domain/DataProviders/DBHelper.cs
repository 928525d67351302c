using System.Data.SQLite;
using PeltaLin.Domain.Objects;

namespace DataProviders
{
    /// <summary>
    /// Static access to the till database (posDB) for the repositories that read through
    /// DataProviders.DBHelper. The reader holds the thread's pooled connection until it is disposed.
    /// </summary>
    public static class DBHelper
    {
        public static DBThreadDataReader GetReader(string sql, params SQLiteParameter[] parameters)
        {
            var conn = DBThreadConnection.GetThreadConnection();
            try
            {
                return new DBThreadDataReader(conn, conn.SetCommand(sql, parameters), true);
            }
            catch
            {
                conn.Dispose();
                throw;
            }
        }
    }
}
