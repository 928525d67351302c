using System;
using System.IO;
using System.Net.Sockets;

namespace PeltaLin.Infrastructure.Net.Sockets
{
    /// <summary>
    /// One accepted connection of a TcpServer.
    /// </summary>
    public class TcpSession
    {
        private readonly Socket socket;
        private volatile bool stopped;

        public TcpSession(Socket socket)
        {
            this.socket = socket;
        }

        /// <summary>
        /// Milliseconds of silence that end a message in Receive1.
        /// </summary>
        public int MessageGapMilliseconds { get; set; } = 200;

        public bool IsConnected => !stopped && socket.Connected;

        /// <summary>
        /// Waits for the next message: the bytes that arrive until the peer pauses for
        /// MessageGapMilliseconds. False, and the session stopped, when the peer has closed the
        /// connection.
        /// </summary>
        public bool Receive1(out byte[] bytes)
        {
            bytes = null;
            var buffer = new byte[8192];
            using (var message = new MemoryStream())
            {
                try
                {
                    int count = socket.Receive(buffer);
                    while (count > 0)
                    {
                        message.Write(buffer, 0, count);
                        count = socket.Poll(MessageGapMilliseconds * 1000, SelectMode.SelectRead) ? socket.Receive(buffer) : 0;
                    }
                }
                catch (SocketException)
                {
                }
                catch (ObjectDisposedException)
                {
                }
                if (message.Length == 0)
                {
                    Stop();
                    return false;
                }
                bytes = message.ToArray();
                return true;
            }
        }

        public void Send(byte[] bytes)
        {
            socket.Send(bytes);
        }

        public void Stop()
        {
            if (stopped)
            {
                return;
            }
            stopped = true;
            try
            {
                socket.Shutdown(SocketShutdown.Both);
            }
            catch (SocketException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
            socket.Close();
        }
    }
}
