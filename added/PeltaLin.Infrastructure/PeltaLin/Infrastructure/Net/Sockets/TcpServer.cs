using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace PeltaLin.Infrastructure.Net.Sockets
{
    /// <summary>
    /// Accepts TCP connections on a port; each connection gets a TcpSession and a background
    /// thread that hands it to the router again and again until it is stopped or closed.
    /// </summary>
    public class TcpServer
    {
        private readonly int port;
        private readonly ISessionRouter router;
        private readonly List<TcpSession> sessions = new List<TcpSession>();
        private TcpListener listener;

        public TcpServer(int port, ISessionRouter router)
        {
            this.port = port;
            this.router = router;
        }

        /// <summary>
        /// Binds the port on every local address.
        /// </summary>
        public void Start()
        {
            listener = new TcpListener(IPAddress.Any, port);
            listener.Start();
        }

        /// <summary>
        /// Starts accepting connections on a background thread and returns.
        /// </summary>
        public void Listen()
        {
            TcpListener current = listener;
            new Thread(() => AcceptLoop(current)) { IsBackground = true, Name = "TcpServer:" + port }.Start();
        }

        /// <summary>
        /// Stops accepting and closes every open session.
        /// </summary>
        public void Stop()
        {
            listener?.Stop();
            listener = null;
            lock (sessions)
            {
                sessions.ForEach(s => s.Stop());
                sessions.Clear();
            }
        }

        private void AcceptLoop(TcpListener current)
        {
            while (true)
            {
                Socket socket;
                try
                {
                    socket = current.AcceptSocket();
                }
                catch (SocketException)
                {
                    return;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                catch (InvalidOperationException)
                {
                    return;
                }
                var session = new TcpSession(socket);
                lock (sessions)
                {
                    sessions.Add(session);
                }
                new Thread(() => Serve(session)) { IsBackground = true }.Start();
            }
        }

        private void Serve(TcpSession session)
        {
            try
            {
                while (session.IsConnected)
                {
                    router.Dispatch(session);
                }
            }
            finally
            {
                session.Stop();
                lock (sessions)
                {
                    sessions.Remove(session);
                }
            }
        }
    }
}
