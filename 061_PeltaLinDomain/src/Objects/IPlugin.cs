/*
 * Contract each loadable plugin implements: initialize, reset, list its view configs and build
 * views.
 */
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    public interface IPlugin
    {
        bool Init();
        bool Reset();
        object CreatePluginView(PluginViewConfig pluginViewConfig);
        IEnumerable<PluginViewConfig> LoadPluginViewConfigs();
    }
}
