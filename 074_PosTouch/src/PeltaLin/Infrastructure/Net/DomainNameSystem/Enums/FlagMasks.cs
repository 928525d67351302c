/*
 * Masks that split the 16-bit DNS header flags word into the QR bit, opcode, flag bits and rcode.
 */
namespace PeltaLin.Infrastructure.Net.DomainNameSystem.Enums
{
    enum FlagMasks : ushort
    {
        QueryResponseMask = 0x8000,
        OpCodeMask = 0x7800,
        NsFlagMask = 0x07F0,
        RCodeMask = 0x000F
    }
}
