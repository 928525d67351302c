/*
 * Runs sync writes against a chosen SQLite database: the constructor looks up its file path and
 * password and turns on WAL, and each command runs at once on its own connection, so SaveChanges
 * has nothing left to commit.
 */
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Data.Sqlite;
using System.Data.SQLite;

namespace PeltaLin.Domain.Objects
{
    public class SyncUnitOfWork : SqliteUnitOfWork
    {
        private Databases db;

        public bool EnableSkipErrorData { get; set; } = true;

        public SyncUnitOfWork(Databases db = Databases.Primary)
        {
            this.db = db;
            string DBFilePath, DBPassword;
            DatabaseContext.GetDb(db, out DBFilePath, out DBPassword);
            base.DBFilePath = DBFilePath;
            base.DBPassword = DBPassword;
            base.UseWal = true;
        }

        public override void ExecuteCommand(string commandText, params SQLiteParameter[] param)
        {
            try
            {
                // Each command gets its own connection, so it takes effect alone; any exception is
                // logged and swallowed, and the caller never sees it.
                using (var t = DBConnectionFactory.Create(db))
                {
                    t.ExecuteNonQuery(commandText, param);
                }
            }
            catch (System.Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync("Sync Commit error!", e);
            }
        }

        public override bool SaveChanges()
        {
            return true;
        }
    }
}
