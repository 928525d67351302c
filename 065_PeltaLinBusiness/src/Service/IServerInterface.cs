/*
 * Lets services read the HTTP port and running state, and start or stop the HTTP server, without
 * depending on the object that hosts it.
 */
namespace PeltaLin.Business.Service
{
    /// <summary>
    /// 服务管理对象对外接口
    /// </summary>
    public interface IServerInterface
    {
        int HttpPort { get; }
        bool IsHttpStarted { get; }

        void StartHttp(int port);
        void StopHttp();
    }
}
