/*
 * Reads userLocalization rows, either for one entity uid or for a set of them, and maps each row
 * with UserLocalization.Create. Queries are built with SqlStatements and rendered with ToSql. The
 * single-uid query is parameterised, while the multi-uid query puts the uids into an IN list.
 * Errors are logged and the empty list is returned.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Data.SqlBuilder;
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;

namespace PeltaLin.Domain.Repositories.Implementations
{
    /// <summary>
    /// 用户语言化repository
    /// </summary>
    public class UserLocalizationRepository : IUserLocalizationRepository
    {
        /// <summary>
        /// 根据entityUid获取userlocalization列表
        /// </summary>
        /// <param name="entityUid">entity uid</param>
        /// <returns>userlocalization列表</returns>
        public IEnumerable<UserLocalization> GetUserLocalizationsByEntityUid(long entityUid)
        {
            // Kept as the result when the query or mapping throws, so callers never receive null.
            IEnumerable<UserLocalization> list = new List<UserLocalization>();
            var sql = SqlBuilderExtensions.ToSql(
                SqlStatements.Select("*")
                            .From("userLocalization")
                            .Where("entityUid=@entityUid"));
            try
            {
                DataTable dataTable = null;
                using (var conn = DBConnectionFactory.Create())
                {
                    dataTable = conn.GetDataTable(sql, new SQLiteParameter("@EntityUid", entityUid));
                }
                list = dataTable.ToObjects(row => UserLocalization.Create(row));
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("根据entityUid获取userLocalization时出错！", ex);
            }
            return list;
        }

        /// <summary>
        /// 根据entityUid获取userlocalization列表
        /// </summary>
        /// <param name="entityUids">entity uids</param>
        /// <returns>userlocalization列表</returns>
        public IEnumerable<UserLocalization> GetUserLocalizationsByEntityUids(IEnumerable<long> entityUids)
        {
            IEnumerable<UserLocalization> list = new List<UserLocalization>();
            // Returns early so that no "IN ()" query is sent. Count() walks the sequence once, and
            // string.Join walks it again below.
            if (entityUids == null || entityUids.Count() == 0)
            {
                return list;
            }
            var sql = SqlBuilderExtensions.ToSql(
                SqlStatements.Select("*")
                            .From("userLocalization")
                            .Where("entityUid IN (" + string.Join(",", entityUids) + ")"));
            try
            {
                DataTable dataTable = null;
                using (var conn = DBConnectionFactory.Create())
                {
                    dataTable = conn.GetDataTable(sql);
                }
                // Only reached when the query succeeded; otherwise the empty list from the start
                // is returned.
                list = dataTable.ToObjects(row => UserLocalization.Create(row));
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("根据entityUids获取userLocalization时出错！", ex);
            }
            return list;
        }
    }
}
