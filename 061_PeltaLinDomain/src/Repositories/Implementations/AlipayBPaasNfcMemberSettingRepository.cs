/*
 * Loads the current account's Alipay BPaaS NFC member setting from the local SQLite store,
 * filtering by the signed-in user id from the security context. At most one row is read because of
 * "limit 1", and that row is mapped through AlipayBPaasNfcMemberSetting.Create.
 */
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.SqlBuilder;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Repositories.Implementations
{
    public class AlipayBPaasNfcMemberSettingRepository : IAlipayBPaasNfcMemberSettingRepository
    {
        public AlipayBPaasNfcMemberSetting Get()
        {
            using (var cnn = DBConnectionFactory.Create())
            {
                var dt = cnn.GetDataTable("select * from alipaybpaasnfcmembersetting where userId=@userId limit 1",
                    new System.Data.SQLite.SQLiteParameter("@userId", SecurityContext.Account.UserId));
                return dt.FirstOrDefault(o => AlipayBPaasNfcMemberSetting.Create(o));
            }
        }

    }
}
