/*
 * Checks that PluginItem.Load refuses the CEF plugin assembly and leaves PluginEntry null. It then
 * calls Init, LoadPluginViewConfigs and Reset on a CEFMainPluginEntry created directly.
 */
using System.IO;
using System.Linq;
using PeltaLin.CEFPlugin;
using PeltaLin.Core;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.PluginManage;
using PeltaLin.Tests.PluginManage;
using Xunit;

namespace PeltaLin.Tests.Client
{
    public class CefPluginTests
    {
        private static readonly string PluginDll = typeof(CEFMainPluginEntry).Assembly.Location;

        [Fact]
        public void PluginDllIsRefusedAtTheCertificateCheck_BehindItInitSubscribesAndOffersNoViews()
        {
            // Maps a silent ILogger proxy, so any logging done by Load and Init writes nothing.
            InstanceFactory.Current.MapDelegateIfNotExitWithKey(() => (ILogger)new SilentLogger().GetTransparentProxy());
            // Makes sure the assembly location points at a file ending in Plugin.dll before Load
            // is tried on it.
            Assert.EndsWith("Plugin.dll", Path.GetFileName(PluginDll));
            var item = new PluginItem();
            Assert.False(item.Load(PluginDll));
            Assert.Null(item.PluginEntry);

            // What PluginItem.Load does once the signature passes.
            IPlugin entry = new CEFMainPluginEntry();
            Assert.True(entry.Init());
            Assert.Empty(entry.LoadPluginViewConfigs());
            Assert.True(entry.Reset());
        }
    }
}
