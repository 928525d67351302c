namespace PeltaLin.HostExtension.Communication.Extension
{
    /// <summary>
    /// Connection state changes of the host link; status is a StatusConstant value.
    /// </summary>
    public delegate void StatusUpdateHandler(int status, object data);

    /// <summary>
    /// Replies and pushes from the host: notifyType 1 is the initial scene, 2 synced actions,
    /// 3 the reply to an action request; code -999 means the request timed out.
    /// </summary>
    public delegate void NotifyHandler(int notifyType, int code, object data, object callbackParam);
}
