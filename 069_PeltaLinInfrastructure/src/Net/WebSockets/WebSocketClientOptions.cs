/*
 * Holds the connection settings for WebSocketClient; the constructor supplies an empty header map,
 * an 8000 ms timeout and a receive thread name.
 */
using System;
using System.Collections.Generic;

namespace PeltaLin.Infrastructure.Net.WebSockets
{
    public class WebSocketClientOptions
    {
        public WebSocketClientOptions()
        {
            Headers = new Dictionary<string, string>();
            TimeoutMs = 8000;
            ReceiveThreadName = "PeltaLin WebSocket Client";
        }

        public Uri Uri { get; set; }

        public IDictionary<string, string> Headers { get; set; }

        /// <summary>
        /// Connect replaces a value of zero or less with 8000.
        /// </summary>
        public int TimeoutMs { get; set; }

        public string ReceiveThreadName { get; set; }

        public bool IgnoreServerCertificateValidation { get; set; }
    }
}
