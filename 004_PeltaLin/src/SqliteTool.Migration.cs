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
        NotEmptyTableCopy,
        /// <summary>
        /// Copies a source table into a target table of another name; runs as a copy.
        /// </summary>
        SourceTableOnly
    }
}
