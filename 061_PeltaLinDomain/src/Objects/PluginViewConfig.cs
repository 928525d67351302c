/*
 * Describes one view a plugin offers: a key, its display mode and a string dictionary of extra
 * info, which starts empty.
 */
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    public enum PluginViewMode
    {
        Window,
        CustomCardDevice
    }


    public class PluginViewConfig
    {
        public PluginViewConfig()
        {
            PluginInfos = new Dictionary<string, string>();
        }

        public string Key { get; set; }
        public PluginViewMode PluginViewMode { get; set; }
        public Dictionary<string, string> PluginInfos { get; set; }
    }

}
