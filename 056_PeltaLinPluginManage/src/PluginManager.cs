/*
 * Singleton that finds *Plugin.dll files, loads each as a PluginItem or as a subclass that
 * requires an extra interface, and keeps the successes in a list. ResetPlugins resets each plugin
 * and refreshes its view configs. GetPluginConfigs flattens every item's configs for one view mode
 * into a map from config to owning plugin. Both of these see an empty list until a load method has
 * run.
 */
using PeltaLin.PluginManage.Module;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.PluginManage.Plugins;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace PeltaLin.PluginManage
{
    public class PluginManager
    {
        internal static readonly string PluginsRootPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Plugins");
        private readonly string PluginsPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Plugins");
        /// <summary>
        /// Replaced on each load pass, and read by the reset and query methods.
        /// </summary>
        private readonly List<PluginItem> PluginItems = new List<PluginItem>();
        private static readonly PluginManager current = new PluginManager();

        public static PluginManager Current
        {
            get { return current; }
        }

        /// <summary>
        /// When true, *Plugin.dll files in the base directory are also considered, and files under
        /// Plugins with the same name override them.
        /// </summary>
        public bool EnableLoadBaseDirectory { get; set; }

        /// <summary>
        /// Works like LoadPlugins, but each file must also contain exactly one TInterface
        /// implementation. Files failing either check are skipped, and exceptions are logged per
        /// file.
        /// </summary>
        public void LoadPlugins<TInterface>() where TInterface : class
        {
            var files = FindPluginFiles();
            PluginItems.Clear();
            foreach (var file in files)
            {
                try
                {
                    var pluginItem = new SpecialInterfacePluginItem<TInterface>();
                    if (!pluginItem.Load(file))
                    {
                        continue;
                    }
                    PluginItems.Add(pluginItem);
                }
                catch (Exception exception)
                {
                    LoggerFactory.GetLogger().ErrorAsync("插件初始化失败！" + file + Environment.NewLine + exception.ToString());
                }
            }
        }

        /// <summary>
        /// Follows the same search rules as module discovery: files under Plugins replace
        /// base-directory files whose path ends with the same name and are appended after them.
        /// With the flag off only the Plugins tree is searched, and a missing folder gives an empty
        /// sequence.
        /// </summary>
        private IEnumerable<string> FindPluginFiles()
        {
            if (EnableLoadBaseDirectory)
            {
                var baseFiles = Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*Plugin.dll", SearchOption.TopDirectoryOnly).ToList();
                if (Directory.Exists(PluginsPath))
                {
                    var moduleFiles = Directory.GetFiles(PluginsPath, "*Plugin.dll", SearchOption.AllDirectories);
                    foreach (var moduleFile in moduleFiles)
                    {
                        string fileName = Path.GetFileName(moduleFile);
                        if (!string.IsNullOrEmpty(fileName))
                        {
                            baseFiles.RemoveAll(o => o.EndsWith(fileName));
                            baseFiles.Add(moduleFile);
                        }
                    }
                }
                return baseFiles;
            }
            if (!Directory.Exists(PluginsPath)) return new string[] { };
            var files = Directory.GetFiles(PluginsPath, "*Plugin.dll", SearchOption.AllDirectories);
            return files;
        }

        /// <summary>
        /// Clears previous items before loading, so a second call discards earlier plugins even if
        /// every new file fails.
        /// </summary>
        public void LoadPlugins()
        {
            var files = FindPluginFiles();
            PluginItems.Clear();
            foreach (var file in files)
            {
                try
                {
                    var pluginItem = new PluginItem();
                    if (!pluginItem.Load(file))
                    {
                        continue;
                    }
                    PluginItems.Add(pluginItem);
                }
                catch (Exception exception)
                {
                    LoggerFactory.GetLogger().ErrorAsync("插件初始化失败！" + file + Environment.NewLine + exception.ToString());
                }
            }
        }

        /// <summary>
        /// Reset runs before configs are reloaded, so the refreshed list reflects the reset state.
        /// If either call throws, the item keeps its old configs and the loop moves on to the next
        /// plugin.
        /// </summary>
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
                        var pluginConfigs = pluginEntry.LoadPluginViewConfigs();
                        pluginItem.PluginConfigs = pluginConfigs;
                    }
                }
                catch (Exception exception)
                {
                    LoggerFactory.GetLogger().ErrorAsync("插件重置失败！" + pluginItem.AssemblyName.ToString() + Environment.NewLine + exception.ToString());
                }
            }
        }

        /// <summary>
        /// Skips configs with another mode, items without configs and items without an entry. Keys
        /// are the config objects themselves, so two distinct configs with equal fields both
        /// appear. An exception while reading one item's configs is logged, and the remaining items
        /// still run.
        /// </summary>
        public Dictionary<PluginViewConfig, IPlugin> GetPluginConfigs(PluginViewMode pluginViewMode)
        {
            var dicts = new Dictionary<PluginViewConfig, IPlugin>();
            foreach (var pluginItem in PluginItems)
            {
                try
                {
                    if (pluginItem.PluginConfigs == null)
                    {
                        continue;
                    }
                    foreach (var pluginViewConfig in pluginItem.PluginConfigs)
                    {
                        if (pluginViewConfig.PluginViewMode != pluginViewMode)
                        {
                            continue;
                        }
                        var pluginEntry = pluginItem.PluginEntry;
                        if (pluginEntry == null)
                        {
                            continue;
                        }
                        dicts[pluginViewConfig] = pluginEntry;
                    }
                }
                catch (Exception exception)
                {
                    LoggerFactory.GetLogger().ErrorAsync("插件重置失败！" + pluginItem.AssemblyName.ToString() + Environment.NewLine + exception.ToString());
                }
            }
            return dicts;
        }
    }
}
