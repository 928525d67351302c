/*
 * Serializes an ExtensionRegisterResponseModel to JSON and sends it as one UTF-8 UDP broadcast
 * datagram to the client port and then to the server port. Send failures are logged, not thrown.
 * The model describes a host (key data, user id, device id, IP list, port, host flag) and holds
 * the other cluster members as nested models of the same type.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using PeltaLin.HostExtension.Common;

namespace PeltaLin.HostExtension.Communication.Host
{
    /// <summary>
    /// 服务端广播类
    /// </summary>
    public static class ServerBroadcast
    {
        /// <summary>
        /// 广播发送服务端信息
        /// </summary>
        public static void SendServerInfo(ExtensionRegisterResponseModel responseModel)
        {
            // Serialization happens before the try block, so an exception thrown here reaches the
            // caller instead of being logged.
            string body = JsonHelper.ToJson(responseModel);
            // 广播目标（服务端广播端口）
            try
            {
                byte[] broadcastData = Encoding.UTF8.GetBytes(body);
                // 创建 UDP 客户端并设置为广播模式
                UdpClient udpClient = new UdpClient(new IPEndPoint(IPAddress.Any, 0));
                // IPAddress.Broadcast is the limited broadcast address, so the datagram reaches
                // only the local network segment.
                IPEndPoint broadcastEndPoint = new IPEndPoint(IPAddress.Broadcast, ServerConstant.UDP_BROADCAST_PORT_CLIENT);
                udpClient.Send(broadcastData, broadcastData.Length, broadcastEndPoint);

                // The same bytes go to the server port. If the first Send throws, this one is not
                // attempted.
                broadcastEndPoint = new IPEndPoint(IPAddress.Broadcast, ServerConstant.UDP_BROADCAST_PORT_SERVER);
                udpClient.Send(broadcastData, broadcastData.Length, broadcastEndPoint);

                udpClient.Close();
                LoggerFactory.GetLogger().Info(string.Format("主机广播发送成功, body:{0}", body));
            }
            catch (Exception ex)
            {
                // The error log includes the body that was being sent.
                LoggerFactory.GetLogger().Error(string.Format("主机广播发送失败, body:{0}", body), ex);
            }
        }
    }

    /// <summary>
    /// Describes a host for broadcast registration. Clusters starts as an empty list, so it is
    /// non-null unless a caller replaces it.
    /// </summary>
    public class ExtensionRegisterResponseModel
    {
        /// <summary>
        /// 通信密钥
        /// </summary>
        public string Keydata { get; set; }
        /// <summary>
        /// 主机UserId
        /// </summary>
        public int HostUserId { get; set; }

        /// <summary>
        /// 主机DeviceID
        /// </summary>
        public string HostDeviceId{ get; set; }

        /// <summary>
        /// 主机IP地址列表
        /// </summary>
        public string HostIpList { get; set; }

        /// <summary>
        /// 主机端口
        /// </summary>
        public int HostPort { get; set; }

        /// <summary>
        /// 是否是主机
        /// </summary>
        public bool IsHostServer { get; set; }

        /// <summary>
        /// 当前集群中的机器信息
        /// </summary>
        public System.Collections.Generic.List<ExtensionRegisterResponseModel> Clusters { get; set; } = new System.Collections.Generic.List<ExtensionRegisterResponseModel>();
    }
}
