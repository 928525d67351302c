/*
 * Looks up one webPackMenu row by uid on the thread's connection and maps it to a WebPackMenu,
 * giving null when no row matches or the read fails.
 */
using System;
using System.Data.SQLite;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Data.SqlBuilder;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Repositories.Implementations
{
    public partial class WebPackMenuRepository
    {
        /// <summary>
        /// The menu with the given uid (the one SyncWebPackMenuFilter just stored), or null; errors are
        /// logged and give null, as GetMenu's do.
        /// </summary>
        public WebPackMenu GetMenuByUId(long uid)
        {
            try
            {
                var sql = SqlStatements.Select("*")
                                       .From("webPackMenu")
                                       .Where("uid=@uid");
                // Declared outside the using so the connection is released before the rows are
                // turned into objects.
                System.Data.DataTable dt;
                using (var dtc = DBThreadConnection.GetThreadConnection())
                {
                    dt = dtc.GetDataTable(sql, new SQLiteParameter("@uid", uid));
                }
                // An empty table gives null; if several rows share the uid, only the first mapped
                // one is returned.
                return dt.ToObjects(row => WebPackMenu.CreateWebPackMenu(row)).FirstOrDefault();
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取WebPackMenu失败!", ex);
                // A failed read and a missing row both give null, so callers cannot tell them
                // apart.
                return null;
            }
        }
    }
}
