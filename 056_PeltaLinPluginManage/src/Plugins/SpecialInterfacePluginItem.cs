/*
 * Narrows plugin loading to assemblies that pass PluginItem's checks and also contain exactly one
 * implementation of TInterface.
 */
using PeltaLin.Infrastructure.Extensions;
using System.Linq;

namespace PeltaLin.PluginManage.Plugins
{
    internal class SpecialInterfacePluginItem<TInterface> : PluginItem where TInterface : class
    {
        #region DllItem members

        /// <summary>
        /// The base load has already run Init and read the configs before this check, so a rejected
        /// file has still had its plugin initialised.
        /// </summary>
        public override bool Load(string dllFileName)
        {
            if (!base.Load(dllFileName)) return false;
            var entryTypes = Assembly.GetImplementedObjects<TInterface>();
            if (entryTypes == null || entryTypes.Count() != 1) return false;
            return true;
        }

        #endregion
    }
}
