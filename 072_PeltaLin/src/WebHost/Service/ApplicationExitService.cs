/*
 * Exposes the host's exit callback as a remote method, so a remote caller can trigger the
 * application's exit action.
 */
using System;
using PeltaLin.Business.Service;
using PeltaLin.Comm.Remote;

namespace PeltaLin.WebHost.Service
{
    /// <summary> 应用退出服务 </summary>
    internal class ApplicationExitService : RemoteService
    {
        public const string ServiceName = "ApplicationExitService";
        
        private Action exitAction;
        public ApplicationExitService(Action exitAction) : base(ServiceName)
        {
            this.exitAction = exitAction;
        }
        
        [RemoteMethod]
        public void DoExit()
        {
            // A null callback makes the call do nothing.
            if (exitAction != null)
                exitAction.Invoke();
        }
    }
}
