using PeltaLin.Infrastructure.Net.DomainNameSystem.Enums;
using System.IO;
namespace PeltaLin.Infrastructure.Net.DomainNameSystem.Records
{
    /// <summary>
    /// Defines a resource record for DNS queries.
    /// </summary>
    public interface IDnsRecord
    {
        /// <summary>
        /// Gets the header information for a specific dns resource record.
        /// </summary>
        RecordHeader DnsHeader { get; }
        /// <summary>
        /// Gets the answer or payload information parsed from a packet.
        /// </summary>
        string Answer { get; }
        /// <summary>
        /// Gets the packet error message generated (if any).
        /// </summary>
        string ErrorMsg { get; }
        /// <summary>
        /// Parses a DNS response packet sent by a DNS server.
        /// </summary>
        /// <param name="ms">The packet (raw byte array) is contained here.<br />This also contains the method output parameter (buffer position). <br />Alias: To be called before Encoded Name.</param>
        void ParseRecord(ref MemoryStream ms);
        /// <summary>
        /// Returns the currently parsed 'value' in a form appropriate for the record being parsed.
        /// <br />i.e. CNAME/MX/SRV/NS/PTR would return the DNS server name requested.
        /// </summary>
        string ToString();
        /// <summary>
        /// Returns the record as bytes, the binary counterpart to the text given by Answer and
        /// ToString. ParseRecord works the other way, reading from the shared stream and moving its
        /// position.
        /// </summary>
        byte[] GetMessageBytes();
    }
}
