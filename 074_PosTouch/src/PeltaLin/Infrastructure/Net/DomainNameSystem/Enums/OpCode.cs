/*
 * DNS opcodes already shifted into the header's opcode bits, so OpCodeMask extracts them directly.
 */
using System;
namespace PeltaLin.Infrastructure.Net.DomainNameSystem.Enums
{
    [Flags]
    public enum OpCode : ushort
    {
        QUERY = 0x0000,
        IQUERY = 0x0800,
        STATUS = 0x1000
    }
}
