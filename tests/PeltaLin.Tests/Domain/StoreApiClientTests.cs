/*
 * Tests a domain service's store-API call through the HTTP client the container maps, against an
 * HttpListener on a free loopback port. The area-domain mapping is replaced by AreaDomains, which
 * dispatches only the position path to that listener. Serve answers the queued replies in order on
 * a background task, recording each request's path, body and clientVersion header. One test reads
 * a successful answer and checks the request, and the other checks that an HTTP 500 is returned as
 * a network error without a retry.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Xunit;

namespace PeltaLin.Tests.Domain
{
    using PeltaLin.Core;
    using PeltaLin.Domain.Objects;
    using PeltaLin.Domain.Services;
    using PeltaLin.Domain.Services.Implementations;
    using PeltaLin.Infrastructure;

    /// <summary>A Domain service's store-API call through the client ObjectInitializer maps, against a server on 127.0.0.1
    /// (the area-domain service points the path there, as the dispatch config does in the till).</summary>
    [Collection("Domain database")]
    public class StoreApiClientTests : IDisposable
    {
        /// <summary>
        /// This constant hides System.IO.Path inside the class, which is why file paths here spell
        /// out System.IO.Path.
        /// </summary>
        private const string Path = "/peltalin-api2/pos/v1/logisticsOrder/queryTransporterRealTimePosition";
        private readonly string dir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "store-api-" + Guid.NewGuid().ToString("N"));
        private readonly HttpListener listener = new HttpListener();
        private readonly List<string> bodies = new List<string>();
        private readonly List<string> versions = new List<string>();
        /// <summary>
        /// The task running Serve; the success test waits on it to know the server has answered.
        /// </summary>
        private Task serving;

        public StoreApiClientTests()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb); // the connections earlier tests left
            global::PosTouch.Program.InitializeDomain(System.IO.Path.Combine(dir, "PosDB", "posDB.db"));
            // Binding port 0 lets the OS pick a free port, which is read and then released for the
            // HttpListener.
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            InstanceFactory.Current.MapDelegateIfExitReplace<IAreaDomainServices>(() => new AreaDomains(new Uri("http://127.0.0.1:" + port)));
            // HttpListener prefixes must end with "/".
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
        }

        public void Dispose()
        {
            // Closing the listener also ends a Serve task still blocked in GetContext, as in the
            // refused-answer test, where the second reply is never requested.
            listener.Close();
            InstanceFactory.Current.RemoveMap<IAreaDomainServices>(null);
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            System.Data.SQLite.SQLiteConnection.ClearAllPools();
            Directory.Delete(dir, true);
        }

        // Answers the given replies in turn, recording what each request carried.
        private void Serve(params Tuple<int, string>[] replies)
        {
            serving = Task.Run(() =>
            {
                foreach (var reply in replies)
                {
                    // Blocks until the next request arrives.
                    var ctx = listener.GetContext();
                    // The lists are filled on the server task and read on the test thread, so they
                    // are written under a lock.
                    lock (bodies)
                    {
                        bodies.Add(ctx.Request.Url.AbsolutePath + " " + new StreamReader(ctx.Request.InputStream).ReadToEnd());
                        // The header is stored as sent; the success test URL-decodes it before
                        // comparing.
                        versions.Add(ctx.Request.Headers["clientVersion"]);
                    }
                    var bytes = Encoding.UTF8.GetBytes(reply.Item2);
                    ctx.Response.StatusCode = reply.Item1;
                    ctx.Response.ContentType = "application/json";
                    ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    // Closing the response sends it, which lets the client's call return.
                    ctx.Response.Close();
                }
            });
        }

        [Fact]
        public void ServiceCall_ReachesTheServerThroughTheMappedClient_AndReadsItsAnswer()
        {
            // Checks that the container's own client class is in use, not a proxy.
            Assert.IsType<StoreApiServices>(ObjectsContainer.GetObject<IStoreApiServices>());
            // A body with status 2 and a data object, which the client reads as a successful
            // answer.
            Serve(Tuple.Create(200, "{\"status\":2,\"data\":{\"name\":\"rider\",\"tel\":\"139\",\"latitude\":\"31.2\"}}"));

            var position = new PositionServices().QueryOrderAllPosition(77);

            // Waits up to five seconds for the server task, so the bodies and versions lists are
            // filled before they are asserted.
            Assert.True(serving.Wait(5000));
            Assert.Equal("rider", position.name);
            Assert.Equal("31.2", position.latitude);
            Assert.StartsWith(Path + " {", bodies[0]);
            Assert.Contains("\"logisticsOrderUid\":77", bodies[0]);
            // The clientVersion header carries the URL-encoded client info string.
            Assert.Equal(ClientInfo.GetClientInfo().ToString(), WebUtility.UrlDecode(versions[0]));
        }

        [Fact]
        public void RefusedAnswer_IsNotRetried_AndComesBackAsANetworkError()
        {
            // Two replies are queued, but the test expects only the first one to be requested.
            Serve(Tuple.Create(500, "boom"), Tuple.Create(200, "{\"status\":2}"));

            // Calls the generic request method directly, with the request model and the result
            // type it should parse.
            var result = new PositionServices().DoJavaApiRequest<QueryOrderAllPositionRequestModel, ApiResult<QueryOrderAllPositionResponeModel>>(Path, new QueryOrderAllPositionRequestModel(5));

            // Exactly one request reached the server, so the 500 was not retried.
            Assert.Single(bodies);
            Assert.Equal(ResponseStatus.Error, result.Status);
            Assert.Equal(-1, result.ErrorCode);
            // ProtocolError is the WebExceptionStatus for a non-success HTTP status, and it is
            // kept on the result alongside ErrorCode -1.
            Assert.Equal(WebExceptionStatus.ProtocolError, result.WebExceptionStatus);
        }

        private class AreaDomains : IAreaDomainServices
        {
            private readonly Uri host;
            public AreaDomains(Uri host) { this.host = host; }
            /// <summary>
            /// Only the tested path is dispatched to the local host; any other path gets null.
            /// </summary>
            public List<Uri> DispatchAreaDomains(string forApiUrl) { return forApiUrl == Path ? new List<Uri> { host } : null; }
            /// <summary>
            /// The remaining members do nothing and return null or false.
            /// </summary>
            public bool RequestAreaDomainConfig(string account, out string msg) { msg = null; return false; }
            public void ClearAreaDomainCache() { }
            public void InitPath() { }
            public string GetStoreWebSizeFullDomain() { return null; }
        }
    }
}
