/*
 * Builds the first barcode scanner view that any loaded plugin offers, passing the caller's search
 * object through the view config's request arguments.
 */
using PeltaLin.PluginManage;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace PeltaLin.PluginManage
{
    public static class PluginService
    {
        /// <summary>
        /// When no plugin offers this mode, FirstOrDefault on the dictionary yields a default pair
        /// with null key and value, so null is returned. Otherwise RequestArgs is replaced with a
        /// new dictionary holding "IEnableSearch" before CreatePluginView is called. The returned
        /// view is cast to Control and docked to fill its parent.
        /// </summary>
        public static object CreateFenmeRixBarcodeScanner(IEnableSearch enableSearch)
        {
            Control _control = null;
            try
            {
                var pluginConfigs = PluginManager.Current.GetPluginConfigs(PluginViewMode.BarcodeScanner);
                var pluginConfig = pluginConfigs.FirstOrDefault();
                if (pluginConfig.Key != null && pluginConfig.Value != null)
                {
                    var plugin = pluginConfig.Value;
                    pluginConfig.Key.RequestArgs = new Dictionary<string, object>();
                    pluginConfig.Key.RequestArgs["IEnableSearch"] = enableSearch;
                    _control = (Control)plugin.CreatePluginView(pluginConfig.Key);
                    _control.Dock = DockStyle.Fill;
                }
            }
            finally
            {
            }
            return _control;
        }
    }
}
