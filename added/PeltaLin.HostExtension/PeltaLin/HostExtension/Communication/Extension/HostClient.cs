using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using FenlaTra.Util;
using PeltaLin.HostExtension.Communication.Common;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.HostExtension.Objects;

namespace PeltaLin.HostExtension.Communication.Extension
{
    /// <summary>
    /// What a host uses of the client when it connects as a member of a store's cluster to the
    /// cloud host (ExtensionCluster, HostService): the account it signs in with, the server it is
    /// connected to, and the requests it passes on.
    /// </summary>
    public partial class HostClient
    {
        /// <summary>
        /// Set when the client runs inside a host (not a terminal).
        /// </summary>
        public bool m_isHost;

        /// <summary>
        /// Set when the store has several hosts, so changes are synced through the cloud host.
        /// </summary>
        public bool m_isCluster;

        private int m_UserId;
        private string m_VersionName;
        private string m_DeviceName;

        /// <summary>
        /// The server logic of the host this client runs in, for the requests the cloud host
        /// passes to it.
        /// </summary>
        public FenlaTra.Tcp.ISocketHandler SocketHandler { get; set; }

        /// <summary>
        /// Asked for a new token when the host refuses the saved one.
        /// </summary>
        public IRefreshToken RefreshHandler { get; set; }

        public bool Connected
        {
            get { return m_Socket != null && m_Socket.Connected; }
        }

        /// <summary>
        /// Signs in as the given account; the key is the one of the server kind (online or not)
        /// the server list holds.
        /// </summary>
        public void Init(int userId, string account, int version, string versionName, byte platform, string deviceId, string deviceName, string token, Dictionary<bool, string> rsakeyDict)
        {
            m_UserId = userId;
            m_VersionName = versionName;
            m_DeviceName = deviceName;
            string rsakey = rsakeyDict == null ? null : rsakeyDict.Values.FirstOrDefault(k => !string.IsNullOrEmpty(k));
            Init(account, version, platform, deviceId, token, rsakey);
        }

        public bool tryConnect()
        {
            return BeginConnect();
        }

        /// <summary>
        /// The token the next sign-in sends.
        /// </summary>
        public void refreshToken(string token)
        {
            m_Token = token;
        }

        /// <summary>
        /// The server the client is connected to (or last tried); null before any attempt.
        /// </summary>
        public ServerInfo GetOnlineServer()
        {
            int index = m_iServerIndex;
            if (index < 0 || index >= m_ServerList.Count)
            {
                return null;
            }
            return m_ServerList[index];
        }

        /// <summary>
        /// The key of the connected server, or this device's id when there is none.
        /// </summary>
        public string GetDeviceKey()
        {
            var server = GetOnlineServer();
            return server != null ? server.GetDeviceKey() : m_DeviceId;
        }

        /// <summary>
        /// The connected host as a session of this user; null while not connected.
        /// </summary>
        public AsyncUserToken GetHostToken()
        {
            if (!Connected)
            {
                return null;
            }
            var server = GetOnlineServer();
            return new AsyncUserToken
            {
                UserId = m_UserId,
                DeviceId = server != null ? server.DeviceId : null,
                DeviceName = m_DeviceName,
                ClientVersion = m_ClientVersion,
                ClientVersionName = m_VersionName,
                IsHost = true
            };
        }

        /// <summary>
        /// Asks the host for the changes after the client's sync point.
        /// </summary>
        public bool SendInitRequest()
        {
            InitSceneRequest req = new InitSceneRequest();
            req.BaseTimeStamp = m_SyncTimeStamp;
            req.ServerBoot = m_ServerBoot;
            req.BaseSyncId = m_SyncId;
            return SendBaseRequest(CommandConstant.INIT_SCENE, req, req);
        }

        /// <summary>
        /// Takes the sync point of an init reply that was handled by the caller.
        /// </summary>
        public void AfterOnInitResponse(InitSceneResponse resp, DateTime sceneTime)
        {
            if (resp == null || resp.Code != 0)
            {
                return;
            }
            m_SyncTimeStamp = sceneTime;
            m_SyncId = resp.SyncId;
            m_ServerBoot = resp.ServerBoot;
        }

        /// <summary>
        /// Passes a request or its reply (dto.mode) to the host.
        /// </summary>
        public bool SendForHostRequest(ForHostDto dto, out string msg)
        {
            msg = string.Empty;
            if (!Connected)
            {
                msg = "未能连接到主机！";
                return false;
            }
            if (!SendBaseRequest(NotifyType.HOST_URL, dto, dto))
            {
                msg = "数据发送失败，请检测网络！";
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sends an action on behalf of the given device of this host.
        /// </summary>
        public bool SendActionRequest(int actionType, object actionObj, ActionRequestCallbackData callbackParam, string deviceId, out string msg)
        {
            if (!Connected)
            {
                msg = "未能连接到主机！";
                return false;
            }

            ActionRequest ar = new ActionRequest();
            ar.Action = new Common.ActionItem();
            ar.Action.ActionType = actionType;
            ar.Action.TimeStamp = DateTime.Now;
            ar.Action.FromDeviceId = deviceId;
            ar.Action.SetActionData(actionObj);
            if (callbackParam != null)
            {
                callbackParam.ActionRequest = ar;
            }

            msg = string.Empty;
            if (!SendBaseRequest(CommandConstant.ACTION, ar, callbackParam))
            {
                msg = "数据发送失败，请检测网络！";
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sends a request to the host without a reply callback.
        /// </summary>
        public bool SendBaseRequest(int command, object data)
        {
            return SendBaseRequest(command, data, null, null, 0, false);
        }

        /// <summary>
        /// Like the login's request, addressed to a terminal (toDeviceId) with its request kind.
        /// </summary>
        public bool SendBaseRequest(int command, object data, object callbackData, string toDeviceId, int reqType, bool rsa)
        {
            byte[] bytes = null;
            if (data != null)
            {
                string jsonData = JsonHelper.ToJson(data);
                bytes = EncryptUtil.GZipCompress(Encoding.UTF8.GetBytes(jsonData)) ?? Encoding.UTF8.GetBytes(jsonData);
            }

            BaseRequest request = new BaseRequest()
            {
                DeviceId = m_DeviceId,
                ToDeviceId = toDeviceId,
                ReqType = reqType,
                IsEnc = false,
                Data = bytes,
                TimestampUtc = DateTime.Now
            };

            return SendData(command, 0, request, callbackData, rsa);
        }
    }
}
