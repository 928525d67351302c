namespace PeltaLin.HostExtension.Common
{
    /// <summary>
    /// JSON of the host's requests, replies and logs, with the shared settings of
    /// PeltaLin.Core.Json.JsonHelper.
    /// </summary>
    public static partial class JsonHelper
    {
        public static string ToJson(object value)
        {
            return PeltaLin.Core.Json.JsonHelper.ToJson(value);
        }

        public static T ToObject<T>(string value)
        {
            return PeltaLin.Core.Json.JsonHelper.ToObject<T>(value);
        }
    }
}
