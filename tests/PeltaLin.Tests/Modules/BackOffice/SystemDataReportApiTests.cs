/*
 * Checks the data-report API request options over a fresh domain database in a temporary directory
 * unique to each test instance. GetToken returns the saved DataReportApiToken setting, or an empty
 * string when none is saved. Build takes the host from the area-domain service when that service
 * knows the context path, else SchemeAndHost. The area-domain service is mapped through
 * InstanceFactory and unmapped again in Dispose.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.SystemModule.Api.DataReportApi;
using Xunit;

namespace PeltaLin.Tests.Modules.BackOffice
{
    using DBConnectionFactory = PeltaLin.Domain.Objects.DBConnectionFactory;

    /// <summary>
    /// Sharing this collection makes xUnit run these tests one at a time with the other tests that
    /// reinitialize the process-wide domain and database connections.
    /// </summary>
    [Collection("Domain database")]
    public class SystemDataReportApiTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "bo-" + Guid.NewGuid().ToString("N"));

        public SystemDataReportApiTests()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb); // the connections earlier tests left
            global::PosTouch.Program.InitializeDomain(Path.Combine(dir, "PosDB", "posDB.db"));
        }

        public void Dispose()
        {
            InstanceFactory.Current.RemoveMap<IAreaDomainServices>(null); // the area stand-in
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            // Clearing the SQLite pools releases the file handles, so the directory delete that
            // follows can remove the database file.
            SQLiteConnection.ClearAllPools();
            Directory.Delete(dir, true);
        }

        [Fact]
        public void SignatureTokenIsTheSavedSetting_EmptyWhenNoneSaved()
        {
            var repository = new PeltaLin.Domain.Repositories.Implementations.SystemSettingRepository();
            InstanceFactory.Current.MapSingleton<ISystemSettingRepository>(repository);
            var options = new DataReportApiHttpRequestOptions();

            Assert.Equal("", options.GetToken());
            repository.Set(SystemSettingKey.DataReportApiToken, "tok-42");
            Assert.Equal("tok-42", options.GetToken());
        }

        [Fact]
        public void Uri_TakesTheRegionalHostForThePath_ThenForTheContextPath_ElseTheDefaultHost()
        {
            var areas = new AreaDomains();
            InstanceFactory.Current.MapSingleton<IAreaDomainServices>(areas);
            areas.Hosts["/ctx/"] = new List<Uri> { new Uri("https://east.example:8443/ignored") };

            var options = new DataReportApiHttpRequestOptions { SchemeAndHost = "https://report.example", Path = "/upload", AreaDomainContextPath = "/ctx/" };
            // The regional URI supplies the scheme, the host and port 8443 while its own path is
            // dropped, so the result is that host plus /upload.
            Assert.Equal("https://east.example:8443/upload", options.Build(options).ToString());

            var other = new DataReportApiHttpRequestOptions { SchemeAndHost = "https://report.example", Path = "/upload", AreaDomainContextPath = "/none/" };
            Assert.Equal("https://report.example/upload", other.Build(other).ToString());
        }

        private class AreaDomains : IAreaDomainServices
        {
            public readonly Dictionary<string, List<Uri>> Hosts = new Dictionary<string, List<Uri>>();
            /// <summary>
            /// Answers by exact key and gives null for a null or unknown key, which is how the
            /// /none/ case falls back to SchemeAndHost.
            /// </summary>
            public List<Uri> DispatchAreaDomains(string forApiUrl) { return forApiUrl != null && Hosts.TryGetValue(forApiUrl, out var l) ? l : null; }
            public bool RequestAreaDomainConfig(string account, out string msg) { msg = null; return false; }
            public void ClearAreaDomainCache() { }
            public void InitPath() { }
            public string GetStoreWebSizeFullDomain() { return null; }
        }
    }
}
