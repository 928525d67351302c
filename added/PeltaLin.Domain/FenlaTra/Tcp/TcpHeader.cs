using System.Runtime.InteropServices;

namespace FenlaTra.Tcp
{
    /// <summary>
    /// Fixed packet header; Length is the whole packet (header and body) in network byte order on
    /// the wire, Command and Sequence follow it the same way.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TcpHeader
    {
        public int Length;
        public int Command;
        public int Sequence;
    }
}
