using PeltaLin;
using System.Data.SQLite;

namespace PeltaLin
{
    /// <summary>
    /// Chooses how MigrationTableDatas writes rows: plain insert, update on key, or delete and
    /// insert on key.
    /// </summary>
    public enum SqliteMigrationMode
    {
        EmptyTableCopy,
        NotEmptyTableUpdate,
        NotEmptyTableCopy
    }
}
