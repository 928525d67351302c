using PeltaLin.Infrastructure.Net.DomainNameSystem.Query;
namespace PeltaLin.Infrastructure.Net.DomainNameSystem.Security
{
    /// <summary>
    /// Defines a security layer wrapper for DNS packets.
    /// </summary>
    public interface IMessageSecurityProvider
    {
        /// <summary>
        /// Secures a DNS packet before delivery.
        /// </summary>
        DnsQueryRequest SecureMessage(DnsQueryRequest dnsQueryRequest);
    }
}
