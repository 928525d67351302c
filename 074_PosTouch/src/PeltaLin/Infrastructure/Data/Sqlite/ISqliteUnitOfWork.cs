/*
 * SQLite unit of work that can also run raw command text with any number of SQLiteParameter
 * values.
 */
using System.Data.SQLite;
using Newtonsoft.Json.Linq;
using PeltaLin.Infrastructure.Data.SqlBuilder.Renderers;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.Infrastructure.Data.SqlBuilder;

namespace PeltaLin.Infrastructure.Data.Sqlite
{
    public interface ISqliteUnitOfWork : IUnitOfWork
    {
        void ExecuteCommand(string commandText, params SQLiteParameter[] param);
    }
}
