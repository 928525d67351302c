using System;

namespace PeltaLin.Infrastructure.AppInfo
{
    /// <summary>
    /// 默认的应用程序信息管理器实现
    /// </summary>
    public class DefaultAppInfoManager : IAppInfoManager
    {
        /// <summary>
        /// Null until SetProvider is called; every getter uses ?. so a missing provider falls
        /// through to the literal default.
        /// </summary>
        private IAppInfoProvider _provider;
        private string _version;
        /// <summary>
        /// Zero means no override, so SetBuildNumber(0) cannot force 0 while a provider reports
        /// another build number.
        /// </summary>
        private int _buildNumber;
        private string _appName;
        private string _appId;
        private string _packageName;
        private DateTime _startupTime;

        /// <summary>
        /// 应用程序信息提供者
        /// </summary>
        public IAppInfoProvider Provider
        {
            get { return _provider; }
        }

        /// <summary>
        /// 设置信息提供者
        /// </summary>
        /// <param name="provider">信息提供者实例</param>
        public void SetProvider(IAppInfoProvider provider)
        {
            if (provider == null)
            {
                // Rejecting null means a configured provider cannot be cleared through this
                // method.
                throw new ArgumentNullException("provider");
            }
            _provider = provider;
        }

        /// <summary>
        /// 获取应用程序版本
        /// </summary>
        /// <returns>版本字符串</returns>
        public string GetVersion()
        {
            if (!string.IsNullOrEmpty(_version))
                return _version;

            return _provider?.GetVersion() ?? "1.0.0.0";
        }

        /// <summary>
        /// 获取构建号
        /// </summary>
        /// <returns>构建号</returns>
        public int GetBuildNumber()
        {
            if (_buildNumber != 0)
                return _buildNumber;

            return _provider?.GetBuildNumber() ?? 0;
        }

        /// <summary>
        /// 获取应用程序名称
        /// </summary>
        /// <returns>应用程序名称</returns>
        public string GetAppName()
        {
            if (!string.IsNullOrEmpty(_appName))
                return _appName;

            // ?? catches only null, so an empty name from the provider is returned as is rather
            // than replaced by "UnknownApp".
            return _provider?.GetAppName() ?? "UnknownApp";
        }

        /// <summary>
        /// 获取应用程序ID
        /// </summary>
        /// <returns>应用程序唯一标识</returns>
        public string GetAppId()
        {
            if (!string.IsNullOrEmpty(_appId))
                return _appId;

            return _provider?.GetAppId() ?? "UnknownAppId";
        }

        /// <summary>
        /// 设置版本号
        /// </summary>
        /// <param name="version">版本字符串</param>
        public void SetVersion(string version)
        {
            _version = version;
        }

        /// <summary>
        /// 设置构建号
        /// </summary>
        /// <param name="buildNumber">构建号</param>
        public void SetBuildNumber(int buildNumber)
        {
            _buildNumber = buildNumber;
        }

        /// <summary>
        /// 设置应用程序名称
        /// </summary>
        /// <param name="appName">应用程序名称</param>
        public void SetAppName(string appName)
        {
            _appName = appName;
        }

        /// <summary>
        /// 设置应用程序ID
        /// </summary>
        /// <param name="appId">应用程序唯一标识</param>
        public void SetAppId(string appId)
        {
            _appId = appId;
        }

        /// <summary>
        /// 设置包名
        /// </summary>
        /// <param name="packageName">包名</param>
        public void SetPackageName(string packageName)
        {
            // Not part of IAppInfoManager, so it is reachable only through this concrete type.
            _packageName = packageName;
        }
    }
}
