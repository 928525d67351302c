/*
 * Builds the host service's application identity when Initialize runs: the executable name and
 * path, the version text, a packed integer version, and an edition that the assembly description
 * can override. It also supplies a device id with a fixed suffix and a connection string manager
 * that returns the SQLite settings' string.
 */
using System;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure;
using System.IO;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Domain.Services.Implementations;
using PeltaLin.Domain.Repositories;
using PeltaLin.HostExtension.Common;
using PeltaLin.Infrastructure.Extensions;
namespace PeltaLin.HostService
{
    public class HostClientContext : ClientContext
    {
        public override void Initialize()
        {
            base.Initialize();
            base.ApplicationExeFileName = "PeltaLin.HostService.exe";
            base.ApplicationExeFilePath = Path.Combine(base.ApplicationPath, base.ApplicationExeFileName);
            var assembly = typeof(HostClientContext).Assembly;
            var assemblyName = assembly.GetName();
            var version = assemblyName.Version;
            base.ApplicationVersion = version.ToString();
            base.ApplicationIntVersion = version.Major | version.Minor << 24 | version.Build << 16 | version.Revision << 8;
            base.ApplicationEdition = "PC_HostClient".Localize();

            var attr = assembly.GetAttribute<System.Reflection.AssemblyDescriptionAttribute>(false);
            if (attr != null
               && !string.IsNullOrEmpty(attr.Description)
               && attr.Description.StartsWith("Windows定制版-"))
            {
                // Replace removes every occurrence of the prefix, so a description made of the
                // prefix followed by "Abc" gives the edition PC_HostClient_Special_Abc.
                base.ApplicationEdition = "PC_HostClient_Special_" + attr.Description.Replace("Windows定制版-", "");
            }
            // Composed last so that it carries the overridden edition when the description
            // matched.
            base.ApplicationFullVersion = base.ApplicationEdition + "_" + base.ApplicationVersion;
        }
        public class HostClientServices : SystemServices
        {
            public override string GetDeviceId(bool rebuild = false)
            {
                var id = base.GetDeviceId(rebuild);
                // The suffix makes this id differ from the one the base services produce on the
                // same machine.
                return id + "HostService";
            }
        }
    }
    class SqliteConnectionStringManager : PeltaLin.HostExtension.Common.ConnectionStringManager
    {
        SqliteSettings _settings;
        public SqliteConnectionStringManager(SqliteSettings settings)
        {
            _settings = settings;
        }
        public override string ProcessString(string connString)
        {
            // The incoming connection string is ignored; the result always comes from the SQLite
            // settings passed to the constructor.
            return _settings.GetSqliteConnectionString(true);
        }
    }

    public static class ProxyControlManager
    {
        public static void Start()
        {
        }

        public static void Stop()
        {
        }
    }

}
