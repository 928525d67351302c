using System;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace PeltaLin.Infrastructure.Net.Http
{
    /// <summary>
    /// Checks in the background whether a host can be reached directly or only through a proxy,
    /// and tells requests which proxy to use. It also holds the process-wide request timeouts
    /// (0 means the request's own timeout applies).
    /// </summary>
    public sealed class HttpConnectDetect
    {
        private const int ConnectTimeoutMills = 3000;

        private static readonly HttpConnectDetect instance = new HttpConnectDetect();

        private readonly ConcurrentDictionary<string, HostState> hosts = new ConcurrentDictionary<string, HostState>(StringComparer.OrdinalIgnoreCase);
        private int requestTimeout;
        private int requestConnTimeout;

        private HttpConnectDetect()
        {
        }

        public static HttpConnectDetect GetInstance()
        {
            return instance;
        }

        public void Configure(int requestTimeoutMills, int requestConnTimeoutMills)
        {
            requestTimeout = requestTimeoutMills;
            requestConnTimeout = requestConnTimeoutMills;
        }

        public int GetRequestTimeout()
        {
            return requestTimeout;
        }

        public int GetRequestConnTimeout()
        {
            return requestConnTimeout;
        }

        /// <summary>
        /// The proxy found to reach the host when the direct link failed; null for a direct link or
        /// when nothing is known yet.
        /// </summary>
        public WebProxy GetValidProxyForHost(string host, int port)
        {
            return hosts.TryGetValue(Key(host, port), out var state) ? state.Proxy : null;
        }

        /// <summary>
        /// Registers the host after a failed connect and starts a check of the direct link and of
        /// the proxies. False when a check of that host is already running.
        /// </summary>
        public bool AddHostForDetect(string host, int port, WebProxy currentProxy)
        {
            var state = hosts.GetOrAdd(Key(host, port), _ => new HostState());
            if (Interlocked.CompareExchange(ref state.Running, 1, 0) != 0)
            {
                return false;
            }
            state.Done.Reset();
            ThreadPool.QueueUserWorkItem(_ =>
            {
                try
                {
                    state.Proxy = Detect(host, port, currentProxy);
                }
                finally
                {
                    Interlocked.Exchange(ref state.Running, 0);
                    state.Done.Set();
                }
            });
            return true;
        }

        /// <summary>
        /// Waits up to waitMills for a running check of the host, then gives its proxy.
        /// </summary>
        public WebProxy GetValidProxyWithWait(string host, int port, int waitMills)
        {
            if (hosts.TryGetValue(Key(host, port), out var state))
            {
                state.Done.WaitOne(waitMills);
                return state.Proxy;
            }
            return null;
        }

        /// <summary>
        /// Checks in the background whether the host is reachable directly again; if so, requests
        /// stop using the proxy for it.
        /// </summary>
        public void DetectDirectLink(string host, int port, WebProxy proxy)
        {
            if (!hosts.TryGetValue(Key(host, port), out var state))
            {
                return;
            }
            ThreadPool.QueueUserWorkItem(_ =>
            {
                if (CanConnect(host, port))
                {
                    Interlocked.CompareExchange(ref state.Proxy, null, proxy);
                }
            });
        }

        private static WebProxy Detect(string host, int port, WebProxy currentProxy)
        {
            if (CanConnect(host, port))
            {
                return null;
            }
            var target = new Uri((port == 443 ? "https://" : "http://") + host + ":" + port + "/");
            Uri systemProxy = null;
            try
            {
                IWebProxy defaultProxy = WebRequest.GetSystemWebProxy();
                if (defaultProxy != null && !defaultProxy.IsBypassed(target))
                {
                    systemProxy = defaultProxy.GetProxy(target);
                }
            }
            catch (Exception)
            {
            }
            foreach (var candidate in new[] { currentProxy?.Address, systemProxy })
            {
                if (candidate != null && candidate != target && CanConnect(candidate.Host, candidate.Port))
                {
                    return new WebProxy(candidate);
                }
            }
            return null;
        }

        private static bool CanConnect(string host, int port)
        {
            try
            {
                using (var client = new TcpClient())
                {
                    var connect = client.BeginConnect(host, port, null, null);
                    if (!connect.AsyncWaitHandle.WaitOne(ConnectTimeoutMills))
                    {
                        return false;
                    }
                    client.EndConnect(connect);
                    return client.Connected;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        private static string Key(string host, int port)
        {
            return host + ":" + port;
        }

        private sealed class HostState
        {
            public readonly ManualResetEvent Done = new ManualResetEvent(true);
            public int Running;
            public WebProxy Proxy;
        }
    }
}
