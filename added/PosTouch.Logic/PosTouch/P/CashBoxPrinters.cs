/*
 * Sends the ESC/POS cash-drawer pulse to a cash-register printer reached over TCP, USB, a serial
 * port or the LPT1 parallel port, with one IPrinter class per connection. None of these classes
 * prints: Print always returns false, and OpenBox only writes the shared CashBoxCommand.Pulse
 * bytes. On the network, serial and parallel paths, failures are caught and logged as errors, so a
 * failed pulse there does not reach the caller. On the USB path, the write is handed to
 * UsbPrintWorkManager as queued work.
 */
using System;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;

namespace PosTouch.P
{
    // The cash-register printers TagPrinter.DoOpenBox kicks the drawer through, one per
    // connection (held in no part). Each only opens the drawer: the ESC/POS drawer pulse
    // (ESC p 0, 25 ms on, 250 ms off) is sent to the configured device; a missing or unreachable
    // device is logged and skipped.

    /// <summary>网口收银打印机 (drawer only)</summary>
    internal class NetPrinter : IPrinter
    {
        /// <summary>
        /// Every NetPrinter connects to this fixed TCP port; only the address comes from the
        /// constructor.
        /// </summary>
        private const int port = 9100;
        private readonly string address;

        internal NetPrinter(string address)
        {
            this.address = address;
        }

        public bool Print(SubmitAction logWrite = null)
        {
            return false;
        }

        public void OpenBox()
        {
            // A null or empty address means no network drawer is set up, so nothing is sent and
            // nothing is logged.
            if (string.IsNullOrEmpty(address))
                return;
            try
            {
                // The TcpClient constructor connects synchronously, so an unreachable host blocks
                // here until the connect fails and the exception lands in the catch. Both using
                // blocks close the connection right after the five bytes are written.
                using (var client = new TcpClient(address, port))
                using (var stream = client.GetStream())
                {
                    stream.Write(CashBoxCommand.Pulse, 0, CashBoxCommand.Pulse.Length);
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("网口钱箱打开失败：" + ex.Message);
            }
        }
    }

    /// <summary>USB收银打印机 (drawer only)</summary>
    internal class USBPrinter : IPrinter
    {
        private readonly string[] deviceNames;

        internal USBPrinter(string[] deviceNames)
        {
            // A null list is kept as an empty array so OpenBox can enumerate it without a null
            // check. Empty names are skipped there.
            this.deviceNames = deviceNames ?? new string[0];
        }

        public bool Print(SubmitAction logWrite = null)
        {
            return false;
        }

        public void OpenBox()
        {
            foreach (var deviceName in deviceNames.Where(o => !string.IsNullOrEmpty(o)))
            {
                // The pulse is passed as the state argument, and the callback casts it back and
                // writes it to the stream the work manager supplies. One piece of work is queued
                // for each non-empty device name.
                UsbPrintWorkManager.CheckAddWork(false, deviceName, (args, state) =>
                {
                    var data = (byte[])state;
                    args.Stream.Write(data, 0, data.Length);
                }, CashBoxCommand.Pulse);
            }
        }
    }

    /// <summary>串口收银打印机 (drawer only)</summary>
    internal class SerialPrinter : IPrinter
    {
        private readonly string[] ports;

        internal SerialPrinter(string[] ports)
        {
            this.ports = ports ?? new string[0];
        }

        public bool Print(SubmitAction logWrite = null)
        {
            return false;
        }

        public void OpenBox()
        {
            // Configured ports are checked against the port names the system reports now, so an
            // absent port is skipped silently instead of failing in Open.
            var present = SerialPort.GetPortNames();
            foreach (var portName in ports.Where(o => !string.IsNullOrEmpty(o) && present.Contains(o)))
            {
                try
                {
                    // Each port is opened at 9600 baud with no parity, written to and closed in
                    // turn. An error on one port is logged and the loop moves on to the next.
                    using (var sp = new SerialPort(portName, 9600, Parity.None))
                    {
                        sp.Open();
                        sp.Write(CashBoxCommand.Pulse, 0, CashBoxCommand.Pulse.Length);
                        sp.Close();
                    }
                }
                catch (Exception ex)
                {
                    LoggerFactory.GetLogger().ErrorAsync("串口钱箱打开失败：" + ex.Message);
                }
            }
        }
    }

    /// <summary>并口收银打印机 (drawer only, on LPT1)</summary>
    internal class ParallelPrinter : IPrinter
    {
        public bool Print(SubmitAction logWrite = null)
        {
            return false;
        }

        public void OpenBox()
        {
            try
            {
                using (SafeFileHandle handle = CreateFile("LPT1", 0x40000000, 0, IntPtr.Zero, 3, 0, IntPtr.Zero))
                {
                    // If LPT1 cannot be opened, the handle is invalid and the method returns
                    // without logging anything.
                    if (handle.IsInvalid)
                        return;
                    using (var stream = new FileStream(handle, FileAccess.Write))
                    {
                        stream.Write(CashBoxCommand.Pulse, 0, CashBoxCommand.Pulse.Length);
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("并口钱箱打开失败：" + ex.Message);
            }
        }

        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        private static extern SafeFileHandle CreateFile(string fileName, uint desiredAccess, uint shareMode, IntPtr securityAttributes, uint creationDisposition, uint flagsAndAttributes, IntPtr templateFile);
    }

    internal static class CashBoxCommand
    {
        /// <summary>ESC p 0 t1 t2: pulse drawer pin 2 for 25 ms, then 250 ms off.</summary>
        internal static readonly byte[] Pulse = { 0x1B, 0x70, 0x00, 0x19, 0xFA };
    }
}
