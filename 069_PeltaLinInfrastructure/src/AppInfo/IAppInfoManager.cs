namespace PeltaLin.Infrastructure.AppInfo
{
    /// <summary>
    /// 应用程序信息管理器接口
    /// 提供应用程序版本、名称等信息的访问
    /// </summary>
    public interface IAppInfoManager
    {
        /// <summary>
        /// 应用程序信息提供者
        /// </summary>
        IAppInfoProvider Provider { get; }

        /// <summary>
        /// 设置信息提供者
        /// </summary>
        /// <param name="provider">信息提供者实例</param>
        void SetProvider(IAppInfoProvider provider);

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

        /// <summary>
        /// 设置版本号
        /// </summary>
        /// <param name="version">版本字符串</param>
        void SetVersion(string version);

        /// <summary>
        /// 设置构建号
        /// </summary>
        /// <param name="buildNumber">构建号</param>
        void SetBuildNumber(int buildNumber);

        /// <summary>
        /// 设置应用程序名称
        /// </summary>
        /// <param name="appName">应用程序名称</param>
        void SetAppName(string appName);

        /// <summary>
        /// 设置应用程序ID
        /// </summary>
        /// <param name="appId">应用程序唯一标识</param>
        void SetAppId(string appId);
    }
}
