/*
 * Tests the store API client against an HttpListener on 127.0.0.1. Each helper points the domain
 * database at a fresh temp directory, creates posDB, installs a TestEnvironment and seeds the
 * access token, then serves replies while the client calls. Call sends one request straight to a
 * base URL and returns what the server saw. CallThroughAreaDomain routes the Java API call through
 * an area-domain entry and records every path requested, which the refresh tests use to count
 * retries.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Web.Security;
using PeltaLin;
using Xunit;

namespace PeltaLin.Tests.WinClient
{
    /// <summary>
    /// Shares the xUnit collection with the other domain-database tests so they run one at a time,
    /// since the connection factory's base directory and ClientEnvironment.Current are static.
    /// </summary>
    [Collection("Domain database")]
    public class StoreApiServicesTests
    {
        /// <summary>
        /// Fixes the account as acc1 and the device id as dev1, which the signed-request test
        /// expects in the body and headers.
        /// </summary>
        class TestEnvironment : ClientEnvironment
        {
            public TestEnvironment(string connectionString) : base(SQLiteFactory.Instance, connectionString, false, "ua", "1.0") { }
            protected internal override string GetAccount() { return "acc1"; }
            public override Assembly GetPeltaLinResourcesAssembly() { return null; }
            public override Assembly GetOemResourcesAssembly() { return null; }
            public override string DeviceId { get { return "dev1"; } }
        }

        /// <summary>
        /// Request model; the signed-request test expects its x value in the posted body.
        /// </summary>
        class Req : BaseApiModel { public int x { get; set; } }

        /// <summary>
        /// Has no members of its own: DoRequest and DoJavaApiRequest are reached through the
        /// IEnableCallStoreApi interface.
        /// </summary>
        class Caller : IEnableCallStoreApi { }

        // Serves one request on 127.0.0.1 with the reply, and hands back the request seen.
        static ApiResult<List<long>> Call(string reply, out HttpListenerRequest seen, out string body)
        {
            // the till's posDB made as a fresh install makes it: the store API client keeps its settings there
            PeltaLin.Domain.Objects.DBConnectionFactory.UseBaseDirectory(Path.Combine(Path.GetTempPath(), "winclient-" + Guid.NewGuid().ToString("N")));
            // A fresh temp directory for each call means the settings start empty. Clear then
            // leaves only the access token, which is used to compute the signature.
            PeltaLin.Domain.Objects.DatabaseContext.IfNotExitCreateDB(PeltaLin.Domain.Objects.Databases.PosDb);
            ClientEnvironment.Current = new TestEnvironment(PeltaLin.Domain.Objects.DBConnectionFactory.CreateConnectionString(PeltaLin.Domain.Objects.Databases.PosDb));
            new SystemSettingRepository().Clear();
            new SystemSettingRepository().Set("AccessToken", "tok");

            // A TcpListener finds a free port and releases it, and the HttpListener then takes
            // that port.
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            try
            {
                // Serves exactly one request: it reads the body, writes the reply as JSON and
                // returns the request and body. serve.Result below waits for it.
                var serve = Task.Run(() =>
                {
                    var ctx = listener.GetContext();
                    string b = new StreamReader(ctx.Request.InputStream).ReadToEnd();
                    var bytes = Encoding.UTF8.GetBytes(reply);
                    ctx.Response.ContentType = "application/json";
                    ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    ctx.Response.Close();
                    return Tuple.Create(ctx.Request, b);
                });
                // With disableDispatchAreaDomains set, the call goes to the given base URL. 9.1 is
                // the value the test later finds in the clientVersion header.
                var result = new Caller().DoRequest<Req, ApiResult<List<long>>>("http://127.0.0.1:" + port, "/api/q", new Req { x = 3 }, "9.1", 5000, disableDispatchAreaDomains: true);
                seen = serve.Result.Item1;
                body = serve.Result.Item2;
                return result;
            }
            finally
            {
                listener.Close();
            }
        }

        // Calls the Java API with every request sent, through the area-domain config, to 127.0.0.1,
        // which answers each path with reply(path) up to max requests; hands back the paths seen.
        static List<string> CallThroughAreaDomain(Func<string, string> reply, int max, out ApiResult<List<long>> result)
        {
            PeltaLin.Domain.Objects.DBConnectionFactory.UseBaseDirectory(Path.Combine(Path.GetTempPath(), "winclient-" + Guid.NewGuid().ToString("N")));
            PeltaLin.Domain.Objects.DatabaseContext.IfNotExitCreateDB(PeltaLin.Domain.Objects.Databases.PosDb);
            ClientEnvironment.Current = new TestEnvironment(PeltaLin.Domain.Objects.DBConnectionFactory.CreateConnectionString(PeltaLin.Domain.Objects.Databases.PosDb));
            new SystemSettingRepository().Clear();
            new SystemSettingRepository().Set("AccessToken", "tok");
            // The refresh token is seeded as well, so the client can try a token refresh after the
            // API answers with error 1028.
            new SystemSettingRepository().Set("RefreshToken", "refresh");

            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            // One area-domain entry sends the common API to the loopback port with the
            // peltalin-api context path. The cache is cleared so the client reads this entry, and
            // cleared again in finally so later tests do not.
            new AreaDomainRepository().AddRange(new[] { new AreaDomainConfig { Id = 1, Areaid = 1, ContextPath = "peltalin-api", ForApiUrl = "common", Domain = IPAddress.Loopback.ToString(), Port = port, Protocol = "http" } });
            new AreaDomainServices().ClearAreaDomainCache();
            var listener = new HttpListener();
            listener.Prefixes.Add("http://" + IPAddress.Loopback + ":" + port + "/");
            listener.Start();
            var paths = new List<string>();
            // Answers up to max requests, recording each path under the lock, then closes. max is
            // set above the expected count so that any extra calls would show up in paths.
            var serve = Task.Run(() =>
            {
                while (paths.Count < max)
                {
                    var ctx = listener.GetContext();
                    lock (paths) paths.Add(ctx.Request.Url.AbsolutePath);
                    var bytes = Encoding.UTF8.GetBytes(reply(ctx.Request.Url.AbsolutePath));
                    ctx.Response.ContentType = "application/json";
                    ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    ctx.Response.Close();
                }
                listener.Close();
            });
            try
            {
                result = new Caller().DoJavaApiRequest<Req, ApiResult<List<long>>>("peltalin-api/api/q", new Req { x = 3 }, "9.1", 5000);
            }
            finally
            {
                // Closing here also ends the serve loop if it is still waiting for a request.
                listener.Close();
                new AreaDomainServices().ClearAreaDomainCache();
            }
            // Copies the list under the lock, since the serve task may still be running.
            lock (paths) return new List<string>(paths);
        }

        [Fact]
        public void ExpiredRefreshToken_EndsAfterOneRefresh_InsteadOfRefreshingItselfWithoutEnd()
        {
            // Every reply is error 1028, including the refresh call. The client therefore makes
            // one API call and one refresh, then gives up with 1028.
            var paths = CallThroughAreaDomain(path => "{\"status\":0,\"errorCode\":1028}", 6, out var result);

            Assert.Equal(new[] { "/peltalin-api/api/q", "/peltalin-api/api/auth/user/refreshAccessToken" }, paths);
            Assert.Equal(1028, result.ErrorCode);
        }

        [Fact]
        public void RenewedTokenRejectedAgain_StopsRetrying()
        {
            // The refresh succeeds with tok2, but the API keeps answering 1028. The client stops
            // after five requests in all and returns 1028.
            var paths = CallThroughAreaDomain(path => path.EndsWith("refreshAccessToken") ? "{\"status\":2,\"data\":{\"accessToken\":\"tok2\"}}" : "{\"status\":0,\"errorCode\":1028}", 12, out var result);

            Assert.Equal(5, paths.Count);
            Assert.Equal(1028, result.ErrorCode);
        }

        [Fact]
        public void DoRequest_SendsSignedPostAndParsesSuccess()
        {
            var result = Call("{\"status\":2,\"data\":[5,6]}", out var request, out var body);

            Assert.Equal("POST", request.HttpMethod);
            Assert.Equal("/api/q", request.Url.AbsolutePath);
            Assert.Contains("\"account\":\"acc1\"", body);
            Assert.Contains("\"x\":3", body);
            Assert.Equal("9.1", request.Headers["clientVersion"]);
            Assert.Equal("dev1", request.Headers["deviceNumber"]);
            // The signature is the MD5 of the body, the time-stamp header and the access token
            // tok, concatenated in that order.
            Assert.Equal(FormsAuthentication.HashPasswordForStoringInConfigFile(body + request.Headers["time-stamp"] + "tok", "MD5"),
                request.Headers["data-token-signature"]);
            // Status 2 parses as Success with data [5, 6].
            Assert.Equal(ResponseStatus.Success, result.Status);
            Assert.Equal(new List<long> { 5, 6 }, result.Data);
        }

        [Fact]
        public void DoRequest_ParsesErrorStatus()
        {
            // Status 0 parses as Error, and GetMessage joins message and messages with a
            // semicolon, giving bad;x.
            var result = Call("{\"status\":0,\"errorCode\":1001,\"message\":\"bad\",\"messages\":[\"x\"]}", out _, out _);

            Assert.Equal(ResponseStatus.Error, result.Status);
            Assert.Equal(1001, result.ErrorCode);
            Assert.Equal("bad;x", result.GetMessage());
        }
    }
}
