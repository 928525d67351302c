using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace PeltaLin.Tests.PosTouch.Members
{
    using PeltaLin.Core;
    using PeltaLin.Domain.Objects;
    using PeltaLin.Domain.Repositories;
    using PeltaLin.Domain.Services;
    using PeltaLin.Domain.Services.Implementations;
    using PeltaLin.Infrastructure.Data.Log;

    /// <summary>
    /// The store back end of the till's area as the program finds it: the till's start (Program.InitializeDomain, or the
    /// start given, over the posDB file it is given) with its own mapping, area-domain rows stored as the account's dispatch stores
    /// them that name a listener on 127.0.0.1 (for both store API folders, peltalin-api2 and the older peltalin-api), and
    /// the signed-in store account. Requests (path and body) and their headers are recorded; each is answered with Reply.
    /// </summary>
    internal sealed class StoreBackEndListener : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "ptm-store-" + Guid.NewGuid().ToString("N"));
        private readonly HttpListener listener = new HttpListener();
        private readonly CancellationTokenSource stop = new CancellationTokenSource();
        private readonly Owner accountBefore = SecurityContext.Account;

        public StoreBackEndListener() : this(global::PosTouch.Program.InitializeDomain)
        {
        }

        public StoreBackEndListener(Action<string> start)
        {
            Requests = new List<string>();
            Headers = new List<System.Collections.Specialized.NameValueCollection>();
            DBConnectionFactory.CloseConnections(Databases.PosDb); // the connections earlier tests left
            start(Path.Combine(dir, "PosDB", "posDB.db"));
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            // stored as the account's dispatch (AreaDomainServices.RequestAreaDomainConfig) stores the rows it is sent
            var areaDomains = PeltaLin.Infrastructure.ObjectsContainer.GetObject<IAreaDomainRepository>();
            areaDomains.DeleteAll();
            areaDomains.AddRange(new[]
            {
                new AreaDomainConfig { Id = 1, Areaid = 1, ContextPath = "peltalin-api2", ForApiUrl = "", Domain = "127.0.0.1", Port = port, Protocol = "http" },
                new AreaDomainConfig { Id = 2, Areaid = 1, ContextPath = "peltalin-api", ForApiUrl = "", Domain = "127.0.0.1", Port = port, Protocol = "http" },
            });
            new AreaDomainServices().ClearAreaDomainCache();
            typeof(SecurityContext).GetProperty("Account").SetValue(null, new Owner { Account = "store01", Password = "pw", UserId = "42", Company = "Store One", IndustryVersion = IndustryVersion.Normal });
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Task.Run(Serve);
        }

        public List<string> Requests { get; private set; }

        public List<System.Collections.Specialized.NameValueCollection> Headers { get; private set; }

        public string Reply { get; set; }

        /// <summary>The answer by request path, where one request leads to another; null falls back to Reply.</summary>
        public Func<string, string> ReplyFor { get; set; }

        public void Dispose()
        {
            stop.Cancel();
            listener.Close();
            typeof(SecurityContext).GetProperty("Account").SetValue(null, accountBefore);
            new AreaDomainServices().ClearAreaDomainCache();
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            SQLiteConnection.ClearAllPools();
            try { Directory.Delete(dir, true); } catch (IOException) { }
        }

        private void Serve()
        {
            while (!stop.IsCancellationRequested)
            {
                HttpListenerContext ctx;
                try { ctx = listener.GetContext(); } catch { return; }
                string body;
                using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }
                lock (Requests)
                {
                    Requests.Add(ctx.Request.Url.AbsolutePath + " " + body);
                    Headers.Add(ctx.Request.Headers);
                }
                var bytes = Encoding.UTF8.GetBytes(ReplyFor?.Invoke(ctx.Request.Url.AbsolutePath) ?? Reply ?? "{}");
                ctx.Response.ContentType = "application/json; charset=utf-8";
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.Close();
            }
        }
    }
}
