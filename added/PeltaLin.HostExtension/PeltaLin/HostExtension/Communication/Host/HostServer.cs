/*
 * Runs a single TCP server instance that accepts connections and reads from them asynchronously
 * through SocketAsyncEventArgs. Init and SetSocketHandler must run before Start, because accepting
 * uses the buffer size and decrypting a login needs the RSA key and the handler. Every accepted
 * connection gets its own read args with an AsyncUserToken, kept in clients under clientsLock.
 * Incoming bytes collect in the token's RecvBuffer, are cut into whole packets by the length
 * prefix, then decrypted, unzipped and passed to the handler by command. Replies are sent
 * synchronously under a lock on the token. CloseClient removes a connection once and tells the
 * handler whether the user still has other connections.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using FenlaTra.Tcp;
using FenlaTra.Util;
using PeltaLin.HostExtension.Communication.Entity;

namespace PeltaLin.HostExtension.Communication.Host
{
    /// <summary>
    /// The host's TCP server. Each packet is a TcpHeader and a body; a login body is RSA-encrypted
    /// with the host key pair, every later body AES-encrypted with the session key the login
    /// carried. Bodies are gzipped JSON BaseRequests whose Data is gzipped JSON again (the client's
    /// framing); the handler receives the decrypted, unzipped BaseRequest bytes.
    /// </summary>
    public class HostServer : IDisposable
    {
        /// <summary>
        /// Created when the type is first used; until Init runs, the limits come from
        /// ServerConstant and rsaPrivateKey is null.
        /// </summary>
        private static HostServer s_Instance = new HostServer();

        public static HostServer GetInstance()
        {
            return s_Instance;
        }

        private readonly object clientsLock = new object();
        private readonly List<SocketAsyncEventArgs> clients = new List<SocketAsyncEventArgs>();
        private int maxConnections = ServerConstant.MAX_CONNECT_CLIENT;
        private int bufferSize = ServerConstant.MAX_RECV_BUFFER;
        private string rsaPrivateKey;
        private ISocketHandler handler;
        private Socket listener;
        /// <summary>
        /// Starts at 0, so the first NextSyncId returns 1. Interlocked keeps both the increment and
        /// the read atomic, even for a 64-bit value in a 32-bit process.
        /// </summary>
        private long syncId;
        /// <summary>
        /// UTC ticks taken at the last Start; GetServerBoot returns 0 before the first Start.
        /// </summary>
        private long serverBoot;
        /// <summary>
        /// Volatile because it is read on the thread-pool threads that complete accepts, while
        /// Dispose sets it on another thread.
        /// </summary>
        private volatile bool stopped;

        public void Init(int maxConnections, int bufferSize, string rsaPrivateKey)
        {
            this.maxConnections = maxConnections;
            this.bufferSize = bufferSize;
            this.rsaPrivateKey = rsaPrivateKey;
        }

        public void SetSocketHandler(ISocketHandler handler)
        {
            this.handler = handler;
        }

        /// <summary>
        /// Starts listening; false when the address cannot be bound.
        /// </summary>
        public bool Start(IPEndPoint endPoint)
        {
            try
            {
                // Cleared here so the server can start again after Dispose has set it.
                stopped = false;
                listener = new Socket(endPoint.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
                listener.Bind(endPoint);
                listener.Listen(100);
                serverBoot = DateTime.UtcNow.Ticks;
                var acceptArgs = new SocketAsyncEventArgs();
                // One accept args object is reused for every accept, so StartAccept must clear
                // AcceptSocket before each use.
                acceptArgs.Completed += (s, e) => ProcessAccept(e);
                StartAccept(acceptArgs);
                return true;
            }
            catch (Exception ex)
            {
                LogHelper.LogError("HostServer start failed", ex);
                return false;
            }
        }

        /// <summary>
        /// The port actually bound, e.g. after starting on port 0.
        /// </summary>
        public int ListenPort
        {
            // Returns 0 before Start, and whenever the listener has no IP endpoint.
            get { return (listener?.LocalEndPoint as IPEndPoint)?.Port ?? 0; }
        }

        public long GetServerBoot()
        {
            return serverBoot;
        }

        public long NextSyncId()
        {
            return Interlocked.Increment(ref syncId);
        }

        public long GetCurSyncId()
        {
            return Interlocked.Read(ref syncId);
        }

        /// <summary>
        /// Tokens of the logged-in connections of a user.
        /// </summary>
        public List<AsyncUserToken> FindClientByUserId(int userId)
        {
            lock (clientsLock)
            {
                // Connections whose token has no SessionKey are left out, so a connection that has
                // not logged in yet is never counted or sent to.
                return clients.Select(c => c.UserToken as AsyncUserToken)
                    .Where(t => t != null && t.SessionKey != null && t.UserId == userId).ToList();
            }
        }

        private void StartAccept(SocketAsyncEventArgs acceptArgs)
        {
            if (stopped) return;
            // A reused SocketAsyncEventArgs must have a null AcceptSocket before AcceptAsync.
            acceptArgs.AcceptSocket = null;
            bool pending;
            try
            {
                pending = listener.AcceptAsync(acceptArgs);
            }
            catch (ObjectDisposedException)
            {
                // Dispose closes the listener, and the next AcceptAsync then throws here, which
                // ends the accept loop.
                return;
            }
            // False means the accept finished synchronously and Completed will not fire, so the
            // result is handled on this thread.
            if (!pending)
            {
                ProcessAccept(acceptArgs);
            }
        }

        private void ProcessAccept(SocketAsyncEventArgs acceptArgs)
        {
            if (acceptArgs.SocketError == SocketError.Success && acceptArgs.AcceptSocket != null)
            {
                Socket socket = acceptArgs.AcceptSocket;
                bool accepted;
                lock (clientsLock)
                {
                    // When the limit is reached, the new socket is closed at once, and accepting
                    // still goes on.
                    accepted = clients.Count < maxConnections;
                }
                if (!accepted)
                {
                    socket.Close();
                }
                else
                {
                    var token = new AsyncUserToken { SocketHandle = socket };
                    var readArgs = new SocketAsyncEventArgs { UserToken = token };
                    readArgs.SetBuffer(new byte[bufferSize], 0, bufferSize);
                    readArgs.Completed += (s, e) => ProcessReceive(e);
                    lock (clientsLock)
                    {
                        clients.Add(readArgs);
                    }
                    StartReceive(readArgs);
                }
            }
            // OperationAborted comes from closing the listener and ends the loop. Any other
            // outcome, including a failed accept, waits for the next connection.
            if (acceptArgs.SocketError != SocketError.OperationAborted)
            {
                StartAccept(acceptArgs);
            }
        }

        private void StartReceive(SocketAsyncEventArgs e)
        {
            var token = (AsyncUserToken)e.UserToken;
            try
            {
                // False means the data is already in e and Completed will not be raised, so it is
                // processed directly.
                if (!token.SocketHandle.ReceiveAsync(e))
                {
                    ProcessReceive(e);
                }
            }
            catch (Exception)
            {
                // Any exception from ReceiveAsync, for example on a socket already closed, drops
                // the connection.
                CloseClient(e);
            }
        }

        private void ProcessReceive(SocketAsyncEventArgs e)
        {
            var token = (AsyncUserToken)e.UserToken;
            // Zero bytes means the peer closed the connection; any socket error ends it too.
            if (e.BytesTransferred <= 0 || e.SocketError != SocketError.Success)
            {
                CloseClient(e);
                return;
            }

            token.BytesRecv += e.BytesTransferred;
            ByteBuffer buffer = token.RecvBuffer;
            buffer.AddBytes(e.Buffer, e.Offset, e.BytesTransferred);
            while (buffer.Length >= TcpPack.HeaderLength)
            {
                // The first four bytes give the packet's total length, header included, in network
                // byte order. For example, bytes 00 00 00 30 give 48.
                int length = IPAddress.NetworkToHostOrder(BitConverter.ToInt32(buffer.Buffer, 0));
                if (length < TcpPack.HeaderLength)
                {
                    // A length smaller than the header is malformed, and the whole connection is
                    // dropped.
                    CloseClient(e);
                    return;
                }
                if (length > buffer.Length)
                {
                    // A partial packet stays in the buffer; if a packet is 48 bytes long and 30
                    // have arrived, the next receive adds the rest.
                    break;
                }

                TcpHeader header;
                byte[] body = TcpPack.UnpackHeader(buffer.ReadBytes(length), out header);
                // A packet that is not handled is only logged; the connection stays open and the
                // loop goes on to the next packet.
                if (!Dispatch(ref header, body, e))
                {
                    LogHelper.LogInfo(string.Format("request not handled, command = {0}, seq = {1}", header.Command, header.Sequence));
                }
            }
            // Receiving is re-armed only after every whole packet in the buffer has been handled.
            StartReceive(e);
        }

        /// <summary>
        /// Decrypts and unzips the body and hands it to the handler for its command.
        /// </summary>
        private bool Dispatch(ref TcpHeader header, byte[] body, SocketAsyncEventArgs e)
        {
            var token = (AsyncUserToken)e.UserToken;
            // A heartbeat is answered before the handler and body checks, so it works without a
            // handler and before login. The reply carries the current UTC timestamp in its
            // sequence field and has no body.
            if (header.Command == CommandConstant.HEART_BEAT)
            {
                token.LastHeartBeat = DateTime.Now;
                return Send(token, CommandConstant.HEART_BEAT, DateTimeUtil.DateTimeToTimeStamp(DateTime.UtcNow), null);
            }
            if (handler == null || body == null)
            {
                return false;
            }

            // Only LOGIN uses the RSA private key; every other command is decrypted with the
            // session key stored on this connection's token.
            byte[] plain = header.Command == CommandConstant.LOGIN
                ? EncryptUtil.RSADecrypt(body, rsaPrivateKey)
                : EncryptUtil.AesDecrypt(body, token.SessionKey);
            byte[] data = EncryptUtil.GZipUncompress(plain);
            // A body that fails to unzip is rejected without calling the handler.
            if (data == null)
            {
                return false;
            }

            switch (header.Command)
            {
                case CommandConstant.LOGIN:
                    // The handler gets the read args as well, so it can reach the connection's
                    // token.
                    return handler.LoginHandler(ref header, data, e);
                case CommandConstant.INIT_SCENE:
                    return handler.InitSceneHandler(ref header, data, e);
                case CommandConstant.SYNC:
                    return handler.SyncHandler(ref header, data, e);
                case CommandConstant.ACTION:
                    return handler.ActionHandler(ref header, data, e);
                default:
                    return false;
            }
        }

        /// <summary>
        /// Sends data to one connection, framed as the client reads it.
        /// </summary>
        public bool SendBaseData(AsyncUserToken token, int command, int sequence, object data)
        {
            if (token == null || token.SocketHandle == null)
            {
                return false;
            }
            // Null data sends a packet made of the header alone.
            byte[] body = null;
            if (data != null)
            {
                // The data is turned into JSON, UTF-8 encoded and gzipped into Data. The
                // BaseRequest around it then goes through the same steps and is finally
                // AES-encrypted with the session key.
                var request = new BaseRequest
                {
                    IsEnc = false,
                    TimestampUtc = DateTime.UtcNow,
                    Data = EncryptUtil.GZipCompress(Encoding.UTF8.GetBytes(JsonHelper.ToJson(data)))
                };
                body = EncryptUtil.AesEncrypt(EncryptUtil.GZipCompress(Encoding.UTF8.GetBytes(JsonHelper.ToJson(request))), token.SessionKey);
                // A failed encryption sends nothing and reports false.
                if (body == null)
                {
                    return false;
                }
            }
            return Send(token, command, sequence, body);
        }

        /// <summary>
        /// Like SendBaseData, telling the terminal which device the data came from and the kind of
        /// request it answers (BaseRequest.ReqType).
        /// </summary>
        public bool SendBaseData(AsyncUserToken token, int command, int sequence, object data, string fromDeviceId, int reqType)
        {
            if (token == null || token.SocketHandle == null)
            {
                return false;
            }
            byte[] body = null;
            if (data != null)
            {
                // Same framing as the overload above, with the source device and request kind
                // added to the BaseRequest.
                var request = new BaseRequest
                {
                    DeviceId = fromDeviceId,
                    ReqType = reqType,
                    IsEnc = false,
                    TimestampUtc = DateTime.UtcNow,
                    Data = EncryptUtil.GZipCompress(Encoding.UTF8.GetBytes(JsonHelper.ToJson(data)))
                };
                body = EncryptUtil.AesEncrypt(EncryptUtil.GZipCompress(Encoding.UTF8.GetBytes(JsonHelper.ToJson(request))), token.SessionKey);
                if (body == null)
                {
                    return false;
                }
            }
            return Send(token, command, sequence, body);
        }

        /// <summary>
        /// A command without data (the new-notify push) to every connection of a user.
        /// </summary>
        public bool SendBaseData(int userId, int command, int sequence)
        {
            // Passing null data makes every packet header-only.
            return SendBaseData(userId, command, sequence, null);
        }

        /// <summary>
        /// To every connection of a user, naming the device the change came from.
        /// </summary>
        public bool SendBaseData(int userId, int command, int sequence, object data, string fromDeviceId)
        {
            // Starts true and is combined with each send, so the result is true only if every
            // connection got its packet. A user with no logged-in connections also gives true.
            bool all = true;
            foreach (var token in FindClientByUserId(userId))
            {
                // reqType is always 0 on this path.
                all &= SendBaseData(token, command, sequence, data, fromDeviceId, 0);
            }
            return all;
        }

        /// <summary>
        /// Sends data to every logged-in connection of a user.
        /// </summary>
        public bool SendBaseData(int userId, int command, int sequence, object data)
        {
            bool all = true;
            foreach (var token in FindClientByUserId(userId))
            {
                all &= SendBaseData(token, command, sequence, data);
            }
            return all;
        }

        private bool Send(AsyncUserToken token, int command, int sequence, byte[] body)
        {
            byte[] packet = TcpPack.PackHeader(command, sequence, body);
            try
            {
                // Locking on the token keeps two threads sending to the same socket from
                // interleaving their packets.
                lock (token)
                {
                    int sent = token.SocketHandle.Send(packet);
                    token.BytesSent += sent;
                    // A partial send counts as failure, though the bytes that did go out are still
                    // added to BytesSent.
                    return sent == packet.Length;
                }
            }
            catch (Exception ex)
            {
                LogHelper.LogError("HostServer send failed", ex);
                return false;
            }
        }

        private void CloseClient(SocketAsyncEventArgs e)
        {
            var token = e.UserToken as AsyncUserToken;
            bool removed;
            lock (clientsLock)
            {
                // Remove returns false for a connection already closed, so a second CloseClient on
                // the same args does nothing more.
                removed = clients.Remove(e);
            }
            if (!removed || token == null)
            {
                return;
            }
            // userId is read before the socket closes so the leave notice can use it.
            int userId = token.UserId;
            try
            {
                // Shutdown can throw on a socket that is already disconnected; the exception is
                // ignored so Close still runs.
                token.SocketHandle?.Shutdown(SocketShutdown.Both);
            }
            catch (Exception)
            {
            }
            token.SocketHandle?.Close();
            if (userId != ServerConstant.INVALID_USER_ID && handler != null)
            {
                // The count is taken after removal, so true means this was the user's last
                // logged-in connection.
                handler.UserLeaveHandler(userId, FindClientByUserId(userId).Count == 0);
            }
        }

        /// <summary>
        /// Stops listening and closes every connection.
        /// </summary>
        public void Dispose()
        {
            // stopped is set before the listener closes, so an accept that completes during
            // shutdown does not start a new one.
            stopped = true;
            listener?.Close();
            List<SocketAsyncEventArgs> all;
            lock (clientsLock)
            {
                // A copy is taken because CloseClient takes clientsLock and removes entries from
                // the list while the loop runs.
                all = clients.ToList();
            }
            foreach (var e in all)
            {
                CloseClient(e);
            }
        }
    }
}
