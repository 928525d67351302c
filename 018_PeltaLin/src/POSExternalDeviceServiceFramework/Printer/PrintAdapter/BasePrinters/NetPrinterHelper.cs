/*
 * Raw socket I/O for network printers. SocketBuffer gathers small writes in a fixed-size array and
 * sends them in one call on Flush, before any Read, or when a write would overflow.
 * NetPrinterHepler wraps Socket.Send and Socket.Receive, setting the socket's timeout before each
 * call.
 */
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Net.Sockets;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters
{
    class SocketBuffer : IDisposable
    {
        private Socket socket;
        private byte[] buffer;
        private int count;

        public SocketBuffer(Socket socket, int bufferSize)
        {
            this.socket = socket;
            this.buffer = new byte[bufferSize];
        }

        public void Write(byte[] data)
        {
            if (data == null || data.Length == 0) return;
            // A write that won't fit first flushes what is pending, then sends the new data
            // directly, keeping byte order. For example, with a 16-byte buffer holding 10 bytes,
            // an 8-byte write sends the 10 and then the 8.
            if (data.Length + this.count > this.buffer.Length)
            {
                this.Flush();
                NetPrinterHepler.WriteRaw(this.socket, data);
                return;
            }
            var len = data.Length;
            Array.Copy(data, 0, this.buffer, this.count, len);
            this.count += len;
        }

        /// <summary>
        /// Pending writes are sent first, so the printer has the whole request before the reply is
        /// awaited.
        /// </summary>
        public void Read(byte[] data, int timeout = 10000)
        {
            if (this.count > 0)
            {
                this.Flush();
            }
            NetPrinterHepler.ReadRaw(this.socket, data, timeout);
        }

        public void Flush()
        {
            NetPrinterHepler.WriteRaw(this.socket, this.buffer, 0, this.count);
            this.count = 0;
        }

        public void Dispose()
        {
            this.Flush();
        }
    }


    public class NetPrinterHepler
    {
        internal static void WriteRaw(Socket socket, byte[] bytes, int timeout = 10000)
        {
            if (bytes == null || bytes.Length == 0) return;
            // The timeout is set on the socket itself, so it stays in effect for later sends on
            // that socket.
            socket.SendTimeout = timeout;
            socket.Send(bytes);
        }

        internal static void WriteRaw(Socket socket, byte[] bytes, int index, int length, int timeout = 10000)
        {
            if (bytes == null || bytes.Length == 0) return;
            socket.SendTimeout = timeout;
            socket.Send(bytes, index, length, SocketFlags.None);
        }


        /// <summary>
        /// Receive returns with whatever bytes have arrived, so the array may be only partly
        /// filled. A timeout raises SocketException, which NetPrinter catches for return-state
        /// commands.
        /// </summary>
        internal static void ReadRaw(Socket socket, byte[] bytes, int timeout = 10000)
        {
            if (bytes == null) return;
            socket.ReceiveTimeout = timeout;
            socket.Receive(bytes, SocketFlags.None);
            Console.WriteLine(BitConverter.ToString(bytes));
        }
    }
}
