/*
 * Supplies fallback values for system settings, looked up by key.
 */
using PeltaLin.Infrastructure.Data.Log;

namespace PeltaLin.Domain.Objects
{
    public class SystemSettingDefaultValueHandler : ISystemSettingDefaultValueHandler
    {
        /// <summary>
        /// A key that does not parse as a SystemSettingKey yields an empty string with
        /// BusinessDefault, and so does every parsed key other than ClientCheatProtect. Only
        /// ClientCheatProtect yields "0" with GlobalDefault.
        /// </summary>
        public string GetDefaultValue(string key, out SystemSettingDefaultMode mode)
        {
            SystemSettingKey enumKey;
            if (!SystemSettingKey.TryParse(key, out enumKey))
            {
                mode = SystemSettingDefaultMode.BusinessDefault;
                return string.Empty;
            }
            switch (enumKey)
            {
				case SystemSettingKey.ClientCheatProtect:
                    mode = SystemSettingDefaultMode.GlobalDefault;
                    return "0";
                default:
                    mode = SystemSettingDefaultMode.BusinessDefault;
                    return string.Empty;
            }
        }
    }
}
