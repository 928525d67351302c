/*
 * Blocking socket helpers for network printers; timeouts are in milliseconds, 10000 by default.
 */
using System;
using System.Net.Sockets;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters
{
    public class NetPrinterHepler
    {

        internal static void WriteRaw(Socket socket, byte[] bytes, int timeout = 10000)
        {
            if (bytes == null || bytes.Length == 0)
                return;

            // A null or empty buffer returns before any timeout is set or any byte is sent.
            socket.SendTimeout = timeout;
            socket.Send(bytes);
        }

        internal static void ReadRaw(Socket socket, byte[] bytes, int timeout = 10000)
        {
            if (bytes == null)
                return;

            socket.ReceiveTimeout = timeout;
            socket.Receive(bytes);
            // The received bytes are echoed to the console as dash-separated hex.
            Console.WriteLine(BitConverter.ToString(bytes));
        }
    }
}
