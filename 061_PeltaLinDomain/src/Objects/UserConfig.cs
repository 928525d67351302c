/*
 * Maps one database row of per-user configuration into a typed object holding an id, a user id, an
 * integer config type number and a string value.
 */
using PeltaLin.Infrastructure.Extensions;
using System.Data;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 商户配置
    /// </summary>
    [System.Serializable]
    public class UserConfig
    {
        public long Id { get; set; }

        /// <summary>
        /// 用户Id
        /// </summary>
        public long UserId { get; set; }

        /// <summary>
        /// 配置项number
        /// </summary>
        public int ConfigTypeNumber { get; set; }

        /// <summary>
        /// 配置项value
        /// </summary>
        public string ConfigValue { get; set; }

        /// <summary>
        /// Reads the Id, UserId, ConfigTypeNumber and ConfigValue columns by name, passing 0L, 0 or
        /// null as the default for each lookup.
        /// </summary>
        public static UserConfig Create(DataRow row)
        {
            return new UserConfig
            {
                ConfigTypeNumber = row.GetValue("ConfigTypeNumber", 0),
                ConfigValue = row.GetValue("ConfigValue", (string)null),
                Id = row.GetValue("Id", 0L),
                UserId = row.GetValue("UserId", 0L)
            };
        }
    }
}
