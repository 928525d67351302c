/*
 * Describes one view a plugin offers: a key, the view mode it serves, string metadata and
 * per-request arguments.
 */
using System;
using System.Collections.Generic;

namespace PeltaLin.PluginManage
{
    public class PluginViewConfig
    {
        public PluginViewConfig()
        {
            PluginInfos = new Dictionary<string, string>();
        }

        public string Key { get; set; }

        public PluginViewMode PluginViewMode { get; set; }

        public Dictionary<string, string> PluginInfos { get; set; }

        /// <summary>
        /// Null until a caller assigns it; PluginService replaces it with a new dictionary before
        /// each view it creates.
        /// </summary>
        public Dictionary<string, Object> RequestArgs { get; set; }

        /// <summary>
        /// Returns def when the metadata dictionary is null or lacks the key. A present key returns
        /// its stored value, even if that value is null.
        /// </summary>
        public string GetPluginInfo(string key, string def)
        {
            if (PluginInfos == null) return def;
            string val;
            if (!PluginInfos.TryGetValue(key, out val))
            {
                return def;
            }
            return val;
        }
    }
}
