using System;

namespace PeltaLin.Infrastructure.Net.Sockets
{
    /// <summary>
    /// Routes every session to one handler.
    /// </summary>
    public class ActionRouter : ISessionRouter
    {
        private readonly Action<TcpSession> action;

        public ActionRouter(Action<TcpSession> action)
        {
            this.action = action;
        }

        public void Dispatch(TcpSession session)
        {
            action(session);
        }
    }
}
