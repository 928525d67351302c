using System;
using System.Net.Sockets;

namespace PeltaLin.Infrastructure.Net.Sockets
{
    /// <summary>
    /// A TCP connection to one host and port, for sending messages.
    /// </summary>
    public class TcpClienter : IDisposable
    {
        private readonly string host;
        private readonly int port;
        private TcpClient client;

        public TcpClienter(string host, int port)
        {
            this.host = host;
            this.port = port;
        }

        /// <summary>
        /// Connects; throws SocketException when the host cannot be reached.
        /// </summary>
        public void Start()
        {
            Stop();
            client = new TcpClient();
            client.Connect(host, port);
        }

        public void Send(byte[] bytes)
        {
            if (client == null)
            {
                throw new InvalidOperationException("Start must be called before Send.");
            }
            client.GetStream().Write(bytes, 0, bytes.Length);
        }

        public void Stop()
        {
            client?.Close();
            client = null;
        }

        public void Dispose()
        {
            Stop();
        }
    }
}
