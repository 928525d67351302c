using System;

namespace PosTouch
{
    /// <summary>
    /// The request the notification socket (SycSocket) sends as JSON: the method to call on the
    /// notification server, the client platform and version, and the store parameter.
    /// </summary>
    [Serializable]
    class InvocationRequest
    {
        public string method { get; set; }

        public string platform { get; set; }

        public string version { get; set; }

        public Store parameter { get; set; }
    }

    /// <summary>
    /// The store the notification request is made for: its account, password and the time from
    /// which notifications are wanted.
    /// </summary>
    [Serializable]
    class Store
    {
        public Store() { }

        public Store(string account, string password, DateTime datetime)
        {
            this.account = account;
            this.password = password;
            this.datetime = datetime;
        }

        public string account { get; set; }

        public string password { get; set; }

        public DateTime datetime { get; set; }
    }

    /// <summary>
    /// The notification server's answer, read from the socket's JSON body.
    /// </summary>
    [Serializable]
    class InvocationResponse
    {
    }
}
