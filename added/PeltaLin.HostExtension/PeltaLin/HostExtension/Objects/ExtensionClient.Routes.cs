using System.Collections.Generic;
using PeltaLin.HostExtension.Common;
using PeltaLin.HostExtension.Communication.Common;
using PeltaLin.HostExtension.Communication.Entity;

namespace PeltaLin.HostExtension.Objects
{
    /// <summary>
    /// The terminal's routes to the host and its forwarded requests, over the built client (HostClient).
    /// </summary>
    public partial class ExtensionClient
    {
        /// <summary>
        /// Passes a request of this terminal's own service to the host (a ForHostDto of the host-url kind, whose
        /// request is the forwarded body).
        /// </summary>
        public bool SendForwardRequest(ForwardRequest request, out string msg)
        {
            if (Client == null)
            {
                msg = "连接尚未初始化！";
                return false;
            }
            var dto = new ForHostDto
            {
                uid = request.RequestId,
                mode = 1,
                notifyType = NotifyType.HOST_URL,
                request = request.Body
            };
            return Client.SendForHostRequest(dto, out msg);
        }

        /// <summary>
        /// The servers the terminal can reach the host by.
        /// </summary>
        public IEnumerable<ServerRoute> GetRoutes()
        {
            if (Client == null)
            {
                return new List<ServerRoute>();
            }
            return Client.GetServerRoutes();
        }

        /// <summary>
        /// Connects through the chosen server.
        /// </summary>
        public bool SetRoute(ServerRoute serverRoute, out string msg)
        {
            if (Client == null)
            {
                msg = "连接尚未初始化！";
                return false;
            }
            if (serverRoute == null)
            {
                msg = "请选择主机线路！";
                return false;
            }
            return Client.SelectServer(serverRoute, out msg);
        }

        /// <summary>
        /// Takes the host's connection mode (online / offline) the host announced: it is stored as the terminal's
        /// connection-mode setting, which the client reads.
        /// </summary>
        public void SetRoute(string connMode)
        {
            new ClientConnModeTool().UpdateConnMode(userId, connMode);
        }
    }
}
