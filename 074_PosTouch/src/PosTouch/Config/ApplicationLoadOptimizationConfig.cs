/*
 * Stores one startup flag for asynchronous resource loading and keeps it in a JSON file under the
 * application's base directory. A newer copy can be pulled from a remote file site. The loader
 * resolves the file path once, when it is constructed. LoadConfig and SaveConfig take the same
 * per-instance lock, so one loader never reads and writes the file at the same time.
 * UpdateFromRemote downloads the config, writes it through SaveConfig and returns it, and
 * UpdateFromRemoteAsync runs that on a background task. Every failure is swallowed: loading gives
 * defaults, saving gives false and the remote update gives null.
 */
using System;
using System.Text;
using System.Threading.Tasks;
using System.IO;
using PeltaLin.Core.Json;
using PeltaLin.Infrastructure.Net.Http.Linq;
using PeltaLin.Infrastructure.Net.Http.Platform;

namespace PosTouch.Config
{
    /// <summary>
    /// 应用程序启动加载优化配置模型
    /// </summary>
    public class ApplicationLoadOptimizationConfig
    {
        /// <summary>
        /// 是否启用异步资源加载优化，默认为true（启用）
        /// </summary>
        public bool EnableAsyncResourceLoad { get; set; }

        /// <summary>
        /// 构造函数，初始化默认配置
        /// </summary>
        public ApplicationLoadOptimizationConfig()
        {
            // These defaults are what LoadConfig returns whenever it falls back to a new instance:
            // a missing file, empty content, a null deserialization result, or any exception.
            EnableAsyncResourceLoad = true; // 默认启用
        }
    }

    /// <summary>
    /// 应用程序启动加载优化配置加载器
    /// </summary>
    public class ApplicationLoadOptimizationConfigLoader
    {
        /// <summary>
        /// Relative path, joined to the application base directory in GetConfigFilePath.
        /// </summary>
        private const string ConfigFilePath = "config/ApplicationLoadOptimizationConfig.json";
        /// <summary>
        /// API path on the file site. UpdateFromRemote hands it to SetApiPath.
        /// </summary>
        private const string RemoteConfigUrlPath = "/config/ApplicationLoadOptimizationConfig.json";
        /// <summary>
        /// Resolved once in the constructor, so every later load and save uses the same file.
        /// </summary>
        private readonly string _configFullPath;
        /// <summary>
        /// The lock is per loader instance, so two loaders pointing at the same file do not exclude
        /// each other.
        /// </summary>
        private readonly object _lockObject = new object();

        /// <summary>
        /// 构造函数
        /// </summary>
        public ApplicationLoadOptimizationConfigLoader()
        {
            _configFullPath = GetConfigFilePath();
        }

        /// <summary>
        /// 同步加载配置文件
        /// </summary>
        /// <returns>应用程序启动加载优化配置对象，如果文件不存在或读取失败，则返回默认配置</returns>
        public ApplicationLoadOptimizationConfig LoadConfig()
        {
            lock (_lockObject)
            {
                try
                {
                    // A missing file is not an error; the caller gets defaults with
                    // EnableAsyncResourceLoad true.
                    if (!File.Exists(_configFullPath))
                    {
                        return new ApplicationLoadOptimizationConfig();
                    }

                    string jsonContent = File.ReadAllText(_configFullPath, Encoding.UTF8);
                    // Empty content returns defaults before the deserializer is called.
                    if (string.IsNullOrEmpty(jsonContent))
                    {
                        return new ApplicationLoadOptimizationConfig();
                    }

                    var config = JsonHelper.ToObject<ApplicationLoadOptimizationConfig>(jsonContent);
                    // A null result is replaced by defaults, so LoadConfig never returns null.
                    return config ?? new ApplicationLoadOptimizationConfig();
                }
                catch
                {
                    // 忽略所有异常，返回默认配置
                    return new ApplicationLoadOptimizationConfig();
                }
            }
        }

        /// <summary>
        /// 保存配置文件
        /// </summary>
        /// <param name="config">待保存的配置对象</param>
        /// <returns>保存是否成功</returns>
        public bool SaveConfig(ApplicationLoadOptimizationConfig config)
        {
            // A null config is rejected before the lock is taken, and the file is not touched.
            if (config == null)
                return false;

            lock (_lockObject)
            {
                try
                {
                    // 确保目录存在
                    string directory = Path.GetDirectoryName(_configFullPath);
                    // Creates the config folder on the first save if it is missing.
                    if (!Directory.Exists(directory))
                    {
                        Directory.CreateDirectory(directory);
                    }

                    string jsonContent = JsonHelper.ToJson(config);
                    // WriteAllText replaces the whole file with the serialized config.
                    File.WriteAllText(_configFullPath, jsonContent, Encoding.UTF8);
                    return true;
                }
                catch
                {
                    // 忽略所有异常，保存失败返回false
                    return false;
                }
            }
        }

        /// <summary>
        /// 从远程服务器获取最新配置并覆盖本地配置
        /// </summary>
        /// <returns>返回最新的远程配置对象，如果请求失败则返回null</returns>
        public ApplicationLoadOptimizationConfig UpdateFromRemote()
        {
            try
            {
                // The request targets the file site at RemoteConfigUrlPath.
                var httpOptions = PeltaLinHttp.UseFileSite().SetApiPath(RemoteConfigUrlPath);
                var httpClient = new PeltaLin.Infrastructure.Net.Http.HttpRequestClient(httpOptions);

                var response = httpClient.GetHttpJsonResult<ApplicationLoadOptimizationConfig>();
                var config = response.Data;

                // A response without data leaves the local file unchanged.
                if (config == null)
                    return null;

                // 保存到本地配置文件
                SaveConfig(config);

                // The downloaded config is returned whether or not SaveConfig succeeded.
                return config;
            }
            catch
            {
                // 忽略所有异常，网络请求失败返回null
                return null;
            }
        }

        /// <summary>
        /// 异步从远程服务器获取最新配置并保存，非阻塞方式
        /// </summary>
        public void UpdateFromRemoteAsync()
        {
            // 使用Task.Factory.StartNew异步执行，不阻塞UI线程
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                // Returns to the caller at once; the result and the task are discarded, and
                // UpdateFromRemote already catches its own exceptions.
                UpdateFromRemote();
            });
        }

        /// <summary>
        /// 获取配置文件完整路径
        /// </summary>
        public string GetConfigFilePath()
        {
            // If reading BaseDirectory throws, the path is built from the current working
            // directory instead.
            try
            {
                string basePath = AppDomain.CurrentDomain.BaseDirectory;
                return Path.Combine(basePath, ConfigFilePath);
            }
            catch
            {
                return Path.Combine(Environment.CurrentDirectory, ConfigFilePath);
            }
        }
    }
}
