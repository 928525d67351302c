/*
 * Decides whether HTTP request logging is on, using a process-wide switch read once from a JSON
 * file in the application's PosDB folder. A single request can override that switch through its
 * settings. Current loads the file lazily under a lock and caches the result, and IsEnabled checks
 * the per-request override before falling back to the cached value.
 */
using System;
using System.IO;
using Newtonsoft.Json;

namespace PeltaLin.Infrastructure.Net.Http.Logging
{
    /// <remarks>HTTP 请求日志开关配置：
    /// - 配置文件：PosDB/http-log.config.json
    /// - 字段：{"Enabled": boolean}
    /// - 缺省行为：文件不存在/解析失败 => 视为 false（关闭）
    /// - 单次调用可用 options.Settings["HttpLogEnabled"] = "1" 或 "0" 覆盖全局设置
    /// </remarks>
    internal sealed class HttpLogConfig
    {
        private const string ConfigFileName = "http-log.config.json";
        private static readonly object _lock = new object();
        /// <summary>
        /// Set once by Current and never reset, so edits to the file only take effect after the
        /// process restarts.
        /// </summary>
        private static HttpLogConfig _current;

        public bool Enabled { get; set; }

        public static HttpLogConfig Current
        {
            get
            {
                if (_current == null)
                {
                    lock (_lock)
                    {
                        // Checked again inside the lock so that two threads racing past the outer
                        // check load the file only once.
                        if (_current == null)
                        {
                            _current = Load();
                        }
                    }
                }
                return _current;
            }
        }

        private static HttpLogConfig Load()
        {
            var cfg = new HttpLogConfig { Enabled = false };
            try
            {
                var baseDir = AppDomain.CurrentDomain.BaseDirectory;
                var path = Path.Combine(baseDir, "PosDB", ConfigFileName);
                if (File.Exists(path))
                {
                    var json = File.ReadAllText(path);
                    var parsed = JsonConvert.DeserializeObject<HttpLogConfig>(json);
                    // A file holding only null deserializes to null and keeps the disabled
                    // default, and a missing Enabled key leaves the bool at false.
                    if (parsed != null) { cfg = parsed; }
                }
            }
            catch
            {
                // swallow, default is off
            }
            return cfg;
        }

        /// <summary>
        /// 判断本次请求是否应进行 HTTP 日志记录。
        /// </summary>
        public static bool IsEnabled(HttpRequestOptions options)
        {
            // 单次覆盖
            if (options != null && options.Settings != null)
            {
                string v;
                if (options.Settings.TryGetValue("HttpLogEnabled", out v))
                {
                    // Only the exact strings "1" and "0" override, so values like "true" or "yes"
                    // fall through to the global switch.
                    if (v == "1") return true;
                    if (v == "0") return false;
                }
            }

            return Current.Enabled;
        }
    }
}
