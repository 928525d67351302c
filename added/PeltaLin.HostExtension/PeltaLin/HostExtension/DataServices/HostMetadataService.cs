using PeltaLin.HostExtension.Objects;
using PeltaLin.Persistence;

namespace PeltaLin.HostExtension.DataServices
{
    partial class HostMetadataService
    {
        /// <summary>
        /// The edit lock of the row (read locks left out), or null.
        /// </summary>
        internal HostMetadata Get(ISQLExecutor conn, int userId, string tableName, long rowUid)
        {
            return Get(conn, userId, tableName, rowUid, false);
        }
    }
}
