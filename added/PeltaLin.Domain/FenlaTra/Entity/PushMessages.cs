using System;
using System.Collections.Generic;
using FenlaTra.Constant;

namespace FenlaTra.Entity
{
    /// <summary>
    /// A notify server the till can connect to.
    /// </summary>
    [Serializable]
    public class ServerInfo
    {
        public string Address { get; set; }
        public int Port { get; set; }
    }

    /// <summary>
    /// The result code of a response (0: done) and its message.
    /// </summary>
    [Serializable]
    public class BaseResp
    {
        public int Code { get; set; }
        public string Message { get; set; }
    }

    /// <summary>
    /// The sign-in the till sends when it connects; the session key encrypts the rest of the link.
    /// </summary>
    [Serializable]
    public class ManualAuthRequest
    {
        public string Username { get; set; }
        public string Password { get; set; }
        public ulong ClientVersion { get; set; }
        public byte Platform { get; set; }
        public DateTime LoginUtc { get; set; }
        public byte[] SessionKey { get; set; }
        public DeviceInfo Device { get; set; }
        public string DeviceNumber { get; set; }
        public LoginMode Mode { get; set; }
    }

    [Serializable]
    public class ManualAuthResponse
    {
        public BaseResp BaseResp { get; set; }
        public int UserId { get; set; }
    }

    /// <summary>
    /// The till's stamps (the last message it has of each type) and the time it last synced, sent once
    /// signed in; a new install has no time.
    /// </summary>
    [Serializable]
    public class InitSyncRequest
    {
        public int UserId { get; set; }
        public List<NotifyStamp> LocalStamp { get; set; }
        public bool NewInstall { get; set; }
        public DateTime OldTimeStamp { get; set; }
    }

    /// <summary>
    /// Asks for the next message after the till's stamps (of one type, or of any with 0).
    /// </summary>
    [Serializable]
    public class SyncRequest
    {
        public int UserId { get; set; }
        public List<NotifyStamp> LocalStamp { get; set; }
        public int SyncMessageType { get; set; }
    }

    /// <summary>
    /// One message, the stamps after it, and the type to ask for next (-1: none waits).
    /// </summary>
    [Serializable]
    public class SyncResponse
    {
        public BaseResp BaseResp { get; set; }
        public NotifyMessage Notify { get; set; }
        public List<NotifyStamp> CurrentStamp { get; set; }
        public int NextMessageType { get; set; }
    }

    /// <summary>
    /// The server's word that a message of a type waits for a user.
    /// </summary>
    [Serializable]
    public class NewNotify
    {
        public int UserId { get; set; }
        public int MessageType { get; set; }
        public DateTime NotifyTime { get; set; }
    }

    [Serializable]
    public class ErrorNotify
    {
        public int UserId { get; set; }
        public int Command { get; set; }
        public int ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
    }

    /// <summary>
    /// A notice the server asks the till to show in a window.
    /// </summary>
    [Serializable]
    public class PopupWindowNotify
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public string Url { get; set; }
    }

    /// <summary>
    /// The machine a till signs in from.
    /// </summary>
    [Serializable]
    public class DeviceInfo
    {
        public string MachineName { get; set; }
        public string OSVersion { get; set; }

        public static DeviceInfo GetCurrentDevice()
        {
            return new DeviceInfo
            {
                MachineName = Environment.MachineName,
                OSVersion = Environment.OSVersion.VersionString
            };
        }
    }
}
