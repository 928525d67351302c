/*
 * Frames, encrypts and moves messages over a socket for a connection whose subclass supplies the
 * body reader, the handling of received data and the reconnect step. All lifecycle and I/O flags
 * live in one int status word that is changed only through NetUtils.CheckInclude, so receiving,
 * sending, disconnecting and closing all gate on and update the same bits. Outgoing frames are
 * queued as NetAsyncState entries in sendList and drained in batches by CheckStartSend, and
 * DoSendCallback resumes the drain after each send. StartReceiving and DoReceiveAsync read one
 * encrypted header at a time, read its body and re-arm themselves. Static helpers build and parse
 * the RSA-wrapped startup info and the AES/GZip message frames, and NetWaitState lets a caller
 * block on a send callback.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Sockets;
using System.Threading;

namespace FenlaTra.Net
{
    public abstract class NetConnection
    {
        /// <summary>
        /// Status values are single bits, so several can be set at once in the status word; for
        /// example Connected | Sending | Receiving is 50.
        /// </summary>
        public const int STS_Connecting = 1;
        public const int STS_Connected = 2;
        public const int STS_Disconnect = 4;
        public const int STS_Closed = 8;
        public const int STS_Sending = 16;
        public const int STS_Receiving = 32;
        public const int STS_Reconnecting = 64;

        /// <summary>
        /// Batch threshold in bytes for CheckStartSend, which keeps adding queued frames to one
        /// BeginSend until the total reaches 32768, so a batch can exceed it by the size of its
        /// last frame.
        /// </summary>
        private const int SendBlockSize = 32 * 1024;
        private Socket socket;
        private byte[] headKey, bodyKey;
        private byte headCheck;
        private AsyncCallback sendCallback;
        private AsyncCallback receiveCallback;
        /// <summary>
        /// Bit set of the STS_ flags, read and written only through CheckStatus and
        /// CheckIncludeStatus.
        /// </summary>
        private int status;
        /// <summary>
        /// Pending outgoing frames; frames from a failed send are pushed back onto its head in
        /// their original order, so they go out first.
        /// </summary>
        private SafeChannel<NetAsyncState> sendList = new SafeChannel<NetAsyncState>();
        /// <summary>
        /// Environment.TickCount in milliseconds at the last successful send, receive or reconnect.
        /// </summary>
        private int lastAccess;

        public NetConnection()
        {
            // Both callbacks are built once and reused for every BeginSend and BeginReceive on
            // this connection.
            this.sendCallback = NetAsyncWork.Create(this.DoSendCallback);
            this.receiveCallback = NetAsyncWork.Create(this.DoReceiveAsync);
        }

        protected abstract object GetBodyReceiver();
        protected abstract void OnDataReceived(NetHeader header, bool isDeserializeSuccess, object result);
        protected abstract void Reconnect();

        /// <summary>
        /// Completes one header read: a full header buffer leads to reading and decoding the body
        /// straight from the socket, zero bytes means the peer closed, and a partial header is
        /// treated as an error.
        /// </summary>
        private void DoReceiveAsync(IAsyncResult asyncResult)
        {
            NetAsyncState state = (NetAsyncState)asyncResult.AsyncState;
            Socket s = state.Socket;
            byte[] headBuffer = state.GetValue<byte[]>(0);

            bool receiveSuccess = false, receiveOk = false;
            NetHeader header = null;
            object result = null;
            try
            {

                int num = s.EndReceive(asyncResult);
                if (num == headBuffer.Length)
                {
                    try
                    {
                        // Body failures other than a bad header become the result, with receiveOk
                        // false, so one bad body does not drop the connection.
                        result = this.DeserializeObject(s, headBuffer, this.GetBodyReceiver(), out header);
                        receiveOk = true;
                    }
                    catch (InvalidHeaderException)
                    {
                        // A header that cannot be decrypted or parsed falls to the outer catch,
                        // and receiveSuccess stays false, so the connection is disconnected.
                        throw;
                    }
                    catch (Exception ex)
                    {
                        result = ex;
                        NetUtils.LogError(ex);
                    }
                    receiveSuccess = true;
                }
                else if (num > 0) throw new Exception(String.Format("无法读取到足够的结果头数据(size: {0})。", num));
            }
            catch (Exception e)
            {
                // Errors are logged only while the connection is not closed, because a read
                // failing after Close is expected.
                if (this.CheckStatus(0, STS_Closed)) NetUtils.LogError(e);
            }
            finally
            {
                // The Receiving bit must be cleared before StartReceiving below, whose guard
                // excludes it.
                this.CheckIncludeStatus(0, STS_Receiving, 0, 0);
                NetUtils.HeadBuffers.ReturnBuffer(headBuffer);
                // Disconnect runs when nothing usable was read, including a zero-byte read, or
                // when a disconnect or close is already flagged; otherwise the next header read
                // starts before the current message is handed on.
                if (!receiveSuccess || CheckStatus(STS_Disconnect | STS_Closed, 0))
                {
                    this.Disconnect();
                }
                else
                {
                    this.RefreshLastAccess();
                    this.StartReceiving();
                }
            }

            // Delivered after the next receive has been started, so OnDataReceived can run while
            // the following frame is already being read.
            if (receiveSuccess) OnDataReceived(header, receiveOk, result);
        }

        /// <summary>
        /// Completes one batched send; AsyncState carries the socket that was used and the list of
        /// frames in the batch.
        /// </summary>
        private void DoSendCallback(IAsyncResult asyncResult)
        {
            object[] states = (object[])asyncResult.AsyncState;
            Socket s = (Socket)states[0];
            List<NetAsyncState> netStates = (List<NetAsyncState>)states[1];

            Exception error = null;
            try
            {

                s.EndSend(asyncResult);

            }
            catch (Exception e) { error = e; }
            finally
            {
                this.CheckIncludeStatus(0, STS_Sending, 0, 0);
            }

            if (error != null)//error
            {
                // Once closed, the batch is not retried: Clear is given the batch list, and every
                // entry in that list is then failed with the send error.
                if (this.CheckStatus(STS_Closed, 0))
                {
                    this.sendList.Clear(netStates);
                    foreach (var ass in netStates) ass.DoFails(error);
                }
                else
                {
                    // Pushing from the last entry back to the first restores the batch at the head
                    // in its original order; for example, batch A,B,C is pushed as C, B, A and
                    // leaves A first.
                    for (int i = netStates.Count - 1; i >= 0; i--) this.sendList.PushHead(netStates[i]);

                    this.Disconnect();
                }
            }
            else//success
            {
                this.RefreshLastAccess();
                // The next batch starts only if a reconnect has not replaced the socket meanwhile,
                // and success callbacks run after that so they do not delay it.
                if (s == this.socket) this.CheckStartSend(this.socket);
                foreach (var ass in netStates) ass.DoSuccess(null);
            }
        }

        /// <summary>
        /// Claims the Sending bit only while Connected is set and Disconnect and Sending are not,
        /// so one BeginSend at a time is in flight. The bit is cleared by DoSendCallback, by the
        /// failure path here, or at once if the pop finds the queue empty.
        /// </summary>
        private void CheckStartSend(Socket s)
        {
            if (this.sendList.Count > 0 && this.CheckIncludeStatus(STS_Sending, 0, NetConnection.STS_Connected, STS_Disconnect | STS_Sending))
            {
                NetAsyncState state;
                if (this.sendList.TryPop(out state))
                {
                    List<NetAsyncState> netStates = new List<NetAsyncState>();
                    netStates.Add(state);
                    List<ArraySegment<byte>> buffers = new List<ArraySegment<byte>>();
                    // Value index 1 holds the frame stored by InnerSendAsync; rewinding it lets a
                    // requeued frame be sent again from its start.
                    CacheStream cache = state.GetValue<CacheStream>(1);
                    cache.Position = 0;
                    int sendSize = cache.Fill(buffers);
                    // Example: frames of 10000 and 30000 bytes reach 40000 after the second, which
                    // ends the loop with both in one batch, while a first frame of 40000 bytes is
                    // sent alone.
                    if (sendSize < SendBlockSize && this.sendList.TryPop(out state))
                    {
                        do
                        {
                            cache = state.GetValue<CacheStream>(1);
                            cache.Position = 0;
                            sendSize += cache.Fill(buffers);
                            netStates.Add(state);
                        }
                        while (sendSize < SendBlockSize && this.sendList.TryPop(out state));
                    }

                    try
                    {
                        s.BeginSend(buffers, SocketFlags.None, sendCallback, new object[] { s, netStates });
                    }
                    catch (Exception e)
                    {
                        NetUtils.LogError(e);
                        // The frames go back to the head in order, and Sending is cleared so the
                        // drain can restart after reconnecting.
                        for (int i = netStates.Count - 1; i >= 0; i--) this.sendList.PushHead(netStates[i]);

                        this.CheckIncludeStatus(0, STS_Sending, 0, 0);
                        this.Disconnect();
                    }
                }
                else this.CheckIncludeStatus(0, STS_Sending, 0, 0);
            }
        }

        protected Socket Socket { get { return this.socket; } set { this.socket = value; } }

        protected byte[] HeadKey { get { return this.headKey; } set { this.headKey = value; } }
        protected byte[] BodyKey { get { return this.bodyKey; } set { this.bodyKey = value; } }
        protected byte HeadCheck { get { return this.headCheck; } set { this.headCheck = value; } }

        /// <summary>
        /// Tests the status word without changing it, passing nothing to add or remove.
        /// </summary>
        protected bool CheckStatus(int inclusiveCheck, int exclusiveCheck)
        {
            return NetUtils.CheckInclude(ref this.status, 0, 0, inclusiveCheck, exclusiveCheck);
        }
        protected bool CheckIncludeStatus(int added, int removed, int inclusiveCheck, int exclusiveCheck)
        {
            return NetUtils.CheckInclude(ref this.status, added, removed, inclusiveCheck, exclusiveCheck);
        }

        /// <summary>
        /// 如果接受操作正常，需要调用此方法开启重新的接受操作
        /// </summary>
        protected void StartReceiving()
        {
            // Claims the Receiving bit so that one header read is pending at a time, and only
            // while Connected is set and Disconnect, Closed and Receiving are not.
            if (this.CheckIncludeStatus(STS_Receiving, 0, NetConnection.STS_Connected, STS_Disconnect | STS_Closed | STS_Receiving))
            {
                Socket s = this.socket;
                // The header buffer comes from a shared pool and is returned in DoReceiveAsync;
                // Reset stores it at value index 0 for that callback.
                byte[] headBuffer = NetUtils.HeadBuffers.GetBuffer();
                NetAsyncState state = new NetAsyncState(this, s, null, null);
                try
                {
                    this.socket.BeginReceive(headBuffer, 0, headBuffer.Length, SocketFlags.None, this.receiveCallback, state.Reset(headBuffer));
                }
                catch (Exception e)
                {
                    NetUtils.LogError(e);
                    this.CheckIncludeStatus(0, STS_Receiving, 0, 0);
                    this.Disconnect();
                }
            }
        }
        /// <summary>
        /// Queues a serialized frame and tries to send at once. sendFirst puts it ahead of the
        /// waiting frames, and the stream is set as the release object, freed after the callback
        /// reports the outcome.
        /// </summary>
        protected void InnerSendAsync(int id, CacheStream stream, bool sendFirst, NetAsyncCallback callback, object state)
        {
            NetAsyncState asyncState = new NetAsyncState(this, this.socket, callback, state);
            asyncState.Reset(id, stream).SetReleases(stream);
            if (sendFirst) this.sendList.PushHead(asyncState); else this.sendList.Push(asyncState);

            this.CheckStartSend(this.socket);
        }
        protected void InnerSendAsync(int id, CacheStream stream, NetAsyncCallback callback, object state)
        {
            InnerSendAsync(id, stream, false, callback, state);
        }

        /// <summary>
        /// On failure every queued frame is reported failed with the given error; on success the
        /// queue is kept, for StartSending to drain.
        /// </summary>
        protected void FinishReconnect(bool success, Exception error)
        {
            if (success) this.RefreshLastAccess();
            else
            {
                List<NetAsyncState> asyncStates = new List<NetAsyncState>();
                this.sendList.Clear(asyncStates);
                if (asyncStates.Count > 0)
                {
                    foreach (var ass in asyncStates) ass.DoFails(error);
                }
            }
        }
        /// <summary>
        /// The socket is released only by the call that first sets the Disconnect bit, but
        /// Reconnect is called on every call, so it can be reached more than once for one
        /// disconnect.
        /// </summary>
        protected void Disconnect()
        {
            if (this.CheckIncludeStatus(STS_Disconnect, 0, 0, STS_Closed | STS_Disconnect))
            {
                NetUtils.ReleaseObject(this.socket);
            }

            Reconnect();
        }
        protected void StartSending()
        {
            this.CheckStartSend(this.socket);
        }

        internal int LastAccess { get { return lastAccess; } }
        protected void RefreshLastAccess()
        {
            // TickCount wraps after about 24.9 days; CheckInvalid compares tick values by
            // subtraction, which under default unchecked arithmetic stays correct across the wrap.
            this.lastAccess = Environment.TickCount;
        }

        protected virtual void OnClose()
        {
        }
        public void Close()
        {
            // Takes effect only when Connected is set and Closed is not, so OnClose runs at most
            // once.
            if (this.CheckIncludeStatus(STS_Closed, 0, STS_Connected, STS_Closed)) this.OnClose();
        }

        /// <summary>
        /// Frame layout is a 4-byte length followed by the RSA-encrypted startup info. The 4 bytes
        /// are skipped and filled in afterwards; for example, 256 encrypted bytes give a 260-byte
        /// stream and a length of 256.
        /// </summary>
        internal static CacheStream SerializeStartupInfo(StartupInfo info, string publicKey)
        {
            CacheStream stream = new CacheStream(NetUtils.DataBuffers, 2);
            stream.Skip(4);
            using (CacheStream infoStream = new CacheStream(NetUtils.DataBuffers, 2))
            {
                info.Serialize(infoStream);
                infoStream.Position = 0;
                NetUtils.RSAEncrypt(publicKey, infoStream, stream);
            }
            int dataSize = (int)stream.Length - 4;
            // Moves writing back to offset 0 to overwrite the placeholder, then restores the write
            // position to the end.
            int savedWriting =  stream.SuspendWrite(0);
            NetUtils.WriteInteger(stream, dataSize);
            stream.ResumeWrite(savedWriting);
            stream.Position = 0;
            return stream;
        }
        /// <summary>
        /// lengthData is the 4-byte prefix already read from the socket; exactly that many bytes
        /// are then read and RSA-decrypted.
        /// </summary>
        internal static StartupInfo DeserializeStartupInfo(Socket s, byte[] lengthData, string privateKey, Type clientInfoType)
        {
            int size = NetUtils.ReadInteger(lengthData, 0);
            StartupInfo info;
            using (CacheStream result = new CacheStream(NetUtils.DataBuffers, 4))
            {
                using (FixedReadStream sStream = new FixedReadStream(s, size))
                    NetUtils.RSADecrypt(privateKey, sStream, result);
                result.Position = 0;

                info = new StartupInfo();
                info.Deserialize(result, clientInfoType);
            }
            return info;
        }

        /// <summary>
        /// Decodes one frame: the AES-encrypted header is parsed and checked against headCheck,
        /// then header.Length body bytes are read straight from the socket, GZip-decompressed and
        /// AES-decrypted.
        /// </summary>
        internal static object DeserializeObject(Socket s, byte headCheck, byte[] headKey, byte[] bodyKey, byte[] headData, object info, out NetHeader header)
        {
            byte[] headBuffer;
            try
            {
                headBuffer = NetUtils.AesDecrypt(headKey, headData, 0, headData.Length);
                header = new NetHeader();
                header.Deserialize(headBuffer, headCheck);
            }
            catch (Exception e)
            {
                // Any header failure becomes InvalidHeaderException, which DoReceiveAsync treats
                // as fatal for the connection.
                throw new InvalidHeaderException("指令头无效：" + e.Message, e);
            }

            object body = null;
            // A zero length means the frame has no body, as with heartbeats, and the result is
            // null.
            if (header.Length > 0)
            {
                using (FixedReadStream sStream = new FixedReadStream(s, header.Length))
                using (GZipStream gStream = new GZipStream(sStream, CompressionMode.Decompress))
                using (Stream asStream = NetUtils.GetAESDecryptStream(bodyKey, gStream))
                {
                    // info picks the reader: an INetSerializable fills itself, and an
                    // INetBodyCreator builds one for each header. With no info, or when the
                    // creator returns null, the body is read as a general object.
                    if (info != null)
                    {
                        INetSerializable serial = info as INetSerializable;
                        if (serial == null)
                        {
                            INetBodyCreator creator = info as INetBodyCreator;
                            if (creator == null) throw new ArgumentOutOfRangeException("info", string.Format("参数“info”（{0}）的类型必须为：INetSerializable或INetBodyCreator", info.GetType().FullName));

                            serial = creator.CreateReader(header);
                        }
                        if (serial != null)
                        {
                            serial.Deserialize(asStream);
                            body = serial;
                        }
                        else body = NetUtils.ReadObject(asStream);
                    }
                    else body = NetUtils.ReadObject(asStream);
                }
            }

            return body;
        }
        internal object DeserializeObject(Socket s, byte[] headData, object info, out NetHeader header)
        {
            return DeserializeObject(s, this.headCheck, this.headKey, this.bodyKey, headData, info, out header);
        }

        /// <summary>
        /// Builds one frame: 32 bytes are reserved at the front, the body is serialized,
        /// AES-encrypted and GZip-compressed after them, and the encrypted header is then written
        /// into that space. For example, a body that compresses to 500 bytes gives a 532-byte
        /// stream with header.Length 500.
        /// </summary>
        internal static CacheStream SerializeObject(byte headCheck, byte[] headKey, byte[] bodyKey, int id, short command, object body)
        {
            NetHeader header = new NetHeader();
            header.Id = id;
            header.Command = command;

            CacheStream bodyStream;
            if (body == null)
            {
                // With no body only the header is sent, so the stream comes from the small head
                // buffer pool.
                bodyStream = new CacheStream(NetUtils.HeadBuffers, 1);
                header.Length = 0;
            }
            else
            {
                bodyStream = new CacheStream(NetUtils.DataBuffers, 8);
                bodyStream.Skip(32);
                // leaveOpen is true, so disposing the chain flushes the compressed data without
                // closing bodyStream.
                using (GZipStream gStream = new GZipStream(bodyStream, CompressionMode.Compress, true))
                using (Stream asStream = NetUtils.GetAESEncryptStream(bodyKey, gStream))
                using (CacheStream rStream = new CacheStream(NetUtils.DataBuffers, 8))
                {
                    INetSerializable serial = body as INetSerializable;
                    if (serial != null) serial.Serialize(rStream);
                    else NetUtils.WriteObject(rStream, body);

                    rStream.Fill(asStream);
                }
                header.Length = (int)bodyStream.Length - 32;
            }

            byte[] headData = NetUtils.HeadBuffers.GetBuffer();
            header.Serialize(headData, headCheck);
            // The serialized header's first 16 bytes are encrypted, and 32 bytes of the result
            // fill the reserved space.
            byte[] encodedHeadData = NetUtils.AesEncrypt(headKey, headData, 0, 16);
            NetUtils.HeadBuffers.ReturnBuffer(headData);

            int savedWriting = bodyStream.SuspendWrite(0);
            bodyStream.Write(encodedHeadData, 0, 32);
            bodyStream.ResumeWrite(savedWriting);
            bodyStream.Position = 0L;
            return bodyStream;
        }
        internal CacheStream SerializeObject(int id, short command, object body)
        {
            return SerializeObject(headCheck, headKey, bodyKey, id, command, body);
        }
    }

    /// <summary>
    /// Carries one pending operation: the connection, the socket it started on, the caller's
    /// callback and state, a value array (index 0 holds the header buffer for receives, index 1 the
    /// frame stream for sends) and an object to release when it ends.
    /// </summary>
    internal class NetAsyncState
    {
        private NetConnection conn;
        private NetAsyncCallback callback;
        private object state;
        private Socket socket;

        /// <summary>
        /// 附带数据，可用于缓存数值，以便减少内存分配次数
        /// </summary>
        private object[] values;
        private object releaseObject;

        public NetAsyncState(NetConnection conn, Socket socket, NetAsyncCallback callback, object state)
        {
            this.conn = conn;
            this.socket = socket;
            this.callback = callback;
            this.state = state;
        }

        public NetAsyncState Reset(params object[] values)
        {
            this.values = values;
            return this;
        }
        public NetAsyncState SetReleases(object releaseObject)
        {
            this.releaseObject = releaseObject;
            return this;
        }

        public T GetValue<T>(int valueIndex)
        {
            return (T)values[valueIndex];
        }

        public Socket Socket { get { return this.socket; } }

        /// <summary>
        /// Callback exceptions are logged and swallowed; the release object is released only when a
        /// callback was supplied.
        /// </summary>
        public void DoSuccess(object result)
        {
            if (this.callback != null)
            {
                try
                {
                    this.callback(this.conn, true, result, this.state);
                }
                catch (Exception e) { NetUtils.LogError(e); }
                finally
                {
                    NetUtils.ReleaseObject(this.releaseObject);
                }
            }
        }
        public void DoFails(Exception error)
        {
            if (this.callback != null)
            {
                try
                {
                    this.callback(this.conn, false, error, this.state);
                }
                catch (Exception e) { NetUtils.LogError(e); }
                finally
                {
                    NetUtils.ReleaseObject(this.releaseObject);
                }
            }
        }
    }

    /// <summary>
    /// Turns a NetAsyncCallback completion into a blocking wait: FinishCallback is passed as the
    /// callback, and WaitResult blocks the caller until it runs.
    /// </summary>
    internal class NetWaitState
    {
        private object lockObject = new object();

        private bool finished;
        private bool success;
        private object result;

        /// <summary>
        /// Default wait in milliseconds (30 seconds).
        /// </summary>
        private const int CT_WaitTimeout = 30000;

        public NetWaitState() { }

        public void FinishCallback(NetConnection conn, bool succes, object result, object state)
        {
            this.success = succes;
            this.result = result;
            // finished is set before the lock is taken, and WaitResult checks it again under the
            // lock, so a completion between its first check and Wait is not missed.
            this.finished = true;

            lock (this.lockObject)
            {
                Monitor.PulseAll(this.lockObject);
            }
        }
        public object WaitResult()
        {
            return WaitResult(CT_WaitTimeout);
        }
        public object WaitResult(int timeout)
        {
            if (!this.finished)
            {
                bool waited = true;
                lock (this.lockObject)
                {
                    if (!this.finished) waited = Monitor.Wait(this.lockObject, timeout);
                }

                // A timeout throws only if the result still has not arrived after Wait returns
                // false.
                if (!waited && !this.finished) throw new TimeoutException(String.Format("等待结果超时，超时时间：{0}。", timeout));
            }

            // On failure the result holds the exception, which is rethrown to the waiting caller.
            if (!this.success) throw (Exception)this.result;

            return this.result;
        }
    }
}
