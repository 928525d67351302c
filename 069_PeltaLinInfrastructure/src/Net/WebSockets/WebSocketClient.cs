/*
 * Implements a minimal WebSocket client over a raw TcpClient, wrapped in TLS for wss, with its own
 * HTTP upgrade handshake and frame encoding. Connect opens the socket and performs the handshake
 * under the shared lock. It then starts a background thread that reads frames and raises events
 * for them, while SendText and SendBinary write masked frames under the same lock. The stream
 * field also serves as the connection's identity: each receive thread keeps the stream it started
 * with and stops once the field no longer points to it, so an old thread never acts on a newer
 * connection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;

namespace PeltaLin.Infrastructure.Net.WebSockets
{
    public class WebSocketClient : IDisposable
    {
        /// <summary>
        /// Guards stream, tcpClient and the flags, and serializes whole frames on send so that
        /// concurrent senders cannot interleave their bytes.
        /// </summary>
        private readonly object syncRoot = new object();
        private TcpClient tcpClient;
        private Stream stream;
        private Thread receiveThread;
        private bool isConnected;
        /// <summary>
        /// This is set when a close begins, so the read failure caused by closing the stream is not
        /// reported through ErrorReceived.
        /// </summary>
        private bool isClosing;

        /// <summary>
        /// Every event is raised on the receive thread. Closing through Close or Dispose never
        /// raises Closed.
        /// </summary>
        public event Action<string> TextReceived;

        public event Action<byte[]> BinaryReceived;

        public event Action<string> ErrorReceived;

        public event Action Closed;

        public bool IsConnected
        {
            get { return isConnected; }
        }

        public bool Connect(WebSocketClientOptions options, out string msg)
        {
            msg = string.Empty;
            if (options == null || options.Uri == null)
            {
                msg = "WebSocket服务地址不能为空。";
                return false;
            }

            Uri uri = options.Uri;
            if (!string.Equals(uri.Scheme, "ws", StringComparison.OrdinalIgnoreCase)
                && !string.Equals(uri.Scheme, "wss", StringComparison.OrdinalIgnoreCase))
            {
                msg = "WebSocket服务地址协议必须为ws或wss。";
                return false;
            }

            lock (syncRoot)
            {
                if (isConnected) return true;

                try
                {
                    isClosing = false;
                    tcpClient = new TcpClient();
                    // A zero or negative timeout falls back to 8000 ms. The same value bounds the
                    // TCP connect and every handshake read and write.
                    int timeout = options.TimeoutMs <= 0 ? 8000 : options.TimeoutMs;
                    IAsyncResult connectResult = tcpClient.BeginConnect(uri.Host, uri.Port, null, null);
                    if (!connectResult.AsyncWaitHandle.WaitOne(timeout))
                    {
                        msg = "WebSocket连接超时。";
                        // Close() is Close(false), so a failed attempt releases the socket without
                        // raising Closed.
                        Close();
                        return false;
                    }

                    tcpClient.EndConnect(connectResult);
                    tcpClient.ReceiveTimeout = timeout;
                    tcpClient.SendTimeout = timeout;
                    stream = CreateStream(uri, tcpClient, options);
                    WriteHandshake(uri, options.Headers);
                    ValidateHandshake();
                    // The timeouts are cleared after the handshake so the receive thread can wait
                    // indefinitely for the next frame instead of failing on an idle connection.
                    tcpClient.ReceiveTimeout = 0;
                    tcpClient.SendTimeout = 0;
                    // isConnected must be true before the thread starts, because the receive loop
                    // exits as soon as it sees it false.
                    isConnected = true;
                    StartReceiveLoop(options.ReceiveThreadName);
                    return true;
                }
                catch (Exception ex)
                {
                    msg = "WebSocket连接失败：" + ex.Message;
                    Close();
                    return false;
                }
            }
        }

        public void SendText(string text)
        {
            // A null string goes out as an empty text frame, whereas SendBinary sends nothing for
            // a null or empty array.
            if (text == null) text = string.Empty;
            SendFrame(0x1, Encoding.UTF8.GetBytes(text));
        }

        public void SendBinary(byte[] bytes)
        {
            if (bytes == null || bytes.Length == 0) return;
            SendFrame(0x2, bytes);
        }

        public void Close()
        {
            Close(false);
        }

        public void Dispose()
        {
            Close();
        }

        private static Stream CreateStream(Uri uri, TcpClient client, WebSocketClientOptions options)
        {
            Stream networkStream = client.GetStream();
            if (!string.Equals(uri.Scheme, "wss", StringComparison.OrdinalIgnoreCase))
                return networkStream;

            SslStream sslStream = new SslStream(networkStream, false, delegate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
            {
                // Any certificate is accepted when IgnoreServerCertificateValidation is set;
                // otherwise the chain must have no policy errors.
                return options.IgnoreServerCertificateValidation || sslPolicyErrors == SslPolicyErrors.None;
            });
            sslStream.AuthenticateAsClient(uri.Host);
            return sslStream;
        }

        private void WriteHandshake(Uri uri, IDictionary<string, string> headers)
        {
            // Sixteen random bytes, Base64-encoded, form the Sec-WebSocket-Key that the upgrade
            // request carries.
            string key = Convert.ToBase64String(CreateRandomBytes(16));
            StringBuilder builder = new StringBuilder();
            builder.Append("GET ").Append(uri.PathAndQuery).Append(" HTTP/1.1\r\n");
            builder.Append("Host: ").Append(BuildHostHeader(uri)).Append("\r\n");
            builder.Append("Upgrade: websocket\r\n");
            builder.Append("Connection: Upgrade\r\n");
            builder.Append("Sec-WebSocket-Key: ").Append(key).Append("\r\n");
            builder.Append("Sec-WebSocket-Version: 13\r\n");
            AppendHeaders(builder, headers);
            // The empty line ends the header block. Custom headers follow the fixed ones, and any
            // entry with a blank key or value is skipped.
            builder.Append("\r\n");

            byte[] bytes = Encoding.ASCII.GetBytes(builder.ToString());
            stream.Write(bytes, 0, bytes.Length);
            stream.Flush();
        }

        private static string BuildHostHeader(Uri uri)
        {
            if (uri.IsDefaultPort) return uri.Host;
            return uri.Host + ":" + uri.Port;
        }

        private static void AppendHeaders(StringBuilder builder, IDictionary<string, string> headers)
        {
            if (headers == null) return;
            foreach (KeyValuePair<string, string> item in headers)
            {
                if (string.IsNullOrWhiteSpace(item.Key) || string.IsNullOrWhiteSpace(item.Value)) continue;
                builder.Append(item.Key).Append(": ").Append(item.Value).Append("\r\n");
            }
        }

        private void ValidateHandshake()
        {
            string response = ReadHttpHeader();
            // Success is judged only by the reply containing " 101 ". Any other reply, or a stream
            // that ends before any byte arrives, throws, and Connect then reports the failure.
            if (string.IsNullOrEmpty(response) || response.IndexOf(" 101 ", StringComparison.OrdinalIgnoreCase) < 0)
                throw new InvalidOperationException("WebSocket握手失败：" + response);
        }

        private string ReadHttpHeader()
        {
            MemoryStream memory = new MemoryStream();
            // last4, last3 and last2 hold the previous three bytes, oldest first. The loop stops
            // when they are 13, 10, 13 and the new byte is 10. Reading one byte at a time means no
            // frame bytes after the header are consumed.
            int last4 = -1;
            int last3 = -1;
            int last2 = -1;
            while (true)
            {
                int value = stream.ReadByte();
                if (value < 0) break;
                memory.WriteByte((byte)value);
                if (last4 == 13 && last3 == 10 && last2 == 13 && value == 10) break;
                last4 = last3;
                last3 = last2;
                last2 = value;
            }
            return Encoding.ASCII.GetString(memory.ToArray());
        }

        private void StartReceiveLoop(string threadName)
        {
            receiveThread = new Thread(ReceiveLoop);
            receiveThread.IsBackground = true;
            receiveThread.Name = string.IsNullOrWhiteSpace(threadName) ? "PeltaLin WebSocket Client" : threadName;
            // The stream is passed as the thread argument so the loop knows which connection it
            // belongs to.
            receiveThread.Start(stream);
        }

        private void ReceiveLoop(object state)
        {
            Stream current = (Stream)state;
            while (isConnected && ReferenceEquals(stream, current))
            {
                try
                {
                    WebSocketFrame frame = ReadFrame();
                    if (frame == null)
                    {
                        // A null frame means the peer ended the stream between frames, and
                        // CloseIfCurrent turns that into a Closed event.
                        CloseIfCurrent(current);
                        return;
                    }
                    HandleFrame(frame);
                }
                catch (Exception ex)
                {
                    // An error is reported only for a failure on the live connection, not for a
                    // read aborted by a local close.
                    if (!isClosing && ReferenceEquals(stream, current)) RaiseError("WebSocket接收失败：" + ex.Message);
                    CloseIfCurrent(current);
                    return;
                }
            }
        }

        private void CloseIfCurrent(Stream owner)
        {
            bool current;
            lock (syncRoot)
            {
                // Checking and closing under one lock means only the thread whose stream is still
                // current closes it. Closed is raised after the lock is released.
                current = owner != null && ReferenceEquals(stream, owner);
                if (current) Close(false);
            }
            if (current) RaiseClosed();
        }

        /// <summary>
        /// This fragment state is touched only by HandleFrame, which runs on the receive thread.
        /// </summary>
        private MemoryStream fragmentBuffer;
        private int fragmentOpCode;

        private void HandleFrame(WebSocketFrame frame)
        {
            // A text or binary frame without FIN starts a new buffered message and discards any
            // unfinished one. Continuation frames (opcode 0) append to that buffer, and the final
            // one is rebuilt as a single whole frame. A continuation arriving with no message in
            // progress is dropped. Control frames bypass this block, so a ping between fragments
            // leaves the buffer intact.
            if (frame.OpCode == 0x0 || ((frame.OpCode == 0x1 || frame.OpCode == 0x2) && !frame.Fin))
            {
                if (frame.OpCode != 0x0)
                {
                    fragmentOpCode = frame.OpCode;
                    fragmentBuffer = new MemoryStream();
                }
                if (fragmentBuffer == null) return;
                fragmentBuffer.Write(frame.Payload, 0, frame.Payload.Length);
                if (!frame.Fin) return;
                WebSocketFrame whole = new WebSocketFrame();
                whole.OpCode = fragmentOpCode;
                whole.Payload = fragmentBuffer.ToArray();
                whole.Fin = true;
                fragmentBuffer = null;
                frame = whole;
            }

            if (frame.OpCode == 0x1)
            {
                RaiseText(Encoding.UTF8.GetString(frame.Payload));
            }
            else if (frame.OpCode == 0x2)
            {
                RaiseBinary(frame.Payload);
            }
            else if (frame.OpCode == 0x8)
            {
                // A close frame closes the connection locally and raises Closed. The loop then
                // ends because isConnected is false.
                Close(true);
            }
            else if (frame.OpCode == 0x9)
            {
                // A ping is answered with a pong carrying the same payload. Pongs and unknown
                // opcodes are ignored.
                SendFrame(0xA, frame.Payload);
            }
        }

        private WebSocketFrame ReadFrame()
        {
            int first = stream.ReadByte();
            if (first < 0) return null;

            int second = stream.ReadByte();
            if (second < 0) return null;

            // The low four bits of the first byte are the opcode and its top bit is FIN. The
            // second byte holds the mask bit and a 7-bit length, where 126 and 127 mean that a 16-
            // or 64-bit big-endian length follows. For example, 0x7E then 0x01 0x00 gives a length
            // of 256.
            int opCode = first & 0x0F;
            long payloadLength = second & 0x7F;
            if (payloadLength == 126)
            {
                byte[] extended = ReadExact(2);
                payloadLength = (extended[0] << 8) + extended[1];
            }
            else if (payloadLength == 127)
            {
                byte[] extended = ReadExact(8);
                payloadLength = 0;
                for (int i = 0; i < 8; i++) payloadLength = (payloadLength << 8) + extended[i];
            }

            // A 64-bit length with its top bit set turns negative after the shifts, so together
            // these checks keep the value within what the cast to int accepts.
            if (payloadLength < 0 || payloadLength > int.MaxValue)
                throw new IOException("WebSocket帧长度无效。");

            bool masked = (second & 0x80) != 0;
            byte[] mask = masked ? ReadExact(4) : null;
            byte[] payload = ReadExact((int)payloadLength);
            if (masked)
            {
                for (int i = 0; i < payload.Length; i++) payload[i] = (byte)(payload[i] ^ mask[i % 4]);
            }

            WebSocketFrame item = new WebSocketFrame();
            item.Fin = (first & 0x80) != 0;
            item.OpCode = opCode;
            item.Payload = payload;
            return item;
        }

        private void SendFrame(int opCode, byte[] payload)
        {
            lock (syncRoot)
            {
                if (!isConnected || stream == null) return;

                byte[] mask = CreateRandomBytes(4);
                MemoryStream frame = new MemoryStream();
                // Every outgoing frame has FIN set, so messages are never fragmented. The 0x80 bit
                // in the second byte marks the frame as masked, as client frames must be.
                frame.WriteByte((byte)(0x80 | opCode));
                int length = payload == null ? 0 : payload.Length;
                if (length < 126)
                {
                    frame.WriteByte((byte)(0x80 | length));
                }
                else if (length <= ushort.MaxValue)
                {
                    // 0xFE is the mask bit plus 126. For example, a 300-byte payload is encoded as
                    // 0xFE, 0x01, 0x2C.
                    frame.WriteByte((byte)(0xFE));
                    frame.WriteByte((byte)((length >> 8) & 0xFF));
                    frame.WriteByte((byte)(length & 0xFF));
                }
                else
                {
                    // 0xFF is the mask bit plus 127, followed by an 8-byte big-endian length whose
                    // upper four bytes are always zero because length is an int.
                    frame.WriteByte((byte)(0xFF));
                    for (int i = 56; i >= 0; i -= 8) frame.WriteByte((byte)(((long)length >> i) & 0xFF));
                }

                frame.Write(mask, 0, mask.Length);
                if (payload != null)
                {
                    for (int i = 0; i < payload.Length; i++) frame.WriteByte((byte)(payload[i] ^ mask[i % 4]));
                }

                byte[] bytes = frame.ToArray();
                stream.Write(bytes, 0, bytes.Length);
                stream.Flush();
            }
        }

        private byte[] ReadExact(int length)
        {
            if (length < 0) throw new IOException("WebSocket帧长度无效。");
            // Data arrives in chunks of at most 8192 bytes into a growing MemoryStream, so a large
            // announced length is not allocated up front. A length of 0 returns an empty array
            // without reading.
            byte[] chunk = new byte[Math.Min(length, 8192)];
            MemoryStream memory = new MemoryStream(chunk.Length);
            int offset = 0;
            while (offset < length)
            {
                int read = stream.Read(chunk, 0, Math.Min(chunk.Length, length - offset));
                // A zero-byte read means the peer closed mid-frame. Throwing lets ReceiveLoop
                // close the connection and report the failure.
                if (read <= 0) throw new IOException("WebSocket连接已关闭。");
                memory.Write(chunk, 0, read);
                offset += read;
            }
            return memory.ToArray();
        }

        private void Close(bool raiseClosed)
        {
            bool wasOpen = false;
            lock (syncRoot)
            {
                if (isClosing && !isConnected && stream == null && tcpClient == null) return;
                // isClosing is set before the stream is closed, so the receive thread, whose
                // blocked read fails at that moment, treats the failure as expected.
                isClosing = true;
                wasOpen = isConnected || stream != null || tcpClient != null;
                isConnected = false;
                try { if (stream != null) stream.Close(); } catch { }
                try { if (tcpClient != null) tcpClient.Close(); } catch { }
                stream = null;
                tcpClient = null;
            }

            // Closed is raised outside the lock, and only when something was actually open.
            if (raiseClosed && wasOpen) RaiseClosed();
        }

        private void RaiseText(string text)
        {
            // The delegate is copied first, so an unsubscribe between the null check and the call
            // cannot make the call fail.
            Action<string> handler = TextReceived;
            if (handler != null) handler(text);
        }

        private void RaiseBinary(byte[] bytes)
        {
            Action<byte[]> handler = BinaryReceived;
            if (handler != null) handler(bytes);
        }

        private void RaiseError(string message)
        {
            Action<string> handler = ErrorReceived;
            if (handler != null) handler(message);
        }

        private void RaiseClosed()
        {
            Action handler = Closed;
            if (handler != null) handler();
        }

        private static byte[] CreateRandomBytes(int length)
        {
            byte[] bytes = new byte[length];
            using (RNGCryptoServiceProvider provider = new RNGCryptoServiceProvider())
            {
                provider.GetBytes(bytes);
            }
            return bytes;
        }

        private class WebSocketFrame
        {
            public bool Fin { get; set; }

            public int OpCode { get; set; }

            public byte[] Payload { get; set; }
        }
    }
}
