/*
 * Combinable DNS header flag bits, all lying inside NsFlagMask.
 */
using System;
namespace PeltaLin.Infrastructure.Net.DomainNameSystem.Enums
{
    [Flags]
    public enum NsFlags : ushort
    {
        AA = 0x400,
        TC = 0x200,
        RD = 0x100,
        RA = 0x80,
        AD = 0x20,
        CD = 0x10
    }
}
