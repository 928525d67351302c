/*
 * Carries the host IP string sent in a host broadcast message.
 */
namespace PeltaLin.Domain.Objects
{
    public class HostBroadcastContent
    {
        /// <summary>
        /// 主机IP
        /// </summary>
        public string Ip { get; set; }
    }
}
