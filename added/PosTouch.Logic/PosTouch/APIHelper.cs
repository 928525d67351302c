using PeltaLin.Domain.Objects;

namespace PosTouch
{
    /// <summary>
    /// Joins a relative service path (see APIMethor: "peltalin-api/...", "peltalin-api2/...") to the
    /// active Java API host (test or production, read on every call).
    /// </summary>
    internal static class APIHelper
    {
        internal static string GetApiUrl(string path)
        {
            return RemoteServicePaths.ActivedJavaApiHost.TrimEnd('/') + "/" + path.TrimStart('/');
        }
    }
}
