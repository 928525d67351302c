using System;
using System.Collections.Generic;
using PeltaLin.HostExtension.Communication.Common;
using PeltaLin.HostExtension.Objects;

namespace PeltaLin.HostExtension.Communication.Entity
{
    /// <summary>
    /// Login sent RSA-encrypted; SessionKey is the AES key for the rest of the session.
    /// </summary>
    public class LoginRequest
    {
        public byte[] SessionKey;
        public int ClientVersion;
        public string DeviceId;
        public byte Platform;
        public DateTime LoginUtc;
        public string UserName;
        public string Token;
    }

    public class LoginResponse : BaseResponse
    {
        public int UserId;
    }

    public class SyncRequest
    {
        public DateTime TimeStamp;
        public long SyncId;
    }

    public class SyncResponse : BaseResponse
    {
        public List<ActionItem> ActionItems;
        public bool HasMore;
        public DateTime TimeStamp;
        public long LastSyncId;
    }

    public class InitSceneResponse : BaseResponse
    {
        public long ServerBoot;
        public InitSceneResponseModel SceneData;
        public long SyncId;
        public DateTime SceneTime;

        /// <summary>
        /// In cluster mode, the other hosts' changes since the time this host sent.
        /// </summary>
        public ClusterInitModel Cluster;
    }
}
