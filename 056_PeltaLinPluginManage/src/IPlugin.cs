/*
 * Defines the view modes a plugin view can serve, and the plugin contract: initialise, reset, list
 * view configurations and create a view object for one of them.
 */
using PeltaLin.PluginManage.Module;

using System;
using System.Collections.Generic;

namespace PeltaLin.PluginManage
{
    public enum PluginViewMode
    {
        CustomCardDevice,
        BarcodeScanner,
        PassWordKeyBoardDevice,
        MainMenu
    }

    public interface IPlugin
    {
        bool Init();

        bool Reset();

        Object CreatePluginView(PluginViewConfig pluginViewConfig);

        IEnumerable<PluginViewConfig> LoadPluginViewConfigs();
    }
}
