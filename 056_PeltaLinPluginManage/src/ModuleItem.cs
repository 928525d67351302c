/*
 * Represents a loaded assembly that must contain exactly one IModule implementation, which becomes
 * its entry point. The full assembly name string is its lookup key in ModuleManager.
 */
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Extensions;
using System.Linq;

namespace PeltaLin.PluginManage
{
    public class ModuleItem : DllItem
    {
        #region DllItem members

        /// <summary>
        /// Runs the base signature gate and load first. Zero or several IModule implementations
        /// make the load fail, though ModuleKey may already have been set by then.
        /// </summary>
        public override bool Load(string dllFileName)
        {
            if (!base.Load(dllFileName)) return false;
            if (Assembly == null) return false;
            if (AssemblyName != null)
            {
                ModuleKey = AssemblyName.ToString();
            }
            var entryTypes = Assembly.GetImplementedObjects<IModule>();
            if (entryTypes == null || entryTypes.Count() != 1) return false;
            ModuleEntry = entryTypes.FirstOrDefault();
            return true;
        }

        #endregion

        public string ModuleKey { get; set; }

        public IModule ModuleEntry { get; internal set; }

        /// <summary>
        /// False when no entry was found; otherwise the value returned by the module's own Init.
        /// </summary>
        public bool Init()
        {
            return ModuleEntry != null && ModuleEntry.Init();
        }
    }
}
