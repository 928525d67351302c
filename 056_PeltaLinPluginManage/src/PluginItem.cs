/*
 * Represents a loaded assembly with exactly one IPlugin implementation. The plugin is initialised
 * during loading, and its view configurations are captured so PluginManager can filter them by
 * view mode.
 */
using PeltaLin.PluginManage.Module;
using PeltaLin.Infrastructure.Extensions;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.PluginManage
{
    public class PluginItem : DllItem
    {
        public IPlugin PluginEntry { get; internal set; }
        public IEnumerable<PluginViewConfig> PluginConfigs { get; internal set; }

        #region DllItem members

        /// <summary>
        /// Init's result does not change the return value. LoadPluginViewConfigs runs right after
        /// Init, so the captured configs come from the initialised plugin.
        /// </summary>
        public override bool Load(string dllFileName)
        {
            if (!base.Load(dllFileName)) return false;
            if (Assembly == null) return false;
            var entryTypes = Assembly.GetImplementedObjects<IPlugin>();
            if (entryTypes == null || entryTypes.Count() != 1) return false;
            PluginEntry = entryTypes.ElementAt(0);
            PluginEntry.Init();
            PluginConfigs = PluginEntry.LoadPluginViewConfigs();
            return true;
        }

        #endregion
    }
}
