using System.Collections.Generic;
using PeltaLin.HostExtension.Communication.Common;

namespace PeltaLin.HostExtension.Communication.Extension
{
    /// <summary>
    /// The servers (routes) a terminal can reach the host by: the client's server list, the one it is on,
    /// and the choice of another one.
    /// </summary>
    public partial class HostClient
    {
        /// <summary>
        /// The client's servers as routes; the one the client is on is marked selected (and connected while it is).
        /// </summary>
        public List<ServerRoute> GetServerRoutes()
        {
            var routes = new List<ServerRoute>();
            var current = GetOnlineServer();
            foreach (var server in m_ServerList)
            {
                var isCurrent = ReferenceEquals(server, current);
                routes.Add(new ServerRoute
                {
                    DeviceId = server.DeviceId,
                    DeviceName = server.DeviceId,
                    Address = server.Address,
                    IsCluster = server.IsCluster,
                    IsOnline = server.IsOnline,
                    IsConnected = isCurrent && Connected,
                    Selected = isCurrent
                });
            }
            return routes;
        }

        /// <summary>
        /// Connects through the given route: the next connect starts from that server (the one of the same
        /// device, else of the same address), the current connection is closed and a new one begun.
        /// </summary>
        public bool SelectServer(ServerRoute route, out string msg)
        {
            msg = string.Empty;
            var index = -1;
            for (int i = 0; i < m_ServerList.Count; i++)
            {
                var server = m_ServerList[i];
                if (!string.IsNullOrEmpty(route.DeviceId) ? server.DeviceId == route.DeviceId : server.Address == route.Address)
                {
                    index = i;
                    break;
                }
            }
            if (index < 0)
            {
                msg = "未找到该主机线路！";
                return false;
            }
            m_iRightIndex = index;
            CloseClientSocket();
            BeginConnect();
            return true;
        }
    }
}
