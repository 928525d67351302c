/*
 * Builds and parses packets whose header holds three big-endian 32-bit integers (total length,
 * command, sequence) followed by an optional body. PackHeader writes the header fields with
 * WriteInt and copies the body in at HeaderLength. UnpackHeader reads the fields back with ReadInt
 * and copies out as much body as both the length field and the array cover.
 */
using System;
using System.Net;
using System.Runtime.InteropServices;

namespace FenlaTra.Tcp
{
    /// <summary>
    /// Packs and unpacks the length-prefixed packets of the host link and of the push link.
    /// </summary>
    public static class TcpPack
    {
        /// <summary>
        /// The body always starts right after the marshalled size of TcpHeader, while the three
        /// header fields are written at offsets 0, 4 and 8.
        /// </summary>
        public static readonly int HeaderLength = Marshal.SizeOf(typeof(TcpHeader));

        public static byte[] PackHeader(FenlaTra.Constant.TcpCommand command, int sequence, byte[] body)
        {
            return PackHeader((int)command, sequence, body);
        }

        public static byte[] PackHeader(int command, int sequence, byte[] body)
        {
            int bodyLength = body == null ? 0 : body.Length;
            byte[] packet = new byte[HeaderLength + bodyLength];
            // The length field counts the header as well: a 20-byte body stores HeaderLength + 20,
            // and a null body stores just HeaderLength.
            WriteInt(packet, 0, HeaderLength + bodyLength);
            WriteInt(packet, 4, command);
            WriteInt(packet, 8, sequence);
            if (bodyLength > 0)
            {
                Buffer.BlockCopy(body, 0, packet, HeaderLength, bodyLength);
            }
            return packet;
        }

        /// <summary>
        /// Returns the body, or null when the packet holds only a header.
        /// </summary>
        public static byte[] UnpackHeader(byte[] packet, out TcpHeader header)
        {
            header = new TcpHeader
            {
                Length = ReadInt(packet, 0),
                Command = ReadInt(packet, 4),
                Sequence = ReadInt(packet, 8)
            };
            // Min keeps a length field larger than the received bytes from reading past the array.
            // A packet no longer than the header yields null, not an empty array.
            int bodyLength = Math.Min(header.Length, packet.Length) - HeaderLength;
            if (bodyLength <= 0)
            {
                return null;
            }
            byte[] body = new byte[bodyLength];
            Buffer.BlockCopy(packet, HeaderLength, body, 0, bodyLength);
            return body;
        }

        private static void WriteInt(byte[] buffer, int offset, int value)
        {
            // GetBytes gives host order, so converting first makes the bytes big-endian on any
            // host; 258 is written as 00 00 01 02.
            byte[] bytes = BitConverter.GetBytes(IPAddress.HostToNetworkOrder(value));
            Buffer.BlockCopy(bytes, 0, buffer, offset, 4);
        }

        private static int ReadInt(byte[] buffer, int offset)
        {
            return IPAddress.NetworkToHostOrder(BitConverter.ToInt32(buffer, offset));
        }
    }
}
