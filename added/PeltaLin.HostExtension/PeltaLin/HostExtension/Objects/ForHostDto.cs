namespace PeltaLin.HostExtension.Objects
{
    /// <summary>
    /// A request passed between the cloud host and this host (mode 1 request, 2 response): the
    /// notify and action types say what to do, request and response carry JSON.
    /// </summary>
    public class ForHostDto
    {
        public long uid { get; set; }

        public int mode { get; set; }

        public int notifyType { get; set; }

        public int actionType { get; set; }

        public string request { get; set; }

        public string response { get; set; }
    }
}
