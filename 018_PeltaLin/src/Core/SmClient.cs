/*
 * Connects a client process to an SmServer over named shared memory, and also acts as the
 * server-side end of each accepted connection. A client calls Connect(address). It takes a
 * machine-wide named mutex to wait its turn, sends a fresh reference code through the server's
 * listen channel, and on a positive reply connects the base SmChannel under the per-connection
 * name. The server calls ServerInitialize instead, which ties the instance to that SmServer so
 * command lookups use the server's shared table.
 */
using System;
using PeltaLin.Core.SmHelpers;
using System.Threading;

namespace PeltaLin.Core
{
    public class SmClient : SmChannel
    {
        /// <summary>
        /// Set only by ServerInitialize. It is null on client-side instances, which makes
        /// GetCommandProcedure fall back to the base table.
        /// </summary>
        SmServer server;

        internal void ServerInitialize(SmServer server, string addess)
        {
            this.server = server;
            base.Connect(true, addess);
        }

        /// <summary>
        /// Calling the inherited Connect directly always throws. Clients use Connect(address) and
        /// server-side instances use ServerInitialize.
        /// </summary>
        [Obsolete]
        public new void Connect(bool isServer, string address)
        {
            throw new InvalidOperationException();
        }

        [Obsolete]
        public new void RegisterCommandProcedure(Int32 command, ProcessCommandCallback callback)
        {
            throw new InvalidOperationException();
        }

        public override void RegisterMessageProcedure(Int32 messageTag, ProcessMessageCallback callback)
        {
            // Server-side instances refuse message handlers.
            if (IsServerChannel) throw new InvalidOperationException();

            base.RegisterMessageProcedure(messageTag, callback);
        }

        protected override ProcessCommandCallback GetCommandProcedure(int command)
        {
            if (server != null)
                return server.GetCommandProcedure(command);
            else
                return base.GetCommandProcedure(command);
        }

        public SmServer Server
        {
            get { return server; }
        }

        public void Connect(string address)
        {
            string guid = SmUtils.NewRefCode();

            string mutexName = "Global\\SMSRV_" + address;
            bool createNew;
            // Only one client per address runs the handshake at a time. The mutex is requested
            // initially owned, but if it already existed ownership is not granted, so WaitOne
            // blocks until the current holder releases it.
            using (Mutex listenMutex = new Mutex(true, mutexName, out createNew, SmUtils.CreateMutexSecurity()))
            {
                if (!createNew)
                    listenMutex.WaitOne();
                try
                {
                    using (SmHander listenHandler = new SmHander(false, address, SmServer.ListenBufferSize))
                    {
                        listenHandler.Connect();
                        byte[] bytes = System.Text.Encoding.UTF8.GetBytes(guid);
                        listenHandler.Write(bytes, bytes.Length);

                        bytes = new byte[SmServer.ListenBufferSize];
                        int readSize = listenHandler.Read(bytes, true);
                        // Reply layout: byte 0 is 0 for refusal, 1 to keep the code that was sent,
                        // or 2 to use the name in bytes 2 onward. For example, a reply of 2, 3,
                        // 'a', 'b', 'c' with readSize 5 yields the name "abc".
                        if (bytes[0] != 0)
                        {
                            if (bytes[0] == 2 && readSize > 2)
                                guid = System.Text.Encoding.UTF8.GetString(bytes, 2, readSize - 2);

                            base.Connect(false, guid);
                        }
                        else
                            throw new Exception("服务端拒绝连接请求。");
                    }
                }
                finally
                {
                    listenMutex.ReleaseMutex();
                }
            }
        }
    }
}
