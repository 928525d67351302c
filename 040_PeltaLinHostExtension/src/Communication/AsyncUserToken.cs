using System;
using System.Net.Sockets;
using FenlaTra.Util;

namespace PeltaLin.HostExtension.Communication
{
    /// <summary>
    /// 异步回调中作为用户身份标记的附加数据
    /// </summary>
    public partial class AsyncUserToken
    {
        /// <summary>
        /// 客户端Socket
        /// </summary>
        public Socket SocketHandle = null;

        /// <summary>
        /// 发送的总字节数
        /// </summary>
        public int BytesSent = 0;

        /// <summary>
        /// 收到的总字节数
        /// </summary>
        public int BytesRecv = 0;

        /// <summary>
        /// 接收消息数据的字节缓冲
        /// </summary>
        public ByteBuffer RecvBuffer = null;

        /// <summary>
        /// 通信密钥
        /// </summary>
        public byte[] SessionKey = null;

        /// <summary>
        /// 登录设备标识
        /// </summary>
        public string DeviceId = null;

        /// <summary>
        /// 登录设备平台
        /// </summary>
        public byte Platform = 0;

        /// <summary>
        /// 登录客户端版本
        /// </summary>
        public int ClientVersion = 0;

        /// <summary>
        /// 登录时间
        /// </summary>
        public DateTime LoginTime;

        /// <summary>
        /// 最近一下心跳时间
        /// </summary>
        public DateTime LastHeartBeat;

        /// <summary>
        /// 登录用户ID
        /// </summary>
        public int UserId = 0;

        /// <summary>
        /// RecvBuffer is allocated once here. Reset clears it but keeps the same object, so the
        /// token can be reused across sessions.
        /// </summary>
        public AsyncUserToken()
        {
            this.RecvBuffer = new ByteBuffer();
        }

        /// <summary>
        /// Returns the token to the same state as a new one, so a reused token carries no socket,
        /// key, device or user from the previous client.
        /// </summary>
        public void Reset()
        {
            this.RecvBuffer.Reset();
            // 0 matches ServerConstant.INVALID_USER_ID, so a reset token reads as not logged in.
            UserId = 0;
            this.SocketHandle = null;
            this.BytesRecv = 0;
            this.BytesSent = 0;
            this.SessionKey = null;
            this.Platform = 0;
            this.ClientVersion = 0;
            // Setting these to default(DateTime) marks "no login / no heartbeat yet" for the next
            // session.
            this.LoginTime = new DateTime();
            this.LastHeartBeat = new DateTime();
            this.DeviceId = null;
        }
    }
}
