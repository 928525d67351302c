/*
 * Copies the systemSetting table and registers itself as the row handler, so each copied row
 * passes through Item. Item changes only the CardReadMode row, turning a stored "1" or "2" into
 * the matching CardReadMode name.
 */
using System.Data;
using PeltaLin.Infrastructure.Data.Sqlite;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.POSExternalDeviceServiceFramework.CardDevices;

namespace PeltaLin.Domain.Objects.Database
{
    /// <summary>
    /// 系统配置的数据迁移
    /// </summary>
    public class SystemSettingMigrationHandler : SqliteMigrationCopyModeHandler, IDataHandler
    {
        public SystemSettingMigrationHandler()
            : base("systemSetting", "systemSetting")
        {
            DataHandler = this;
        }

        void IDataHandler.Item(DataRow row)
        {
            // 读卡途径需要特殊处理
            if (row.Table.Columns.Contains("id") && row["id"].Equals("CardReadMode"))
            {
                // Only the strings "1" and "2" are converted; any other value, such as a mode that
                // is already a name, is left as it is.
                if (row.Table.Columns.Contains("value") && (row["value"].Equals("1") || row["value"].Equals("2")))
                {
                    CardReadMode readMode = CardReadMode.USB;
                    // If the parse fails, the row keeps its original value.
                    if (row["value"].ToString().TryEnumPrase(out readMode))
                    {
                        row["value"] = readMode.ToString();
                    }
                }
            }
        }
    }
}
