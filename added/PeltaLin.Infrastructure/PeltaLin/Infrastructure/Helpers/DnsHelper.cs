using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace PeltaLin.Infrastructure.Helpers
{
    /// <summary>
    /// Resolves host names ahead of use, in the background, and keeps the last IPv4 address found
    /// for each.
    /// </summary>
    public sealed class DnsHelper
    {
        private static readonly DnsHelper instance = new DnsHelper();
        private readonly ConcurrentDictionary<string, string> cache = new ConcurrentDictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly ConcurrentDictionary<string, byte> resolving = new ConcurrentDictionary<string, byte>(StringComparer.OrdinalIgnoreCase);

        private DnsHelper()
        {
        }

        public static DnsHelper Instance()
        {
            return instance;
        }

        /// <summary>
        /// Starts resolving the host unless it is an IP address or already being resolved. False
        /// when there is no host name to resolve (empty, or an IP address).
        /// </summary>
        public bool AddHostResolve(string host)
        {
            if (string.IsNullOrEmpty(host) || IPAddress.TryParse(host, out _))
            {
                return false;
            }
            if (!resolving.TryAdd(host, 0))
            {
                return true;
            }
            ThreadPool.QueueUserWorkItem(_ =>
            {
                try
                {
                    var address = Dns.GetHostAddresses(host).FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork);
                    if (address != null)
                    {
                        cache[host] = address.ToString();
                    }
                }
                catch (SocketException)
                {
                }
                finally
                {
                    resolving.TryRemove(host, out byte removed);
                }
            });
            return true;
        }

        /// <summary>
        /// The IPv4 address of the host: the cached one, else resolved now and cached; null when
        /// it cannot be resolved. An IP address is returned as it is.
        /// </summary>
        public string DnsLookupEx(string host)
        {
            if (string.IsNullOrEmpty(host) || IPAddress.TryParse(host, out _))
            {
                return host;
            }
            string ip = GetDnsCacheIp(host);
            if (ip != null)
            {
                return ip;
            }
            try
            {
                var address = Dns.GetHostAddresses(host).FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork);
                return address == null ? null : (cache[host] = address.ToString());
            }
            catch (SocketException)
            {
                return null;
            }
        }

        public static string DnsLookup(string host)
        {
            return instance.DnsLookupEx(host);
        }

        /// <summary>
        /// The cached address of the host, or null when none was resolved.
        /// </summary>
        public string GetDnsCacheIp(string host)
        {
            return host != null && cache.TryGetValue(host, out var ip) ? ip : null;
        }
    }
}
