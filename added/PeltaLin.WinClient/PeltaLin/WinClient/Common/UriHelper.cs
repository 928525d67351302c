using System;

namespace PeltaLin.WinClient.Common
{
    /// <summary>
    /// Builds a host address from an area-domain config row (WinClient's and Domain's AreaDomainServices call it; public for Domain).
    /// </summary>
    public static class UriHelper
    {
        /// <summary>
        /// scheme://domain[:port]/; without a port the scheme's default port is used.
        /// </summary>
        public static Uri Build(string protocol, string domain, int? port)
        {
            var builder = new UriBuilder(string.IsNullOrEmpty(protocol) ? Uri.UriSchemeHttps : protocol, domain);
            if (port.HasValue)
                builder.Port = port.Value;
            return builder.Uri;
        }
    }
}
