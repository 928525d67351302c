/*
 * Reads one table's source rows in pages of 1000 and hands each page to its mode handler, which
 * writes the rows through the target transaction. Pretreat must run first, since handler
 * validation supplies both DataCount and the per-row SQL.
 */
using System.Data;
using System.Data.SQLite;

namespace PeltaLin.Infrastructure.Data.Sqlite
{
    public class SqliteMigrationPager
    {
        private SQLiteConnection sourceConnection;
        private SQLiteTransaction targetTransaction;
        private int pageSize = 1000;

        public SqliteMigrationPager(SQLiteConnection source, SQLiteTransaction trans, SqliteMigrationModeHandler modeHandler)
        {
            sourceConnection = source;
            targetTransaction = trans;
            this.Handler = modeHandler;
        }

        public SqliteMigrationModeHandler Handler { get; set; }

        public virtual bool Pretreat(ref bool toContinue, out string msg)
        {
            if (!Handler.Validate(sourceConnection, targetTransaction, ref toContinue, out msg))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Offsets step by pageSize until they pass DataCount. For 2500 rows, pages start at 0,
        /// 1000 and 2000. With DataCount 0 the loop is skipped and the result is true. The first
        /// page that fails ends the loop.
        /// </summary>
        public virtual bool Migrate(out string msg)
        {
            long dataCount = Handler.DataCount;
            int index = 0;

            while (index < dataCount)
            {
                DataTable pageDatas = GetPageDatas(index);
                if (!Handler.Migrate(pageDatas, targetTransaction, out msg))
                {
                    return false;
                }
                index += pageSize;
            }

            msg = string.Empty;
            return true;
        }


        private DataTable GetPageDatas(int offset)
        {
            var sql = Handler.GetQuerySourceSql(sourceConnection);
            // The handler's source query gets "limit … offset …" appended, so the pages depend on
            // the order that query returns rows in.
            var pageSql = sql + " limit " + pageSize + " offset " + offset;
            var data = sourceConnection.GetDataTable(pageSql);
            return data;
        }
    }
}
