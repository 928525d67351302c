/*
 * Dispatches a TcpSession to whatever handles it.
 */
namespace PeltaLin.Infrastructure.Net.Sockets
{
    public interface ISessionRouter
    {
        void Dispatch(TcpSession session);
    }
}
