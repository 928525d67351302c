/*
 * Maps the JSON field safeKey onto SafeKey; the class is visible only within its assembly.
 */
using Newtonsoft.Json;

namespace PeltaLin.HostExtension.Objects
{
    class LocalDevice
    {
        [JsonProperty("safeKey")]
        public string SafeKey { get; set; }
    }
}
