/*
 * Sends a print job to an HPRT ticket printer over TCP. It checks a one-byte status reply before
 * printing and decides success from the first seven bytes of a reply read after the job.
 * GetPrintData wraps the base printer's payload between a status-detection command and an end
 * command. Print holds a lock object obtained for the printer's address and port while it
 * connects, queries status, writes the payload and reads the reply. Failures are reported through
 * msg and the logger rather than thrown from inside the exchange.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.EscPos.HPRT;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.TicketPrinters.HPRT
{
    public class HPRTNetTicketPrinter : NetTicketPrinter
    {
        
        /// <summary>
        /// Builds the frame in a fixed order: the status-detection setup first, then the base
        /// class's payload for the task, then the end command.
        /// </summary>
        protected override byte[] GetPrintData(PrintTask printTask)
        {
            List<byte> bytes = new List<byte>();
            bytes.AddRange(new EscPosPrintSetStatusDetection().GetBytes());
            bytes.AddRange(base.GetPrintData(printTask));
            bytes.AddRange(new EscPosPrintEnd().GetBytes());
            return bytes.ToArray();
        }

        public override bool Print(PrintTask printTask, out string msg)
        {
            msg = "";
            object syncState = null;
            // The lock object is obtained for this address and port, so Print calls that receive
            // the same object run one after another rather than interleaving on the printer.
            syncState = NetPrinterHepler.GetPrinterSyncState(this.Address, this.Port);
            lock (syncState)
            {
                bool success = false;

                using (var socket = NetPrinterHepler.ConnectTo(this.Address, this.Port))
                {
                    try
                    {
                        if (socket.Connected)
                        {
                            var data = this.GetPrintData(printTask);

                            // A null payload returns false with an empty msg, and the finally
                            // block still closes the socket.
                            if (data == null)
                                return success;
                            var bytes = new EscPosQueryPrinterStatus().GetBytes();
                            NetPrinterHepler.WriteRaw(socket, bytes, 10000);

                            var x = new byte[1];
                            NetPrinterHepler.ReadRaw(socket, x, 10000);
                            byte x1 = x[0];

                            // Printing proceeds only when the bits with values 4, 8, 32 and 64 are
                            // all clear in the status byte. For example, 0x12 (bits 2 and 16)
                            // passes, while 0x0C fails and leaves success false with an empty msg.
                            if ((x1 & 4) == 0 &&
                                (x1 & 8) == 0 &&
                                (x1 & 32) == 0 &&
                                (x1 & 64) == 0)
                            {
                                NetPrinterHepler.WriteRaw(socket, data, 10000);

                                // A ten-byte buffer receives the reply, but only its first seven
                                // bytes are compared with the expected sequence. Any mismatch
                                // leaves success false.
                                x = new byte[10];
                                NetPrinterHepler.ReadRaw(socket, x, 10000);

                                var y = new byte[7];
                                Array.Copy(x, 0, y, 0, 7);
                                var asd = new byte[7] { 0x37, 0x22, 0x31, 0x32, 0x33, 0x34, 0x0 };
                                if (y.SequenceEqual(asd))
                                {
                                    success = true;
                                }
                            }
                        }
                        else
                        {
                            msg = $"网络打印出错！连接失败，tcp://{Address}:{Port}！";
                            LoggerFactory.GetLogger().ErrorAsync(msg);
                            success = false;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any exception raised during the exchange is returned in msg as its full
                        // text and logged, and success stays false.
                        msg = ex?.ToString();
                        LoggerFactory.GetLogger().ErrorAsync("网络打印出错啦！", ex);
                    }
                    finally
                    {
                        socket.Close();
                    }
                }

                return success;
            }
        }
    }
}
