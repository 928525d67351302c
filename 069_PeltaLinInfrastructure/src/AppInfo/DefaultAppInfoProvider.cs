/*
 * Reads application facts from the entry assembly: the file version resource for version and
 * product name, the assembly version for the build number, and the assembly GuidAttribute for the
 * ID. Each getter catches exceptions from its first attempt and falls back to a value taken from
 * the assembly name or version, or a literal.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.InteropServices;

namespace PeltaLin.Infrastructure.AppInfo
{
    /// <summary>
    /// 默认应用程序信息提供者实现
    /// 从程序集中获取应用程序信息
    /// </summary>
    public class DefaultAppInfoProvider : IAppInfoProvider
    {
        private readonly Assembly _entryAssembly;
        private readonly DateTime _startupTime;

        /// <summary>
        /// 构造函数
        /// </summary>
        public DefaultAppInfoProvider()
        {
            // GetEntryAssembly can return null, for example when called from unmanaged code, so
            // the assembly containing this class is used instead.
            _entryAssembly = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();
            _startupTime = DateTime.Now;
        }

        /// <summary>
        /// 获取应用程序版本
        /// </summary>
        /// <returns>版本字符串</returns>
        public string GetVersion()
        {
            try
            {
                // Reads the version resource of the assembly file on disk; if that fails, for
                // example when Location is empty, the catch uses the assembly version instead.
                var version = FileVersionInfo.GetVersionInfo(_entryAssembly.Location);
                return version.FileVersion ?? "1.0.0.0";
            }
            catch
            {
                return _entryAssembly.GetName().Version?.ToString() ?? "1.0.0.0";
            }
        }

        /// <summary>
        /// 获取构建号
        /// </summary>
        /// <returns>构建号</returns>
        public int GetBuildNumber()
        {
            try
            {
                var version = _entryAssembly.GetName().Version;
                return version?.Build ?? 0;
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// 获取应用程序名称
        /// </summary>
        /// <returns>应用程序名称</returns>
        public string GetAppName()
        {
            try
            {
                var version = FileVersionInfo.GetVersionInfo(_entryAssembly.Location);
                return version.ProductName ?? _entryAssembly.GetName().Name;
            }
            catch
            {
                return _entryAssembly.GetName().Name;
            }
        }

        /// <summary>
        /// 获取应用程序ID
        /// </summary>
        /// <returns>应用程序唯一标识</returns>
        public string GetAppId()
        {
            try
            {
                var attributes = _entryAssembly.GetCustomAttributes(typeof(GuidAttribute), false);
                if (attributes.Length > 0)
                {
                    // The first GuidAttribute found supplies the ID; without one the simple
                    // assembly name is used.
                    return ((GuidAttribute)attributes[0]).Value;
                }
                return _entryAssembly.GetName().Name;
            }
            catch
            {
                return "UnknownApp";
            }
        }
    }
}
