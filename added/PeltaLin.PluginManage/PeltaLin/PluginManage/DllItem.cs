using System;

namespace PeltaLin.PluginManage
{
    public partial class DllItem
    {
        /// <summary>
        /// Loads a dll named by a manifest line: the same load as Load (certificate check first),
        /// then the assembly must carry the manifest's short name and hold its entry type when one
        /// is given.
        /// </summary>
        public bool LoadByManifest(string dllFileName, string assemblyName, string entryType)
        {
            if (!Load(dllFileName)) return false;
            if (!string.IsNullOrEmpty(assemblyName) && AssemblyName != null)
            {
                int index = assemblyName.IndexOf(",");
                string shortName = index > 0 ? assemblyName.Substring(0, index).Trim() : assemblyName.Trim();
                if (!string.Equals(shortName, AssemblyName.Name, StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }
            }
            if (!string.IsNullOrEmpty(entryType) && Assembly.GetType(entryType, false) == null)
            {
                return false;
            }
            return true;
        }
    }
}
