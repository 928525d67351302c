/*
 * The header's top bit: clear for a query, set for a response.
 */
using System;
namespace PeltaLin.Infrastructure.Net.DomainNameSystem.Enums
{
    [Flags]
    public enum QueryResponse : ushort
    {
        Query = 0x0000,
        Response = 0x8000
    }
}
