/*
 * Web result whose message may arrive in msg or in message; GetMessage prefers msg unless msg is
 * blank.
 */
using Newtonsoft.Json;

namespace PeltaLin.Domain.Objects
{
    public class ProductOrderTraceQrcodeWebResult
    {
        public bool successed { get; set; }

        public string msg { get; set; }

        public string message { get; set; }

        public string GetMessage()
        {
            return string.IsNullOrWhiteSpace(msg) ? message : msg;
        }
    }
}
