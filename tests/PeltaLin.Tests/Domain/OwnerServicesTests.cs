/*
 * Checks that asking the owner service for the store web site's domain calls the expected API
 * path. It also checks that the returned domain is left where a separate AreaDomainServices can
 * read it. The constructor initialises a domain database in a temporary folder, starts a listener
 * on a free loopback port and maps IAreaDomainServices to a stub that sends every API URL there.
 * The test answers one request with status 2 and a domain, makes the call, then reads the domain
 * back through a fresh real service rather than the stub.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Xunit;

namespace PeltaLin.Tests.Domain
{
    using global::PosTouch.DAL;
    using PeltaLin.Core;
    using PeltaLin.Domain.Objects;
    using PeltaLin.Domain.Repositories;
    using PeltaLin.Domain.Services;
    using PeltaLin.Infrastructure.Data.Log;
    using ObjectsContainer = PeltaLin.Infrastructure.ObjectsContainer;

    /// <summary>The area-domain service's call (made when the user info editor requests the area config) asking,
    /// through the IOwnerServices ObjectInitializer maps, for the store web site's domain from a server on 127.0.0.1,
    /// kept in the till's system settings.</summary>
    [Collection("Domain database")]
    public class OwnerServicesTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "owner-" + Guid.NewGuid().ToString("N"));
        private readonly HttpListener listener = new HttpListener();
        private readonly Uri host;

        public OwnerServicesTests()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb); // the connections earlier tests left
            global::PosTouch.Program.InitializeDomain(Path.Combine(dir, "PosDB", "posDB.db"));
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            // The OS-chosen port from the probe listener is kept in host, which both the
            // HttpListener prefix and the stub use.
            host = new Uri("http://127.0.0.1:" + ((IPEndPoint)l.LocalEndpoint).Port + "/");
            l.Stop();
            listener.Prefixes.Add(host.ToString());
            listener.Start();
            // The stub replaces the mapping so that the owner service's request reaches this
            // listener. Dispose removes it again.
            InstanceFactory.Current.MapDelegateIfExitReplace<IAreaDomainServices>(() => new AreaDomains(host));
        }

        public void Dispose()
        {
            listener.Close();
            InstanceFactory.Current.RemoveMap<IAreaDomainServices>(null);
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            SQLiteConnection.ClearAllPools();
        }

        [Fact]
        public void AreaDomainRequest_KeepsTheStoreWebSiteDomainTheServerNames()
        {
            // Only the request path is kept, because the assertion is about which API was called.
            var served = Task.Run(() =>
            {
                var ctx = listener.GetContext();
                string path = ctx.Request.Url.AbsolutePath;
                var bytes = Encoding.UTF8.GetBytes("{\"status\":2,\"data\":\"shop42.example.com\"}");
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.Close();
                return path;
            });
            // the area-domain config request starts this call on a task beside its dispatch request
            ObjectsContainer.GetObject<IOwnerServices>(false).QueryStoreWebSizeFullDomain();

            // Up to ten seconds are allowed for the single request to reach the listener.
            Assert.True(served.Wait(10000));
            Assert.Equal("/peltalin-api2/pos/v1/user/queryStoreWebSizeFullDomain", served.Result);
            // The stub's own GetStoreWebSizeFullDomain returns null, and this AreaDomainServices
            // is newly made and took no part in the call. The domain can therefore only reach it
            // through state shared beyond that instance.
            Assert.Equal("shop42.example.com", new AreaDomains(host).Real.GetStoreWebSizeFullDomain());
        }

        private class AreaDomains : IAreaDomainServices
        {
            private readonly Uri host;
            /// <summary>
            /// A real AreaDomainServices is held beside the stub so the test can read the stored
            /// domain without going through the stub's null-returning member.
            /// </summary>
            public readonly AreaDomainServices Real = new AreaDomainServices();
            public AreaDomains(Uri host) { this.host = host; }
            public List<Uri> DispatchAreaDomains(string forApiUrl) { return new List<Uri> { host }; }
            public bool RequestAreaDomainConfig(string account, out string msg) { msg = null; return false; }
            public void ClearAreaDomainCache() { }
            public void InitPath() { }
            public string GetStoreWebSizeFullDomain() { return null; }
        }
    }
}
