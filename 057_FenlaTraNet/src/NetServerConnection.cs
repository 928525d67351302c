/*
 * Serves one client connection on the server. It installs the keys from the client's startup info
 * and answers with the connection id and check value, and only once that reply is sent does it
 * register with the server and begin receiving. Received Data commands are dispatched through
 * NetServer.InvokeMethod and answered with a Data or Error frame, heartbeats are answered at the
 * head of the queue, and SendMessage pushes unsolicited messages, with each reply's outcome logged
 * by SendFinishedCallback. ReconnectSuccess swaps in a reconnecting client's socket, CheckInvalid
 * detects idle connections, and per-connection properties sit in a case-insensitive dictionary
 * behind a reader/writer lock.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net.Sockets;
using System.Threading;
using FenlaTra.Net;

namespace FenlaTra.Net
{
    public class NetServerConnection : NetConnection
    {
        private readonly string CmdLogHead;

        private NetServer server;
        private long connId, connCheck;
        /// <summary>
        /// Idle limit in milliseconds: 300000, which is 5 minutes.
        /// </summary>
        private int CT_InvalidTimeout = 5 * 60 * 1000;
        /// <summary>
        /// Body reader passed to DeserializeObject for every received frame.
        /// </summary>
        private NetCommandCreator cmdReceiver = new NetCommandCreator();
        private Dictionary<string, object> dicProperties;
        private ReaderWriterLock propertiesLock = new ReaderWriterLock();
        private ConnectionClosedReason closedReason;
        /// <summary>
        /// Completion callback for every reply; its state is the array { id, command, result }
        /// built in InnerSendResult.
        /// </summary>
        private NetAsyncCallback sendCallback;
        private NetClientInfo clientInfo;
        internal NetServerConnection(NetServer server, Socket s, long connId, long connCheck)
        {
            this.server = server;
            this.Socket = s;
            this.connId = connId;
            this.connCheck = connCheck;
            this.CmdLogHead = String.Format("【ServerConn:{0}】", this.connId);

            this.sendCallback = NetAsyncWork.Create(this.SendFinishedCallback);
        }

        private void LogInfo(string template, params object[] argus)
        {
            if (NetUtils.HasLogger) NetUtils.LogInfo(this.CmdLogHead + template, argus);
        }

        private void InnerSendResult(int id, short command, object result, bool sendFirst)
        {
            CacheStream resultStream = SerializeObject(id, command, result);
            InnerSendAsync(id, resultStream, sendFirst, sendCallback, new object[] { id, command, result });
        }

        #region Start Reconnect Close

        /// <summary>
        /// Runs after the startup reply is sent, and only then is the connection registered, given
        /// the Connected bit that CheckStartSend requires, and set reading; on failure the error is
        /// only logged.
        /// </summary>
        private void DoSendStartupResultAsync(IAsyncResult asyncResult)
        {
            Socket s = (Socket)asyncResult.AsyncState;
            try
            {
                s.EndSend(asyncResult);
                this.RefreshLastAccess();
                server.AddConnection(this.connId, this);

                this.LogInfo("创建连线成功！");

                this.CheckIncludeStatus(STS_Connected, 0, 0, 0);
                this.StartReceiving();
            }
            catch (Exception ex)
            {
                NetUtils.LogError(ex);
            }
        }

        /// <summary>
        /// Logs the outcome of one reply by its command; states[0] is the frame id and states[2]
        /// the body that was sent.
        /// </summary>
        private void SendFinishedCallback(NetConnection conn, bool succes, object result, object state)
        {
            object[] states = (object[])state;
            short command = (short)states[1];

            if (command == NetStreamCmds.Heartbeat)
            {
                if (succes)
                    this.LogInfo("成功发送心跳包响应[{0}]。", states[0]);
                else
                {
                    Exception e = (Exception)result;
                    this.LogInfo("发送心跳包响应异常[{0}]：{1}-{2}", states[0], e.GetType().Name, e.Message);
                }
            }
            else if (command == NetStreamCmds.Data)
            {
                if (succes)
                    this.LogInfo("成功发送结果[{0}]：{1}。", states[0], result);
                else
                {
                    Exception e = (Exception)result;
                    this.LogInfo("发送结果异常[{0}]：{1}。异常信息：{2}-{3}", states[0], states[2], e.GetType().Name, e.Message);
                }
            }
            else if (command == NetStreamCmds.Error)
            {
                if (succes)
                    this.LogInfo("成功发送失败结果[{0}]：{1}。", states[0], result);
                else
                {
                    // An error reply's body need not be an exception, so its type and message are
                    // read only when it is one.
                    Exception r = states[2] as Exception;
                    Exception e = (Exception)result;
                    this.LogInfo("发送失败结果异常[{0}]：{1}-{2}。异常信息：{3}-{4}", states[0], r != null ? r.GetType().Name : String.Empty, r != null ? r.Message : states[2], e.GetType().Name, e.Message);
                }
            }
            else if (command == NetStreamCmds.Message)
            {
                NetMessage message = (NetMessage)states[2];
                if (succes)
                    this.LogInfo("成功发送消息[{0}]：{1}", message.Tag, message.Message);
                else
                {
                    Exception e = (Exception)result;
                    this.LogInfo("发送消息失败[{0}]：{1}。异常信息：{2}-{3}", message.Tag, message.Message, e.GetType().Name, e.Message);
                }
            }
        }

        /// <summary>
        /// The startup reply (id 0, command 0) goes directly on the socket rather than through the
        /// send queue, and its stream is handed to the completion wrapper.
        /// </summary>
        internal void Startup(StartupInfo info)
        {
            this.HeadCheck = info.HeadCheck;
            this.HeadKey = info.HeadKey;
            this.BodyKey = info.BodyKey;
            if (info.ClientInfo != null) this.clientInfo = info.ClientInfo;

            Socket s = this.Socket;
            CacheStream conRStream = this.SerializeObject(0, 0, StartupResult.CreateConnectResult(this.connId, this.connCheck));
            s.BeginSend(conRStream.CreateArraySegments(), SocketFlags.None, NetAsyncWork.Create(this.DoSendStartupResultAsync, conRStream), s);
        }

        internal bool CheckFlag(long connId, long connCheck)
        {
            return this.connId == connId && this.connCheck == connCheck;
        }

        /// <summary>
        /// A new socket from a reconnect replaces the old one unless the connection is closed, in
        /// which case the new socket is released. Clearing Disconnect and Reconnecting first lets
        /// the queued frames and the next header read start on it.
        /// </summary>
        internal void ReconnectSuccess(Socket s)
        {
            if (this.CheckStatus(0, STS_Closed))
            {
                this.Socket = s;

                this.CheckIncludeStatus(0, STS_Disconnect | STS_Reconnecting, 0, 0);
                this.LogInfo("重连线成功！");
                this.FinishReconnect(true, null);
                this.StartSending();
                this.StartReceiving();
            }
            else NetUtils.ReleaseObject(s);
        }

        /// <summary>
        /// Example: last access 1000 and curTicks 302000 give 301000, past the 300000 limit, so the
        /// connection is invalid.
        /// </summary>
        internal bool CheckInvalid(int curTicks)
        {
            return curTicks - this.LastAccess > CT_InvalidTimeout;
        }

        protected override void OnClose()
        {
            this.Socket.Close();
            this.server.RemoveConnection(this.connId, this);
        }

        #endregion


        protected override object GetBodyReceiver()
        {
            return cmdReceiver;
        }

        protected override void OnDataReceived(NetHeader header, bool isDeserializeSuccess, object result)
        {
            // A Data frame is answered with an Error frame by default, which becomes Data only
            // when InvokeMethod returns normally; when responseOK comes back true, no reply is
            // sent from here.
            if (header.Command == NetStreamCmds.Data)
            {
                short resultType = NetStreamCmds.Error;
                object r = null;
                bool responseOK = false;
                if (result is NetCommand)
                {
                    try
                    {
                        NetCommand cmd = (NetCommand)result;
                        this.LogInfo("接收到指令[{0}]：{1}.{2}。参数：{3}", header.Id, cmd.Service, cmd.Method, cmd.Argument);
                        r = this.server.InvokeMethod(this, cmd.Service, cmd.Method, cmd.Argument, out responseOK);
                        resultType = NetStreamCmds.Data;
                    }
                    catch (Exception e)
                    {
                        // With responseOK already true, no reply is sent from this method, so the
                        // error is only logged.
                        if (responseOK) NetUtils.LogError(e);
                        else
                        {
                            Exception newEx = NetUtils.GetRedirectException(e);
                            r = NetErrorResult.Create(newEx);
                        }
                    }
                }
                else if (result is Exception)
                {
                    // A body that failed to deserialize arrives as the exception and is answered
                    // with an error result.
                    Exception ex = result as Exception;
                    this.LogInfo("接收指令异常[{0}]：{1}.{2}。", header.Id, ex.GetType().Name, ex.Message);
                    Exception newEx = NetUtils.GetRedirectException(ex);
                    r = NetErrorResult.Create(ex);
                }
                // If the result was neither a command nor an exception, r stays null and an Error
                // frame with no body is sent.
                if (!responseOK) this.InnerSendResult(header.Id, resultType, r, false);
            }
            else if (header.Command == NetStreamCmds.Heartbeat)
            {
                this.LogInfo("接收到心跳包[{0}]。", header.Id);
                // Heartbeat replies echo the id with no body and jump the queue, so pending
                // results do not delay them.
                this.InnerSendResult(header.Id, NetStreamCmds.Heartbeat, null, true);
            }
        }

        /// <summary>
        /// Left empty; on this side a replacement socket is installed through ReconnectSuccess.
        /// </summary>
        protected override void Reconnect()
        {

        }

        public ConnectionClosedReason ClosedReason
        {
            get { return this.closedReason; }
            internal set { this.closedReason = value; }
        }

        public long ConnId { get { return this.connId; } }
        public NetClientInfo ClientInfo { get { return this.clientInfo; } }

        public object GetPropertyValue(string key)
        {
            object result = null;

            // AcquireReaderLock waits up to 10000 ms and throws ApplicationException on timeout.
            this.propertiesLock.AcquireReaderLock(10000);
            try
            {
                if (this.dicProperties != null)
                    this.dicProperties.TryGetValue(key, out result);
            }
            finally
            {
                this.propertiesLock.ReleaseReaderLock();
            }

            return result;
        }
        /// <summary>
        /// A null value removes the key, and keys compare case-insensitively. A value that is
        /// replaced or removed is released after the lock is dropped, except when the same object
        /// is set again, which changes nothing.
        /// </summary>
        public void SetPropertyValue(string key, object value)
        {
            object oldItem = null;
            this.propertiesLock.AcquireWriterLock(10000);
            try
            {
                if (value != null)
                {
                    bool add = true;
                    if (this.dicProperties == null) this.dicProperties = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                    else if (this.dicProperties.TryGetValue(key, out oldItem) && oldItem == value)
                    {
                        oldItem = null;
                        add = false;
                    }

                    if (add) this.dicProperties[key] = value;
                }
                else if (this.dicProperties != null && this.dicProperties.TryGetValue(key, out oldItem))
                    this.dicProperties.Remove(key);
            }
            finally
            {
                this.propertiesLock.ReleaseWriterLock();
            }
            if (oldItem != null) NetUtils.ReleaseObject(oldItem);
        }
        public void SendMessage(string tag, object message)
        {
            NetMessage nm = new NetMessage();
            nm.Tag = tag;
            nm.Message = message;
            // Unsolicited messages carry id 0, since they answer no request.
            this.InnerSendResult(0, NetStreamCmds.Message, nm, false);
        }
    }
}
