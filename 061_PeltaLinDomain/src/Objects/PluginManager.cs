/*
 * Discovers plugins as DLLs in the application's Plugins folder, loads each one and keeps an
 * in-memory list of entries. Each entry holds the plugin object, its assembly name and its view
 * configs. LoadPlugins must run first to fill the list. ResetPlugins re-initializes each loaded
 * plugin and refreshes its configs. GetPluginConfigs then maps the configs of one view mode to
 * their owning plugin. Callers share the single static instance exposed by Current.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Reflection;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.Infrastructure.Data.Log;

namespace PeltaLin.Domain.Objects
{
    public class PluginItem
    {
        public IPlugin PluginEntry
        {
            get;
            internal set;
        }

        public AssemblyName AssemblyName
        {
            get;
            internal set;
        }

        public IEnumerable<PluginViewConfig> PluginConfigs
        {
            get;
            internal set;
        }
    }

    public class PluginManager
    {
        /// <summary>
        /// Resolved once, when the singleton is constructed, from PosClientContext.ApplicationPath.
        /// </summary>
        private readonly string PluginsPath = Path.Combine(PosClientContext.ApplicationPath, "Plugins");
        private readonly List<PluginItem> PluginItems = new List<PluginItem>();

        public static PluginManager Current
        {
            get { return current; }
        }

        /// <summary>
        /// Created during type initialization, so PosClientContext.ApplicationPath must be usable
        /// by the first access to Current.
        /// </summary>
        private static readonly PluginManager current = new PluginManager();

        public void LoadPlugins()
        {
            // With no Plugins folder the method returns before clearing, so any previously loaded
            // items stay in the list.
            if (!Directory.Exists(PluginsPath))
            {
                return;
            }
            var files = Directory.GetFiles(PluginsPath, "*.dll");
            // Clearing happens before loading, so calling this again rebuilds the list from
            // scratch instead of appending duplicates.
            PluginItems.Clear();
            foreach (var file in files)
            {
                try
                {
                    var assembly = Assembly.LoadFile(file);
                    var assemblyName = assembly.GetName();
                    var pluginEntrys = assembly.GetImplementedObjects<IPlugin>();
                    // An assembly is used only if exactly one IPlugin implementation is found;
                    // none or several means it is skipped silently.
                    if (pluginEntrys == null || pluginEntrys.Count() != 1)
                    {
                        continue;
                    }
                    var pluginEntry = pluginEntrys.ElementAt(0);
                    // The item is registered whatever Init returns, and configs are read only
                    // after Init has run.
                    pluginEntry.Init();
                    var pluginConfigs = pluginEntry.LoadPluginViewConfigs();
                    var pluginItem = new PluginItem()
                    {
                        AssemblyName = assemblyName,
                        PluginEntry = pluginEntry,
                        PluginConfigs = pluginConfigs,
                    };
                    PluginItems.Add(pluginItem);
                }
                catch (Exception ex)
                {
                    // A failure in one DLL is logged and the loop moves on, so one broken plugin
                    // does not stop the rest from loading.
                    LoggerFactory.GetLogger().ErrorAsync("插件初始化失败！" + file + Environment.NewLine + ex.ToString());
                }
            }     
        }

        public void ResetPlugins()
        {
            foreach (var pluginItem in PluginItems)
            {
                try
                {
                    var pluginEntry = pluginItem.PluginEntry;
                    if (pluginEntry != null)
                    {
                        pluginEntry.Reset();
                        // Configs are reloaded after Reset so they reflect the reset state. If
                        // either call throws, the item keeps its earlier configs.
                        var pluginConfigs = pluginEntry.LoadPluginViewConfigs();
                        pluginItem.PluginConfigs = pluginConfigs;
                    }
                }
                catch (Exception ex)
                {
                    LoggerFactory.GetLogger().ErrorAsync("插件重置失败！" + pluginItem.AssemblyName.ToString() + Environment.NewLine + ex.ToString());
                }                  
            }
        }

        public Dictionary<PluginViewConfig, IPlugin> GetPluginConfigs(PluginViewMode pluginViewMode)
        {
            // PluginViewConfig defines no Equals or GetHashCode, so keys compare by reference.
            // Distinct config objects never collide, and the same instance seen twice keeps the
            // later plugin.
            var pluginConfigs = new Dictionary<PluginViewConfig, IPlugin>();
            foreach (var pluginItem in PluginItems)
            {
                try
                {
                    // A plugin whose LoadPluginViewConfigs returned null simply contributes
                    // nothing.
                    if (pluginItem.PluginConfigs == null)
                    {
                        continue;
                    }
                    foreach (var pluginConfig in pluginItem.PluginConfigs)
                    {

                        if (pluginConfig.PluginViewMode == pluginViewMode)
                        {
                            var pluginEntry = pluginItem.PluginEntry;
                            if (pluginEntry != null)
                            {
                                pluginConfigs[pluginConfig] = pluginEntry;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    LoggerFactory.GetLogger().ErrorAsync("插件重置失败！" + pluginItem.AssemblyName.ToString() + Environment.NewLine + ex.ToString());
                }
            }
            return pluginConfigs;
        }
    }
}
