/*
 * Contract for trying a connection from a given local address to a remote endpoint, with a
 * millisecond timeout, returning success.
 */
using System.Net;

namespace PosTouch
{
    internal interface IBoundTcpConnector
    {
        /// <summary>
        /// 通过指定本地接口尝试连接远端。
        /// </summary>
        bool TryConnect(IPAddress localAddress, IPEndPoint remoteEndpoint, int timeoutMilliseconds);
    }
}
