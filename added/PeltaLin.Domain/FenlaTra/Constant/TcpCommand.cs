namespace FenlaTra.Constant
{
    /// <summary>
    /// Commands of the push link between the till and the sync centre's notify server (the packet
    /// header's Command). The numbers are this client's own: no notify server is at hand to read them
    /// from, so both ends of a link built here use these.
    /// </summary>
    public enum TcpCommand
    {
        HEARTBEAT_REQUEST = 1,
        HEARTBEAT_RESPONSE = 2,
        MANUAL_AUTH_REQUEST = 3,
        MANUAL_AUTH_RESPONSE = 4,
        SYNC_RESPONSE = 6,
        PAGE_SYNC_REQUEST = 7,
        PAGE_SYNC_RESPONSE = 8,
        NEW_NOTIFY = 9,
        ERROR_NOTIFY = 10,
        POPUP_WINDOW_NOTIFY = 11,
        CMD_SYNC_MSG_STAMP_REQUEST = 12
    }

    /// <summary>
    /// How the till signs in to the notify server: with the account's access token or its password.
    /// </summary>
    public enum LoginMode
    {
        POS_MODE = 0,
        TokenLogin = 1,
        PwdLogin = 2
    }

    /// <summary>
    /// States of the push link reported to its owner. The link names them as it sees them (the
    /// connection accepted, sign-in succeeded or refused); the sync manager names the same states by
    /// what it does next (note the server it connects to, send its stamps, sign in again).
    /// </summary>
    public enum SocketStatusEnum
    {
        /// <summary>Connected; the data is the server's IPEndPoint.</summary>
        AccessSuccess = 1,
        CLIENT_STATUS_CONNECTING = AccessSuccess,

        ManualAuthSucceed = 2,
        CLIENT_STATUS_CONNECTED = ManualAuthSucceed,

        ManualAuthFailed = 3,
        CLIENT_STATUS_REQUIRE_LOGIN = ManualAuthFailed
    }

    /// <summary>
    /// Client kinds a pushed message is meant for (NotifyMessage.ClientType, as flags).
    /// </summary>
    public enum PlatformEnum : long
    {
        PC_TOUCH = 1
    }
}
