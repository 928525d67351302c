/*
 * Keeps a local webpack table of downloadable packs. Add inserts a pack only when its packId is
 * not stored yet. GetDownloadWebPackIds lists packs that are enabled, not downloaded and not
 * expired, and ModifyDownload marks one as downloaded. GetInvalidWebPack and RemoveByIds find and
 * delete packs that are disabled or expired. No method catches exceptions, so database errors
 * reach the caller. Expiry is compared with SQLite's date('now'), the current UTC date as
 * YYYY-MM-DD.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Extensions;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;

namespace PeltaLin.Domain.Repositories.Implementations
{
    public class WebPackRepository : IWebPackRepository
    {
        /// <summary>
        /// An existing packId leaves its stored row unchanged rather than updating it. The lookup
        /// and the insert use separate connections.
        /// </summary>
        public void Add(WebPack webPack)
        {
            var oldVer = GetWebPack(webPack.PackId);
            if (oldVer != null)
            {
                return;
            }
            var sql = $@"INSERT INTO webpack (
                        packId,
                        enable,
                        url,
                        zipFile,
                        expire,
                        name
                    )
                    VALUES (
                        @packId,
                        @enable,
                        @url,
                        @zipFile,
                        @expire,
                        @name
                    );
";
            using (var conn = DBConnectionFactory.Create())
            {
                conn.ExecuteNonQuery(sql,
                    new SQLiteParameter("@packId", webPack.PackId),
                    new SQLiteParameter("@enable", webPack.Enable),
                    new SQLiteParameter("@url", webPack.RemoteUrl),
                    new SQLiteParameter("@zipFile", webPack.ZipUrl),
                    new SQLiteParameter("@expire", webPack.Expire),
                    new SQLiteParameter("@name", webPack.PackName));
            }
        }

        public IEnumerable<string> GetDownloadWebPackIds()
        {
            IEnumerable<string> webPack = null;
            // A row whose downloaded is NULL is also excluded, since NULL != 1 is not true in SQL.
            // A pack expiring today fails expire > date('now') and is excluded.
            var sql = "select packId from webpack where enable = 1 and downloaded != 1 and expire >date('now')";
            DataTable dataTable;
            using (var conn = DBConnectionFactory.Create())
            {
                dataTable = conn.GetDataTable(sql);
            }
            webPack = dataTable.ToObjects(o => o.GetValue<string>("packId"));
            return webPack;
        }

        public IEnumerable<WebPack> GetInvalidWebPack()
        {
            IEnumerable<WebPack> webPack = null;
            // A pack whose expire equals today's date is counted as invalid here. A row whose
            // enable is neither 0 nor 1 and is not expired appears neither here nor in
            // GetDownloadWebPackIds.
            var sql = "select * from webpack where enable = 0 or  expire <= date('now')";
            DataTable dataTable;
            using (var conn = DBConnectionFactory.Create())
            {
                dataTable = conn.GetDataTable(sql);
            }
            webPack = dataTable.ToObjects(o => WebPack.Create(o));
            return webPack;
        }

        public WebPack GetWebPack(string id)
        {
            var sql = "select * from webpack where packId = @packId";
            DataTable dataTable;
            using (var conn = DBConnectionFactory.Create())
            {
                dataTable = conn.GetDataTable(sql, new SQLiteParameter("@packId", id));
            }
            // Maps the first matching row, or gives null when there is none; Add relies on null to
            // mean the pack is not stored.
            var webPack = dataTable.FirstOrDefault(o => WebPack.Create(o));
            return webPack;
        }

        public void ModifyDownload(string id)
        {
            // Sets the flag that removes the pack from GetDownloadWebPackIds. An unknown id
            // updates nothing and raises no error.
            var sql = "UPDATE webpack SET downloaded = 1 WHERE packId = @packId";
            using (var conn = DBConnectionFactory.Create())
            {
                conn.ExecuteNonQuery(sql,
                    new SQLiteParameter("@packId", id)
                    );
            }
        }

        /// <summary>
        /// One connection serves every delete, but there is no transaction, so a failure partway
        /// keeps the deletes already done. An empty ids sequence does nothing.
        /// </summary>
        public void RemoveByIds(IEnumerable<string> ids)
        {
            var sql = "DELETE FROM webpack WHERE packId = @packId";
            using (var conn = DBConnectionFactory.Create())
            {
                foreach (var id in ids)
                {
                    conn.ExecuteNonQuery(sql,
                        new SQLiteParameter("@packId", id)
                        );
                }

            }
        }
    }
}
