/*
 * Reads the host connection mode from the system setting and user config repositories. A non-empty
 * system setting Host_ConnMode wins; otherwise the user config HostConnMode is used; otherwise the
 * result is "0". Results are cached per user through the base GetData. UpdateConnMode writes the
 * system setting and drops that user's cache entry.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Repositories.Implementations;
using PeltaLin.Infrastructure;

namespace PeltaLin.HostExtension.Communication.Common
{
    public class ClientConnModeTool: ConnModeTool
    {
        protected ISystemSettingRepository systemSettingRepository;
        protected IUserConfigRepository userConfigRepository;
        public ClientConnModeTool() 
        {
            // Both repositories are resolved once at construction and reused by every call on this
            // instance.
            systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>(false);
            userConfigRepository = ObjectsContainer.GetObject<IUserConfigRepository>(false);
        }

        protected override string GetSystemSettingFromDB(int userId, SystemSettingKey key)
        {
            // userId is not used, so the result depends only on key.
            return systemSettingRepository.GetValue(key, "1");
        }

        protected override string GetUserConfigFromDB(int userId, UserConfigKeys configType)
        {
            // userId is not used here either; only configType selects the value.
            return userConfigRepository.GetValue(configType);
        }

        public override void UpdateConnMode(int userId, string value)
        {
            // The write goes to a single system setting, but only this userId's cache entry is
            // cleared. Entries cached for other user ids refresh when their two-minute expiry
            // passes.
            systemSettingRepository.Set(SystemSettingKey.Host_ConnMode, value, "主机通讯状态");
            ClearHostConnModeCache(userId);
        }

        //优先使用SystemSetting的值，否则使用表UserConfig的值,最后返回"0"
        public override string GetHostConnMode(int userId,  bool useCache = true)
        {
            // Uses the same cache key as the base class. For example, an empty system setting with
            // user config "2" gives "2", and both empty gives "0".
            return GetData(GetHostConnModeCacheKey(userId), () =>
            {
                // An empty default lets a missing system setting fall through to the user config
                // lookup.
                string connMode = systemSettingRepository.GetValue(SystemSettingKey.Host_ConnMode, "");
                if (!string.IsNullOrEmpty(connMode))
                {
                    return connMode;
                }

                connMode = GetUserConfigFromDB(userId, UserConfigKeys.HostConnMode);
                return string.IsNullOrEmpty(connMode) ? "0" : connMode;
            }, useCache);
        }
    }
}
