/*
 * Singleton that discovers, loads, initialises, resets and looks up modules. LoadModules first
 * tries a per-process JSON config in the Modules folder and scans for *Module.dll files only when
 * that returns false. Either path clears the shared ModuleItems list and adds only the items that
 * both load and initialise; exceptions from a single item are logged and that item is skipped.
 * GetModule and GetModuleView then search this list by the full assembly name string.
 */
using Newtonsoft.Json;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.PluginManage.Module;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace PeltaLin.PluginManage
{
    public class ModuleManager
    {
        /// <summary>
        /// Rebuilt from scratch by each load pass, and read by the reset and lookup methods without
        /// locking.
        /// </summary>
        private readonly List<ModuleItem> ModuleItems = new List<ModuleItem>();
        private static readonly ModuleManager current = new ModuleManager();

        public static ModuleManager Current
        {
            get { return current; }
        }

        /// <summary>
        /// When true, the scan also covers the top level of the base directory, and files under
        /// Modules replace base files with the same name.
        /// </summary>
        public bool EnableLoadBaseDirectory { get; set; }

        internal static readonly string ModulesPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Modules");

        /// <summary>
        /// For a process named "App" the file looked for is "App_Modules.config" under the Modules
        /// folder.
        /// </summary>
        public bool LoadModulesByConfig()
        {
            string configName = Process.GetCurrentProcess().ProcessName + "_Modules.config";
            return LoadModulesByConfig(configName);
        }

        /// <summary>
        /// Returns true once the config parses with a Modules array, even if every entry fails.
        /// Returns false for a missing file, a null config or Modules array, or any exception
        /// outside the per-module loop. The list is cleared only after parsing succeeds, so a
        /// failed read leaves earlier modules in place.
        /// </summary>
        public bool LoadModulesByConfig(string configName)
        {
            try
            {
                string configPath = Path.Combine(ModulesPath, configName);
                if (!File.Exists(configPath))
                {
                    return false;
                }
                string json = File.ReadAllText(configPath);
                var moduleConfig = JsonHelper.ToObject<ModuleConfig>(json);
                if (moduleConfig == null || moduleConfig.Modules == null) return false;
                ModuleItems.Clear();
                foreach (var module in moduleConfig.Modules)
                {
                    try
                    {
                        var moduleItem = module.GetModuleItem();
                        // An entry is dropped without logging when its dll fails the gate, lacks a
                        // single IModule, or its Init returns false.
                        if (moduleItem == null || !moduleItem.Init())
                        {
                            continue;
                        }
                        ModuleItems.Add(moduleItem);
                    }
                    catch (Exception exception)
                    {
                        LoggerFactory.GetLogger().ErrorAsync(LocalizeExtensions.Localize("模块初始化失败！") + module.AssemblyName, exception);
                    }
                }
                return true;
            }
            catch (Exception exception)
            {
                LoggerFactory.GetLogger().ErrorAsync(LocalizeExtensions.Localize("按配置加载模块失败！file:") + configName, exception);
                return false;
            }
        }

        /// <summary>
        /// Matching uses the end of the path. For example, base "Foo.Module.dll" is removed when
        /// "Modules/sub/Foo.Module.dll" exists, and the Modules copy is appended after the
        /// remaining base files. With the flag off only the Modules tree is searched, and a missing
        /// folder yields no files.
        /// </summary>
        private IEnumerable<string> FindModuleFiles()
        {
            if (EnableLoadBaseDirectory)
            {
                var baseFiles = Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*Module.dll", SearchOption.TopDirectoryOnly).ToList();
                if (Directory.Exists(ModulesPath))
                {
                    var moduleFiles = Directory.GetFiles(ModulesPath, "*Module.dll", SearchOption.AllDirectories);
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
            if (!Directory.Exists(ModulesPath)) return new string[] { };
            var files = Directory.GetFiles(ModulesPath, "*Module.dll", SearchOption.AllDirectories);
            return files;
        }

        public void LoadModules()
        {
            // A usable config takes precedence; the scan runs only when the config is absent or
            // cannot be used.
            if (LoadModulesByConfig()) return;

            var files = FindModuleFiles();
            ModuleItems.Clear();
            foreach (var file in files)
            {
                try
                {
                    var moduleItem = new ModuleItem();
                    if (!moduleItem.Load(file) || !moduleItem.Init())
                    {
                        continue;
                    }
                    ModuleItems.Add(moduleItem);
                }
                catch (Exception exception)
                {
                    LoggerFactory.GetLogger().ErrorAsync(LocalizeExtensions.Localize("插件初始化失败！") + file + Environment.NewLine + exception.ToString());
                }
            }
        }

        /// <summary>
        /// Calls Reset on each entry in list order, and a module that throws does not stop the
        /// rest.
        /// </summary>
        public void ResetModules()
        {
            foreach (var moduleItem in ModuleItems)
            {
                try
                {
                    var moduleEntry = moduleItem.ModuleEntry;
                    if (moduleEntry != null)
                    {
                        moduleEntry.Reset();
                    }
                }
                catch (Exception exception)
                {
                    LoggerFactory.GetLogger().ErrorAsync(LocalizeExtensions.Localize("插件重置失败！") + moduleItem.AssemblyName.ToString() + Environment.NewLine + exception.ToString());
                }
            }
        }

        /// <summary>
        /// Exact, case-sensitive match on ModuleKey. Returns null when nothing matches, and the
        /// first match when two items share a key.
        /// </summary>
        public ModuleItem GetModule(string moduleKey)
        {
            return ModuleItems.FirstOrDefault(o => o.ModuleKey == moduleKey);
        }

        /// <summary>
        /// Takes the objects GetImplementedObjects yields for TModuleView from the module's
        /// assembly. With no Key it returns the first; otherwise it returns the first whose
        /// ModuleViewKey equals Key. An unknown module, no match and any exception all give null,
        /// and exceptions are logged.
        /// </summary>
        public TModuleView GetModuleView<TModuleView>(string moduleKey, string Key = null) where TModuleView : class, IModuleView
        {
            try
            {
                var moduleItem = GetModule(moduleKey);
                if (moduleItem == null || moduleItem.Assembly == null)
                {
                    return null;
                }
                var entryTypes = moduleItem.Assembly.GetImplementedObjects<TModuleView>();
                if (string.IsNullOrEmpty(Key))
                {
                    return entryTypes.FirstOrDefault();
                }
                return entryTypes.FirstOrDefault(o => o.ModuleViewKey == Key);
            }
            catch (Exception exception)
            {
                LoggerFactory.GetLogger().ErrorAsync(LocalizeExtensions.Localize("获取模块视图出错！ModuleKey=") + moduleKey + " ModuleViewKey=" + Key + " Exception:" + exception.ToString());
            }
            return null;
        }
    }
}
