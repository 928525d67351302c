/*
 * TCP port of the DNS service, 53.
 */
namespace PeltaLin.Infrastructure.Net.DomainNameSystem.Enums
{
    public enum TcpServices : short
    {
        Domain = 53
    }
}
