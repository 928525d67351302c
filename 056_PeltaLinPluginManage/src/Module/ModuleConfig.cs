/*
 * Describes the JSON module list that ModuleManager reads. Each entry turns its assembly name into
 * a dll path and loads that file as a ModuleItem.
 */
using System.IO;
using System;

namespace PeltaLin.PluginManage.Module
{
    public class ModuleConfig
    {
        public Module[] Modules { get; set; }

        public class Module
        {
            public string AssemblyName { get; set; }

            public ModuleItem GetModuleItem()
            {
                if (string.IsNullOrEmpty(AssemblyName)) return null;
                int index = AssemblyName.IndexOf(",");
                if (index <= 0) return null;
                string dllName = AssemblyName.Substring(0, index) + ".dll";
                string dllPath = Path.Combine(ModuleManager.ModulesPath, dllName);
                if (!File.Exists(dllPath))
                {
                    dllPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, dllName);
                }
                var moduleItem = new ModuleItem();
                if (!moduleItem.Load(dllPath))
                {
                    return null;
                }
                return moduleItem;
            }
        }
    }
}
