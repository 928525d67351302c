using System.Collections.Generic;
using System.Data.Common;
using PeltaLin.Persistence;

namespace PeltaLin.HostExtension.DataServices
{
    partial class TableStatusClientService
    {
        /// <summary>
        /// Removes the table sessions by uid (every user's, like the overload with mark numbers).
        /// </summary>
        public bool RemoveByUids(ISQLExecutor conn, IEnumerable<long> tableStatusUids)
        {
            string SQL = @"delete from tablestatus where uid in (@uids)";
            DbParameter[] parameters = new[] { this.CreateHostDbParameter("@uids", tableStatusUids) };
            return conn.ExecuteNonQuery(SQL, parameters) > 0;
        }
    }
}
