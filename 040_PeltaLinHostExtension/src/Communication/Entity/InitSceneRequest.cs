/*
 * Sync cursor sent after login, filled from the client's last scene or sync reply.
 */
using System;

namespace PeltaLin.HostExtension.Communication.Entity
{
    public partial class InitSceneRequest
    {
        public DateTime BaseTimeStamp; //客户端已有数据的最新时间戳
        public long BaseSyncId; //客户端已有数据的最新SyncId
        public long ServerBoot;
    }
}
