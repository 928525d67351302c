/*
 * Checks how plugin modules are read and refused. ModuleManifestConfig.Parse turns manifest text,
 * either pipe-separated lines or JSON, into module entries. ModuleItem.Load, a manifest entry's
 * GetModuleItem and ModuleManager.LoadModulesByConfig must all turn away an assembly with no
 * signature. This test assembly serves as that unsigned DLL. The constructor maps a logger that
 * swallows every call, so the loading code can log without side effects.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Threading.Tasks;
using PeltaLin.Core;
using PeltaLin.PluginManage;
using PeltaLin.PluginManage.Module;
using Xunit;

namespace PeltaLin.Tests.PluginManage
{
    /// <summary>
    /// Entry type inside the unsigned test assembly. It is valid in shape, so a refusal can only
    /// come from the missing signature.
    /// </summary>
    public class UnsignedTestModuleMain : IModule
    {
        public bool Init() { return true; }
        public bool Reset() { return true; }
    }

    /// <summary>
    /// Transparent proxy that stands in for ILogger without an implementation class. Every
    /// interface call is answered in Invoke.
    /// </summary>
    internal class SilentLogger : RealProxy
    {
        public SilentLogger() : base(typeof(ILogger)) { }

        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            // Methods returning Task get a completed task, so awaited log calls finish at once.
            // All other calls return null.
            bool isTask = ((MethodInfo)call.MethodBase).ReturnType == typeof(Task);
            return new ReturnMessage(isTask ? Task.CompletedTask : null, null, 0, call.LogicalCallContext, call);
        }
    }

    public class ModuleLoadingTests
    {
        private static readonly string TestDll = typeof(UnsignedTestModuleMain).Assembly.Location;

        public ModuleLoadingTests()
        {
            // This runs before every test, since xUnit builds a new class instance per test. Each
            // resolve gets a fresh proxy.
            InstanceFactory.Current.MapDelegateIfNotExitWithKey(() => (ILogger)new SilentLogger().GetTransparentProxy());
        }

        [Fact]
        public void ManifestText_KeepsCompleteLinesOnly_WithOptionalKey()
        {
            // Trace: "# c" and "//x" have a single field, "B|B.dll" has only two fields, and "C|
            // |C.Main" has a blank DLL field, so all four are dropped. The A line is trimmed field
            // by field, keeping key "keyA". The D line has three fields and no key. That gives 2
            // modules.
            var config = ModuleManifestConfig.Parse("# c\n A.Module | A.dll | A.ModuleMain | keyA \n//x\nB|B.dll\nC| |C.Main\nD|D.dll|D.Main");

            Assert.Equal(2, config.Modules.Length);
            Assert.Equal("A.Module", config.Modules[0].AssemblyName);
            Assert.Equal("keyA", config.Modules[0].ModuleKey);
            Assert.Null(config.Modules[1].ModuleKey);
        }

        [Fact]
        public void ManifestText_JsonIsDeserialized_BlankGivesNull()
        {
            // A leading space before the brace still sends the text down the JSON branch.
            var config = ModuleManifestConfig.Parse(" {\"Modules\":[{\"AssemblyName\":\"A\",\"EntryType\":\"A.M\"}]}");

            Assert.Equal("A.M", Assert.Single(config.Modules).EntryType);
            // Whitespace-only text gives null, not an empty config, so callers must check for
            // null.
            Assert.Null(ModuleManifestConfig.Parse(" \n "));
        }

        [Fact]
        public void ModuleDll_WithoutSignature_IsRefused()
        {
            var item = new ModuleItem();

            // A refused load leaves Assembly and ModuleEntry null, so no half-loaded module
            // remains.
            Assert.False(item.Load(TestDll));
            Assert.Null(item.Assembly);
            Assert.Null(item.ModuleEntry);
        }

        [Fact]
        public void ManifestEntry_PointingAtUnsignedDll_GivesNoModule()
        {
            // The entry names the real path and the real entry type, so the signature is the only
            // reason left for the null.
            var config = ModuleManifestConfig.Parse("X|" + TestDll + "|" + typeof(UnsignedTestModuleMain).FullName);

            Assert.Null(config.Modules[0].GetModuleItem());
        }

        [Fact]
        public void ModulesConfig_IsRead_ButUnsignedModuleStaysOut()
        {
            string modulesPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Modules");
            // Remembers whether the folder already existed, so the finally block deletes only a
            // folder this test created.
            bool created = !Directory.Exists(modulesPath);
            Directory.CreateDirectory(modulesPath);
            string configPath = Path.Combine(modulesPath, "PluginManageTest_Modules.config");
            string moduleName = typeof(UnsignedTestModuleMain).Assembly.FullName;
            File.WriteAllText(configPath, "{\"Modules\":[{\"AssemblyName\":\"" + moduleName + "\"}]}");
            try
            {
                // A missing config file gives false. An existing file gives true even though its
                // only module is refused, so the return reports that the config was read, not that
                // modules loaded.
                Assert.False(ModuleManager.Current.LoadModulesByConfig("Missing_Modules.config"));
                Assert.True(ModuleManager.Current.LoadModulesByConfig("PluginManageTest_Modules.config"));
                Assert.Null(ModuleManager.Current.GetModule(moduleName));
            }
            finally
            {
                File.Delete(configPath);
                if (created) Directory.Delete(modulesPath);
            }
        }
    }
}
