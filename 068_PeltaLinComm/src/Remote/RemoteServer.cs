/*
 * Listens on one address, accepts connections and tracks them in clientList. Each request sent
 * under RemoteCommand is dispatched by name to a registered RemoteService. A request is parsed as
 * version, header size, the two section lengths, the service and method names, then the argument
 * block, which the service method consumes; its return value is written back as JSON. Start moves
 * status from None through Starting to Started, and Stop from Started through Stopping to None,
 * using Interlocked steps. A 5-second timer, armed only while clients are tracked, removes and
 * releases clients that are no longer connected.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.IO;

namespace PeltaLin.Comm.Remote {
    /// <summary>
    /// 远程服务器
    /// </summary>
    public class RemoteServer {
        /// <summary>
        /// 当前版本
        /// </summary>
        public const short VERSION = 9233;

        /// <summary>
        /// Default command code shared with RemoteClient; subclasses change it by overriding
        /// RemoteCommand.
        /// </summary>
        public const int CT_RemoteCommand = 10000;

        private const int STS_None = 0;
        private const int STS_Starting = 1;
        private const int STS_Started = 2;
        private const int STS_Stopping = 3;

        private const int CT_CheckClientInterval = 5 * 1000;

        // 状态

        private AsyncCallback remoteAcceptCallback;
        private string serverAddress;
        private SmServer server;
        private int status;
        private Dictionary<string, RemoteService> dicServices = new Dictionary<string, RemoteService>();
        /// <summary>
        /// dicServices is written under the writer lock and read under the reader lock, so lookups
        /// from concurrent requests do not block each other.
        /// </summary>
        private ReaderWriterLock serviceLock = new ReaderWriterLock();

        private List<SmClient> clientList = new List<SmClient>();
        private Timer checkClientTimer;
        /// <summary>
        /// Mirrors whether checkClientTimer is armed, so the timer is changed only when that state
        /// flips.
        /// </summary>
        private bool isCheckClientTimerStarted;

        public RemoteServer(string address) {
            this.serverAddress = address;

            this.remoteAcceptCallback = OnRemoteClientAccept;
        }

        /// <summary>
        /// Must be called with clientList locked, as every caller here does. The first tracked
        /// client arms the timer, creating it once. An empty list disarms it with Timeout.Infinite
        /// rather than disposing it.
        /// </summary>
        private void CheckClientTimerStarted() {
            if (clientList.Count > 0) {
                if (!isCheckClientTimerStarted) {
                    if (this.checkClientTimer == null) {
                        this.checkClientTimer = new Timer(OnCheckClient, null, CT_CheckClientInterval, CT_CheckClientInterval);
                    }
                    else {
                        this.checkClientTimer.Change(CT_CheckClientInterval, CT_CheckClientInterval);
                    }
                    this.isCheckClientTimerStarted = true;
                }
            }
            else {
                if (isCheckClientTimerStarted) {
                    if (this.checkClientTimer != null) {
                        this.checkClientTimer.Change(Timeout.Infinite, Timeout.Infinite);
                    }
                    this.isCheckClientTimerStarted = false;
                }
            }
        }

        private void AddClient(SmClient client) {
            lock (this.clientList) {
                this.clientList.Add(client);
                CheckClientTimerStarted();
            }
        }

        private void Client_Closed(object sender, SmChannelClosedArgs args) {
            lock (this.clientList) {
                // Removing a client that OnCheckClient or Stop already removed leaves the list
                // unchanged.
                this.clientList.Remove((SmClient)sender);
                CheckClientTimerStarted();
            }
        }

        private void OnCheckClient(object state) {
            List<SmClient> list = null;
            lock (this.clientList) {
                // Walks backwards so RemoveAt does not shift entries not yet visited.
                for (int i = this.clientList.Count - 1; i >= 0; i--) {
                    if (!this.clientList[i].IsConnected) {
                        if (list == null) {
                            list = new List<SmClient>();
                        }
                        list.Add(this.clientList[i]);
                        this.clientList.RemoveAt(i);
                    }
                }
                CheckClientTimerStarted();
            }

            if (list != null) {
                foreach (SmClient client in list) {
                    // Released only after the lock is left.
                    SmUtils.ReleaseObject(client);
                }
            }
        }

        private void OnRemoteClientAccept(IAsyncResult asyncResult) {
            SmServer server = (SmServer)asyncResult.AsyncState;

            try {
                SmClient client = server.EndAccept(asyncResult);
                // Each accepted client is tracked so Stop can release it and the check timer can
                // prune it.
                AddClient(client);
                client.Closed += Client_Closed;
            }
            catch (Exception) {
                // A failed accept is dropped; listening continues below when the server is open.
            }
            finally {
                // 检查状态，是否需要继续接受连接
                if (server == this.server && !server.IsClosed) {
                    // The next accept starts only for the server still held in this.server and not
                    // closed, so accepting ends after Stop or after a restart replaces the server.
                    server.BeginAccept(remoteAcceptCallback, server);
                }
            }
        }

        /// <summary>
        /// 启动监听
        /// </summary>
        public void Start() {
            // Only a caller that finds status None proceeds; concurrent or repeated Start calls
            // return without effect.
            if (Interlocked.CompareExchange(ref status, STS_Starting, STS_None) == STS_None) {
                int newStatus = STS_None;
                try {
                    // A server already present is reused and only the status changes.
                    if (this.server == null) {
                        this.server = new SmServer(serverAddress);
                        this.server.RegisterCommandProcedure(RemoteCommand, ProcessRemoteCommand);
                        this.server.Listen();
                        this.server.BeginAccept(remoteAcceptCallback, this.server);
                    }
                    newStatus = STS_Started;
                }
                catch {
                    if (this.server != null) {
                        SmUtils.ReleaseObject(this.server);
                        this.server = null;
                    }
                    throw;
                }
                finally {
                    // Sets Started on success, or back to None on failure, because newStatus stays
                    // None when an exception leaves the try.
                    Interlocked.CompareExchange(ref status, newStatus, STS_Starting);
                }
            }
        }

        /// <summary>
        /// 停止监听
        /// </summary>
        public void Stop() {
            // Only a started server can stop; in any other state this returns at once.
            if (Interlocked.CompareExchange(ref this.status, STS_Stopping, STS_Started) == STS_Started) {
                try {
                    SmClient[] clients;
                    lock (this.clientList) {
                        // The list is copied and cleared under the lock, and the clients are
                        // released outside it.
                        clients = this.clientList.ToArray();
                        this.clientList.Clear();
                    }
                    if (clients != null && clients.Length > 0) {
                        foreach (SmClient client in clients) {
                            SmUtils.ReleaseObject(client);
                        }
                    }

                    SmUtils.ReleaseObject(this.checkClientTimer);
                    this.checkClientTimer = null;

                    SmUtils.ReleaseObject(this.server);
                    this.server = null;
                }
                finally {
                    Interlocked.CompareExchange(ref this.status, STS_None, STS_Stopping);
                }
            }
        }

        public void RegisterService(RemoteService service) {
            string name = service.ServiceName;

            this.serviceLock.AcquireWriterLock(-1);
            try {
                // Registering a name again replaces the earlier service.
                this.dicServices[name] = service;
            }
            finally {
                this.serviceLock.ReleaseWriterLock();
            }
        }

        public void UnregisterService(RemoteService service) {
            string name = service.ServiceName;

            this.serviceLock.AcquireWriterLock(-1);
            try {
                RemoteService checkService;
                if (this.dicServices.TryGetValue(name, out checkService)) {
                    // Removes the entry only if it is this same instance, so unregistering an
                    // older service does not drop a newer one under the same name.
                    if (checkService == service) {
                        this.dicServices.Remove(name);
                    }
                }
            }
            finally {
                this.serviceLock.ReleaseWriterLock();
            }
        }

        protected virtual int RemoteCommand {
            get {
                return CT_RemoteCommand;
            }
        }

        private void ProcessRemoteCommand(ProcessCommandArgs args) {
            Stream stream = args.RequestStream;

            int verNumber = SmUtils.ReadShort(stream);
            if (verNumber != VERSION) {
                throw new Exception("版本错误");
            }

            int headerSize = SmUtils.ReadShort(stream);
            // Fewer than 8 header bytes cannot hold the two int lengths read next.
            if (headerSize < 8) {
                throw new Exception("读取到错误的头部大小");
            }

            int serviceLength;
            int argumentLength;

            // Each section is read through a FixedStream sized from the header: headerSize first,
            // then serviceLength, then argumentLength.
            using (FixedStream fstream = new FixedStream(stream, headerSize)) {
                serviceLength = SmUtils.ReadInteger(fstream);
                argumentLength = SmUtils.ReadInteger(fstream);
            }

            string service;
            string method;
            using (FixedStream fstream = new FixedStream(stream, serviceLength)) {
                service = SmUtils.ReadString(fstream);
                method = SmUtils.ReadString(fstream);
            }

            RemoteService remoteService;
            // This lookup takes serviceLock, like Register and Unregister.
            bool found;
            this.serviceLock.AcquireReaderLock(-1);
            try {
                found = dicServices.TryGetValue(service, out remoteService);
            }
            finally {
                this.serviceLock.ReleaseReaderLock();
            }
            // The argument block reaches the service still encoded; the matched method's attribute
            // decides how it is deserialized.
            if (found) {
                object result;
                using (FixedStream fstream = new FixedStream(stream, argumentLength)) {
                    result = remoteService.InvokeMethod(args.Client, method, fstream);
                }

                // The return value becomes the JSON reply that RemoteClient.Invoke<T> or EndInvoke
                // reads.
                PeltaLin.Comm.Serialize.JsonSerializer.Serialize(args.ResponseStream, result);
                return;
            }

            // An unknown service name is reported by throwing out of the command procedure.
            throw new Exception(string.Format("服务“{0}”不存在！", service));
        }
    }
}
