/*
 * DNS class codes as byte values, where 0x01 is the Internet class.
 */
namespace PeltaLin.Infrastructure.Net.DomainNameSystem.Enums
{
    public enum NsClass : byte
    {
        INVALID = 0x00,
        INET = 0x01,
        CHAOS = 0x03,
        HS = 0x04,
        NONE = 0xFE,
        ANY = 0xFF,
    }
}
