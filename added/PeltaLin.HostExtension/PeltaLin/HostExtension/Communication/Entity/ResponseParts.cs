using PeltaLin.HostExtension.Objects;

namespace PeltaLin.HostExtension.Communication.Entity
{
    public partial class BaseResponse
    {
        /// <summary>
        /// For a reply the cloud host sends back for a request this host passed on: the uid of
        /// the BlockData that recorded the request.
        /// </summary>
        public long RequestId;
    }

    public partial class BaseRequest
    {
        /// <summary>
        /// The terminal a request passed on through the cloud host is meant for.
        /// </summary>
        public string ToDeviceId;

        /// <summary>
        /// 0 a plain request, 1 a request passed on for a terminal (answered in reverse), 2 a
        /// broadcast to the other hosts.
        /// </summary>
        public int ReqType;
    }

    public partial class InitSceneRequest
    {
        /// <summary>
        /// In cluster mode, this host's changes since the last cluster sync.
        /// </summary>
        public ClusterInitModel Cluster;
    }
}

namespace PeltaLin.HostExtension.Communication.Entity
{
    public partial class ActionRequest
    {
        /// <summary>
        /// The sequence of the request on the terminal's connection.
        /// </summary>
        public int Sequence { get; set; }
    }
}
