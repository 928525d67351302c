/*
 * Login gate that requires the owner record to be readable through the container's
 * IOwnerRepository. CanLogin returns true when Get(true) yields an owner. A null owner or any
 * exception returns false, logs an error with the application version, and fills message through
 * BuildMessage.
 */
using System;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;

namespace PeltaLin.Domain.Objects
{
    public static class DatabaseVersionGuard
    {
        public static bool CanLogin(out string message)
        {
            message = string.Empty;

            try
            {
                var ownerRepository = ObjectsContainer.GetObject<IOwnerRepository>();
                var owner = ownerRepository.Get(true);
                if (owner == null)
                {
                    message = BuildMessage(string.Empty);
                    LoggerFactory.GetLogger().ErrorAsync("数据库版本检查失败：未读取到 owner 信息，当前程序版本：" + PosClientContext.ApplicationVersion);
                    return false;
                }
                return true;
            }
            catch (Exception exp)
            {
                message = BuildMessage(string.Empty);
                LoggerFactory.GetLogger().ErrorAsync("数据库版本检查异常，当前程序版本：" + PosClientContext.ApplicationVersion, exp);
                return false;
            }
        }

        private static string BuildMessage(string dbVersion)
        {
            // An empty version is shown as the localized unknown text. Both calls in this class
            // pass an empty string, so the message always reports the database version as unknown.
            var dbVersionText = string.IsNullOrEmpty(dbVersion) ? "未知".Localize() : dbVersion;
            return string.Format(
                "检测到当前数据库版本与程序版本不一致，数据库版本：{0}，程序版本：{1}。为避免数据异常，系统已停止登录。请联系服务商按标准升级或数据迁移流程处理。".Localize(),
                dbVersionText,
                PosClientContext.ApplicationVersion);
        }
    }
}
