using PeltaLin.HostExtension.Communication.Common;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.Infrastructure;

namespace PeltaLin.HostExtension.Communication
{
    /// <summary>
    /// What a host that is a member of a store's cluster does beyond serving its terminals: pass
    /// a change on to the cloud host, act as agent for a request the cloud host answers, and send
    /// such answers back. The plain host does none of it; the host service overrides them.
    /// </summary>
    public partial class ServerLogic
    {
        /// <summary>
        /// The connection modes (offline, online, agent sync) set for the user, as the host maps
        /// them.
        /// </summary>
        protected ConnModeTool connModeTool
        {
            get { return ObjectsContainer.GetObject<ConnModeTool>(false); }
        }

        /// <summary>
        /// Passes a successful change of a terminal on to the other hosts, except the listed
        /// devices.
        /// </summary>
        public virtual void HostSyncAction(AsyncUserToken token, ActionResponse resp, int command, params string[] ignoreDeviceSNs)
        {
        }

        /// <summary>
        /// True when requests of the user's terminals are answered by the cloud host.
        /// </summary>
        public virtual bool IsAgentHost(AsyncUserToken token)
        {
            return false;
        }

        /// <summary>
        /// Passes a terminal's request to the cloud host; the plain host has none and answers
        /// with a failure (code 300).
        /// </summary>
        public virtual T AgentHostRequest<T>(AsyncUserToken token, int srcCommand, int srcAction, int srcSequence, long uid, object data, out AsyncUserToken toToken) where T : BaseResponse, new()
        {
            toToken = null;
            return new T { Code = 300, Message = "未连接云主机" };
        }

        /// <summary>
        /// Sends a cloud host's answer back; false when there is no cloud host.
        /// </summary>
        public virtual bool AgentHostResponse(AsyncUserToken token, int command, int sequence, object data)
        {
            return false;
        }
    }
}
