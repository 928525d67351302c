/*
 * Keeps a local JSON copy of the trace-log write config under the application base directory and
 * refreshes it from a remote source. LoadConfig reads and normalizes the local file, and falls
 * back to a default config when the file is missing or reading or parsing throws. UpdateFromRemote
 * fetches through ITraceConfigApi (TraceConfigApi by default), normalizes the config, persists it
 * via SaveLocal and returns it, or returns null on failure. UpdateFromRemoteAsync runs that on the
 * thread pool and invokes the callback only with a non-null config. Normalize replaces null rule
 * lists with empty ones so consumers can iterate them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using PeltaLin.Core.Json;
using PeltaLin.Infrastructure.TraceLog.Abstractions;
using PeltaLin.Infrastructure.TraceLog.Configuration.Apis;

namespace PeltaLin.Infrastructure.TraceLog.Configuration.Loaders
{
    public sealed class TraceLogWriteConfigLoader
    {
        private readonly ITraceConfigApi _configApi;

        public TraceLogWriteConfigLoader(ITraceConfigApi configApi = null)
        {
            _configApi = configApi ?? new TraceConfigApi();
        }

        public TraceLogWriteConfig LoadConfig()
        {
            try
            {
                string path = GetConfigFilePath();
                if (!File.Exists(path))
                    return new TraceLogWriteConfig();

                string json = File.ReadAllText(path, Encoding.UTF8);
                TraceLogWriteConfig cfg = JsonHelper.ToObject<TraceLogWriteConfig>(json);
                // Normalize returns early on null, so a null parse result falls through to a fresh
                // default on the next line.
                Normalize(cfg);
                return cfg ?? new TraceLogWriteConfig();
            }
            catch
            {
                return new TraceLogWriteConfig();
            }
        }

        public void SaveLocal(TraceLogWriteConfig cfg)
        {
            if (cfg == null) return;
            try
            {
                string path = GetConfigFilePath();
                string dir = Path.GetDirectoryName(path);
                // The config folder is created on the first save if it does not exist yet.
                if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);
                string json = JsonHelper.ToJson(cfg);
                File.WriteAllText(path, json, Encoding.UTF8);
            }
            catch { }
        }

        public void UpdateFromRemoteAsync(Action<TraceLogWriteConfig> onUpdated)
        {
            try
            {
                // The work item runs, and onUpdated is invoked, on a pool thread. The surrounding
                // try covers only the queuing, so an exception thrown by onUpdated is not caught
                // here.
                System.Threading.ThreadPool.QueueUserWorkItem(_ =>
                {
                    TraceLogWriteConfig cfg = UpdateFromRemote();
                    if (cfg != null)
                        onUpdated?.Invoke(cfg);
                });
            }
            catch { }
        }

        public TraceLogWriteConfig UpdateFromRemote()
        {
            try
            {
                TraceLogWriteConfigFetchResult result = _configApi.FetchTraceLogWriteConfig();
                // A failed fetch returns before SaveLocal, so the previously saved file stays in
                // place for LoadConfig.
                if (result == null || !result.Success)
                    return null;

                // If a fetch reports success with no config, a default config is normalized and
                // saved.
                TraceLogWriteConfig cfg = result.Config ?? new TraceLogWriteConfig();
                Normalize(cfg);
                SaveLocal(cfg);
                return cfg;
            }
            catch
            {
                return null;
            }
        }

        private static void Normalize(TraceLogWriteConfig cfg)
        {
            if (cfg == null) return;
            if (cfg.DenyRules == null)
                cfg.DenyRules = new List<TraceLogWriteRule>();

            // An empty list needs no per-rule work.
            if (cfg.DenyRules.Count == 0) return;

            for (int i = 0; i < cfg.DenyRules.Count; i++)
            {
                TraceLogWriteRule r = cfg.DenyRules[i];
                // Null entries are skipped but left in the list.
                if (r == null) continue;
                if (r.Events == null)
                    r.Events = new List<string>();
                if (r.BizFields == null)
                    r.BizFields = new List<FieldMatcher>();
                if (r.LocalFields == null)
                    r.LocalFields = new List<FieldMatcher>();
                if (r.EventTime != null)
                    r.EventTime.Normalize();
            }
        }

        private static string GetConfigFilePath()
        {
            string baseDir = AppDomain.CurrentDomain.BaseDirectory;
            return Path.Combine(baseDir, "config/TraceLogWriteConfig.json");
        }
    }
}
