using System.Net.Sockets;

namespace FenlaTra.Tcp
{
    /// <summary>
    /// Handlers the host server calls for each decoded request packet.
    /// </summary>
    public interface ISocketHandler
    {
        bool LoginHandler(ref TcpHeader tcpHeader, byte[] body, SocketAsyncEventArgs e);

        bool ActionHandler(ref TcpHeader tcpHeader, byte[] body, SocketAsyncEventArgs e);

        bool InitSceneHandler(ref TcpHeader tcpHeader, byte[] body, SocketAsyncEventArgs e);

        bool SyncHandler(ref TcpHeader tcpHeader, byte[] body, SocketAsyncEventArgs e);

        void UserLeaveHandler(int userId, bool bLastLink);
    }
}
