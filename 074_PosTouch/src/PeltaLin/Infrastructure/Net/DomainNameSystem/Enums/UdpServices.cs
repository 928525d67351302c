/*
 * UDP port of the DNS service, 53.
 */
namespace PeltaLin.Infrastructure.Net.DomainNameSystem.Enums
{
    public enum UdpServices : short
    {
        Domain = 53
    }
}
