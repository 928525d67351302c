using System.Linq;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories.Implementations
{
    /// <summary>自助点餐设置 (table selfServiceSetting, one row).</summary>
    public class SelfServiceSettingRepository : ISelfServiceSettingRepository
    {
        public SelfServiceSetting GetSelfServiceSetting()
        {
            return PosDbRows.Query<SelfServiceSetting>("SELECT * FROM selfServiceSetting LIMIT 1").FirstOrDefault();
        }

        /// <summary>
        /// The opening-table requirement of self ordering: its cron expression when ordering needs an
        /// opened table (requireOpenTableForOrder 1), else null.
        /// </summary>
        public string GetRequireOpenTableDetail()
        {
            var setting = GetSelfServiceSetting();
            return setting != null && setting.requireOpenTableForOrder == 1 ? setting.requireOpenTableCronExpression : null;
        }
    }
}
