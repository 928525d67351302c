using System.Net.Sockets;
using PeltaLin.HostExtension.Communication.Common;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.HostExtension.Objects;

namespace PeltaLin.HostExtension.Communication
{
    /// <summary>
    /// What the server logic asks of the host for actions and initial state.
    /// </summary>
    public interface IHostEventCallback
    {
        ActionResponse OnExtensionAction(ActionItem actionItem, SocketAsyncEventArgs e);

        InitSceneResponseModel OnExtensionInitScene(int platform, int clientVersion, string deviceId, SocketAsyncEventArgs e);
    }
}
