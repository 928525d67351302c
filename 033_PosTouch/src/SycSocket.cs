/*
 * Keeps one lazily opened TCP connection to a notification service and runs a request/response
 * exchange over it. NotificationThread turns a shared InvocationRequest into JSON and gzips it. It
 * sends a length prefix, a fixed start marker and the payload, then reads back a length-prefixed,
 * gzipped JSON InvocationResponse. While it waits, KeepAlive runs a background thread that writes
 * a four-byte zero on the same socket every 30 seconds. The socket, the request and the
 * notification method are static and shared; Close drops the socket and the cached request so the
 * next access rebuilds both.
 */
using System;
using System.IO;
using System.Text;
using System.Net;
using System.Net.Sockets;
using PeltaLin.Infrastructure;
using PeltaLin.Domain.Objects;
using Newtonsoft.Json;
using PeltaLin.Infrastructure.Data;
using System.Threading;
using PeltaLin.Domain.Repositories;

using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Helpers;
using System.Windows.Forms;

namespace PosTouch
{
    class SycSocket
    {
        /// <summary>
        /// Sent right after the length prefix; the prefix counts these 4 bytes plus the payload.
        /// </summary>
        private const int REQUESTSTART = 0x7e200801;
        /// <summary>
        /// Method name given to a newly built request; SwitchNotification overwrites it so a
        /// rebuilt request keeps the chosen method.
        /// </summary>
        private static string notificationMethod = "acceptNotification";
        /// <summary>
        /// Reset to an empty response on each NotificationThread call and returned unchanged when
        /// no reply body is parsed.
        /// </summary>
        private static InvocationResponse invocationResponse = null;
        internal static Socket syncSocketService = null;
        /// <summary>
        /// Lazy accessor: once Close has set the field to null, the next read opens a new
        /// connection.
        /// </summary>
        internal static Socket SyncSocketService
        {
            get
            {
                if (syncSocketService == null)
                { 
                    syncSocketService = createSocketService();
                }
                return syncSocketService;
            }
        }

        /// <summary>
        /// Tries each dispatched area domain in order and keeps the first that accepts; with no
        /// domains it uses the fixed URL on port 9605. On success the remote IP is stored in
        /// GlobalProperty.WSIPADDRESS, which the catch below uses as its fallback.
        /// </summary>
        private static Socket createSocketService()
        {
            var socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            // 1,200,000 ms, so each Receive can block for up to 20 minutes.
            socket.ReceiveTimeout = 1200000;

            try
            {
                var areadomains = ObjectsContainer.GetObject<PeltaLin.Domain.Services.IAreaDomainServices>().DispatchAreaDomains("/wsbase/");
                if (areadomains != null && areadomains.Count > 0)
                {
                    foreach (Uri uri in areadomains)
                    {
                        try
                        {
                            socket.Connect(uri.Host, uri.Port);
                            break;
                        }
                        catch
                        { 
                        
                        }
                    }
                }
                else
                {
                    socket.Connect(APIHelper.STOCKET_URL, 9605);
                }

                if (socket.RemoteEndPoint != null)
                {
                    IPAddress ip = ((socket.RemoteEndPoint as IPEndPoint).Address);
                    if (ip != null)
                    {
                        string ipaddress = ip.ToString();
                        if (ipaddress != GlobalProperty.WSIPADDRESS)
                        {
                            GlobalProperty.WSIPADDRESS = ipaddress;
                        }
                    }
                }
                
            }
            catch
            {
                // Any exception above leads to a retry against the last recorded address; if this
                // fails too, the exception reaches the caller.
                socket.Connect(GlobalProperty.WSIPADDRESS, 9605);
            }
            return socket;
        }

        private static InvocationRequest invocation = null;
        /// <summary>
        /// Built once from the logged-in account, with platform "pc_touch" and the application
        /// version; NotificationThread overwrites parameter.datetime before each send.
        /// </summary>
        internal static InvocationRequest InvocationRequest
        {
            get
            {
                if (invocation == null)
                {
                    invocation = new InvocationRequest();
                    invocation.parameter = new Store(SecurityContext.Account.Account, SecurityContext.Account.Password, new DateTime(3099, 1, 1));
                    invocation.method = notificationMethod;
                    invocation.platform = "pc_touch";
                    invocation.version = Application.ProductVersion;
                }

                return invocation;
            }
        }


        //切换通知类型
        internal static void SwitchNotification(bool isClose)
        {
            // A value of "1" selects AcceptSimpleNotifications and an empty value or "0" selects
            // acceptNotification, both in place without reconnecting and only when the method
            // differs; any other value leaves the method as it is.
            string value = ObjectsContainer.GetObject<IUserConfigRepository>().GetValue(UserConfigKeys.用户配置__账户配置信息与旧版本相容);

            if (!string.IsNullOrEmpty(value) && value == "1" && InvocationRequest.method != "AcceptSimpleNotifications")
            {

                SwitchNotification("AcceptSimpleNotifications", false);
            }
            else if ((string.IsNullOrEmpty(value) || value == "0"))
            {
                if (InvocationRequest.method != "acceptNotification")
                {
                    SwitchNotification("acceptNotification", false);
                }
            }

        }

        /// <summary>
        /// Example: if the compressed request is 100 bytes, the sends are the int 104, the marker,
        /// then the 100 bytes. The reply is read as a length L that counts a 4-byte start field,
        /// then that field, then L-4 gzipped bytes, which are decompressed into msg.
        /// </summary>
        internal static InvocationResponse NotificationThread(DateTime lastSyncTime, out string msg)
        {
            msg = "";
            invocationResponse = new InvocationResponse();
            // Mutates the shared cached request, so the time carries over to later calls.
            InvocationRequest.parameter.datetime = lastSyncTime;
            // A request whose method is queryNotification is sent as is; otherwise the
            // compatibility setting is checked again on every call.
            if (InvocationRequest.method != "queryNotification")
            {
                SwitchNotification(false);
            }
            string query = "";

            try
            {
                query = JsonHelper.ToJson(InvocationRequest);
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("ws请求数据转换出错：" + ex.ToString());
            }


            // If serialization failed, query is empty and the exchange is skipped, so the empty
            // response is returned.
            if (!string.IsNullOrEmpty(query))
            {
                Socket socket = SyncSocketService;
                //无网络连接直接返回空的invocationResponse
                if (socket == null)
                {
                    return invocationResponse;
                }

                // An unconnected socket, such as one whose connection attempts were all swallowed,
                // stops the call here.
                if (!socket.Connected)
                {
                    throw new Exception("WS无法连接远程服务器");
                }
                try
                {
                    byte[] hmm = GZipHelper.Compress(System.Text.Encoding.UTF8.GetBytes(query));
                    socket.Send(BitConverter.GetBytes(hmm.Length + 4));
                    socket.Send(BitConverter.GetBytes(REQUESTSTART));
                    socket.Send(hmm);

                    // Keep-alive starts only after the request is sent; the finally block stops
                    // it, which waits for its thread to end.
                    Thread.Sleep(600);
                    //此处开启保活
                    KeepAlive = true;

                    byte[] datalength = new byte[4];
                    receiveAndFill(datalength);
                    int iDataLen = BitConverter.ToInt32(datalength, 0);
                    // A length below 4 cannot even cover the start field.
                    if (iDataLen < 4)
                    {
                        throw new ProtocolViolationException("WS下发数据长度无效：" + iDataLen);
                    }
                    byte[] responseStart = new byte[4];
                    int count = iDataLen - 4;

                    // The start field is read to keep the stream aligned but is not compared with
                    // anything.
                    receiveAndFill(responseStart);
                    // L equal to 4 means the reply has no body, and the empty response is
                    // returned.
                    if (count != 0)
                    {
                        byte[] rviceResponse = receivePayload(count);
                        msg = GZipHelper.Decompress(rviceResponse);
                        try
                        {
                            // If parsing fails, the raw text is logged, the response stays empty
                            // and msg still holds the text.
                            invocationResponse = JsonHelper.ToObject<InvocationResponse>(msg);
                        }
                        catch (Exception ex)
                        {
                            LoggerFactory.GetLogger().ErrorAsync("ws下发数据结构有误："+ex.ToString() + " 数据：" + msg);
                        }
                    }
                }
                finally
                {
                    //关闭保活
                    KeepAlive = false;
                }
            }
            return invocationResponse;
        }

        /// <summary>
        /// Clearing the cached request makes the next access read the account again and pick up the
        /// current notificationMethod; errors while shutting down are ignored, and the field is
        /// nulled in every case.
        /// </summary>
        internal static void Close()
        {
            try
            {
                invocation = null;
                if (syncSocketService != null && syncSocketService.Connected)
                {
                    syncSocketService.Shutdown(SocketShutdown.Both);
                    syncSocketService.Disconnect(false);
                    syncSocketService.Close(100);
                }
            }
            catch
            {
            }
            finally
            {
                syncSocketService = null;
            }
        }


        /// <summary>
        /// Read by the keep-alive thread on each 100 ms pass; setting it to false ends the loop
        /// within about one pass.
        /// </summary>
        static bool _keepAlive = false;
        static Thread nopThread = null;
        public static bool KeepAlive
        {
            set
            {
                _keepAlive = value;
                if (_keepAlive)
                {

                    if (nopThread == null)
                    {
                        // Only one thread exists at a time. The first zero frame goes out 30
                        // seconds after the thread starts. Sends go through SyncSocketService,
                        // which opens a new connection if the field has been nulled, and any
                        // exception is logged and ends the thread.
                        nopThread = new Thread(() =>
                        {
                            try
                            {
                                DateTime now = DateTime.Now;
                                while (_keepAlive)
                                {
                                    System.Threading.Thread.Sleep(100);
                                    //30秒无发包
                                    if ((DateTime.Now - now).TotalSeconds >= 30)
                                    {
                                        SyncSocketService.Send(BitConverter.GetBytes(0));
                                        now = DateTime.Now;
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine(ex.ToString());
                                LoggerFactory.GetLogger().ErrorAsync("KeepAlive Exception");
                            }
                        });
                        nopThread.Start();
                    }

                }
                else
                {
                    // Blocks the caller until the thread has finished.
                    if (nopThread != null)
                    {
                        while (nopThread.IsAlive)
                        {
                            System.Threading.Thread.Sleep(100);
                        }
                        nopThread = null;
                    }
                }
            }
        }

        /// <summary>
        /// Repeats partial receives until the buffer is full; a zero-byte read while bytes are
        /// still missing is reported as a connection reset.
        /// </summary>
        private static void receiveAndFill(byte[] data)
        {
            int received = 0;
            do
            {
                int read = SyncSocketService.Receive(data, received, data.Length - received, SocketFlags.None);
                if (read == 0 && data.Length - received > 0)
                {
                    throw new SocketException((int)SocketError.ConnectionReset);
                }
                received += read;
            } while (received != data.Length);
        }

        /// <summary>
        /// Reads in chunks of up to 8192 bytes; for a length of 20000 each read asks for at most
        /// 8192, 8192, then 3616, and a zero-byte read raises a connection reset.
        /// </summary>
        private static byte[] receivePayload(int length)
        {
            using (var buffer = new MemoryStream())
            {
                byte[] chunk = new byte[Math.Min(length, 8192)];
                int remaining = length;
                while (remaining > 0)
                {
                    int read = SyncSocketService.Receive(chunk, 0, Math.Min(remaining, chunk.Length), SocketFlags.None);
                    if (read == 0)
                    {
                        throw new SocketException((int)SocketError.ConnectionReset);
                    }
                    buffer.Write(chunk, 0, read);
                    remaining -= read;
                }
                return buffer.ToArray();
            }
        }


        /// <summary>
        /// Records the method for future requests. With isClose true, the connection and the cached
        /// request are dropped so the next call reconnects with the new method; with false, only
        /// the live request is changed, and it is created first if it is missing.
        /// </summary>
        internal static void SwitchNotification(string method, bool isClose = true)
        {
            notificationMethod = method;
            if (isClose)
            {
                Close();
            }
            else
            {
                InvocationRequest.method = method;
            }
        }
    }
}
