using PeltaLin.Infrastructure.Extensions;
using System;
using System.Data.Common;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 终端系统设置信息同步 item
    /// </summary>
    public class ClientSystemSettingPlanItem
    {
        /// <summary>
        /// item id
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// 方案中的客户端userId
        /// </summary>
        public int PlanUserId { get; set; }

        /// <summary>
        /// 方案uid
        /// </summary>
        public long PlanUid { get; set; }

        /// <summary>
        /// 设置项 value json：如{"option_uid":1,"key":"productSelector","value":"MenuMode"}
        /// </summary>
        public OptionValue OptionValueJson { get; set; }

        /// <summary>
        /// create time
        /// </summary>
        public DateTime SysCreateTime { get; set; }

        /// <summary>
        /// update time
        /// </summary>
        public DateTime SysUpdateTime { get; set; }

        /// <summary>
        /// 从SQLite查询读入
        /// </summary>
        internal static ClientSystemSettingPlanItem Create(DbDataReader reader)
        {
            // Each column name here must match the column alias returned by the SQLite query;
            // renaming one side without the other breaks the read. optionValueJson is stored as
            // JSON text and parsed into OptionValue, not read as a plain string.
            return new ClientSystemSettingPlanItem
            {
                Id = reader.GetValue<long>("id"),
                PlanUserId = reader.GetValue<int>("planUserId"),
                PlanUid = reader.GetValue<long>("planUid"),
                OptionValueJson = reader.GetJsonValue<OptionValue>("optionValueJson"),
                SysCreateTime = reader.GetValue<DateTime>("sysCreateTime"),
                SysUpdateTime = reader.GetValue<DateTime>("sysUpdateTime"),
            };
        }

        /// <summary>
        /// One parsed setting entry: which option it belongs to, the setting key and its value, all
        /// kept as text. The lowercase property names follow the keys of the stored JSON; when
        /// mapping is by name, renaming them would stop them matching.
        /// </summary>
        public class OptionValue
        {
            /// <summary>
            /// 选项uid
            /// </summary>
            public int optionUid { get; set; }

            /// <summary>
            /// 选项uid，对应存储JSON中的键 option_uid（仅用于读入）
            /// </summary>
            public int option_uid { set { optionUid = value; } }

            /// <summary>
            /// 设置项key
            /// </summary>
            public string key { get; set; }

            /// <summary>
            /// 设置项value
            /// </summary>
            public string value { get; set; }
        }
    }
}
