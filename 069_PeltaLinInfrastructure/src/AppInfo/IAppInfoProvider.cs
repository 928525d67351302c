namespace PeltaLin.Infrastructure.AppInfo
{
    /// <summary>
    /// 应用程序信息提供者接口
    /// </summary>
    public interface IAppInfoProvider
    {
        /// <summary>
        /// 获取应用程序版本
        /// </summary>
        /// <returns>版本字符串</returns>
        string GetVersion();

        /// <summary>
        /// 获取构建号
        /// </summary>
        /// <returns>构建号</returns>
        int GetBuildNumber();

        /// <summary>
        /// 获取应用程序名称
        /// </summary>
        /// <returns>应用程序名称</returns>
        string GetAppName();

        /// <summary>
        /// 获取应用程序ID
        /// </summary>
        /// <returns>应用程序唯一标识</returns>
        string GetAppId();
    }
}
