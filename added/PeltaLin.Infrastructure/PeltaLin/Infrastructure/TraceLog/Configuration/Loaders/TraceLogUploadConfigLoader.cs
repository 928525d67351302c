using System;
using System.IO;
using System.Text;
using PeltaLin.Core.Json;
using PeltaLin.Infrastructure.TraceLog.Abstractions;
using PeltaLin.Infrastructure.TraceLog.Configuration.Apis;

namespace PeltaLin.Infrastructure.TraceLog.Configuration.Loaders
{
    /// <summary>
    /// Loads the trace-log upload settings from a local JSON file and refreshes them from the
    /// remote file site, keeping the local copy in step. Values out of range are corrected.
    /// </summary>
    public sealed class TraceLogUploadConfigLoader
    {
        private readonly ITraceConfigApi _configApi;

        public TraceLogUploadConfigLoader(ITraceConfigApi configApi = null)
        {
            _configApi = configApi ?? new TraceConfigApi();
        }

        /// <summary>
        /// Never throws: a missing or unreadable file gives the default settings.
        /// </summary>
        public TraceLogUploadConfig LoadConfig()
        {
            try
            {
                string path = GetConfigFilePath();
                if (!File.Exists(path))
                    return new TraceLogUploadConfig();

                TraceLogUploadConfig cfg = JsonHelper.ToObject<TraceLogUploadConfig>(File.ReadAllText(path, Encoding.UTF8));
                if (cfg == null)
                    return new TraceLogUploadConfig();
                cfg.ValidateAndCorrectValues();
                return cfg;
            }
            catch
            {
                return new TraceLogUploadConfig();
            }
        }

        public void SaveLocal(TraceLogUploadConfig cfg)
        {
            if (cfg == null) return;
            try
            {
                string path = GetConfigFilePath();
                string dir = Path.GetDirectoryName(path);
                if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);
                File.WriteAllText(path, JsonHelper.ToJson(cfg), Encoding.UTF8);
            }
            catch { }
        }

        /// <summary>
        /// Fetches on a thread-pool thread; onUpdated runs there, and only after a successful fetch.
        /// </summary>
        public void UpdateFromRemoteAsync(Action<TraceLogUploadConfig> onUpdated)
        {
            try
            {
                System.Threading.ThreadPool.QueueUserWorkItem(_ =>
                {
                    TraceLogUploadConfig cfg = UpdateFromRemote();
                    if (cfg != null)
                        onUpdated?.Invoke(cfg);
                });
            }
            catch { }
        }

        /// <summary>
        /// Returns null on failure so callers keep their current settings; a success also
        /// overwrites the local file.
        /// </summary>
        public TraceLogUploadConfig UpdateFromRemote()
        {
            try
            {
                TraceLogUploadConfig cfg = _configApi.FetchUploadConfig();
                if (cfg == null)
                    return null;
                cfg.ValidateAndCorrectValues();
                SaveLocal(cfg);
                return cfg;
            }
            catch
            {
                return null;
            }
        }

        private static string GetConfigFilePath()
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config/TraceLogUploadConfig.json");
        }
    }
}
