using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Extensions;

namespace PosTouch
{
    /// <summary>
    /// The sale-ticket tags (销售单据标签) the store set up, as synced into the till's database
    /// (tables userTicketTag and userTicketTagGroup). UserTicketTagManager reads them for the
    /// payment screen's tag editor. Written from that caller.
    /// </summary>
    internal static class UserTicketTagService
    {
        /// <summary>
        /// The tags in use (enable = 1).
        /// </summary>
        internal static List<UserTicketTag> GetAllEnableUserTicketTags()
        {
            return Read<UserTicketTag>("select * from userTicketTag where enable = 1");
        }

        /// <summary>
        /// The tag groups, in their order (orderIndex).
        /// </summary>
        internal static List<UserTicketTagGroup> GetAllEnableUserTicketTagGroups()
        {
            return Read<UserTicketTagGroup>("select * from userTicketTagGroup order by orderIndex");
        }

        private static List<T> Read<T>(string sql) where T : new()
        {
            try
            {
                DataTable dt;
                using (var conn = DBConnectionFactory.Create(Databases.PosDb))
                {
                    dt = conn.GetDataTable(sql);
                }
                return dt.ToObjects<T>(true).ToList();
            }
            catch (Exception ex)
            {
                // The tables are created by the first sync of the tags; before it there are none.
                LoggerFactory.GetLogger().ErrorAsync("读取销售单据标签出错：" + ex.ToString());
                return new List<T>();
            }
        }
    }
}
