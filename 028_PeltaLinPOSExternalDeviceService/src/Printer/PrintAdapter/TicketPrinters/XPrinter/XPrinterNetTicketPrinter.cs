/*
 * Sends a print job to an XPrinter ticket printer over TCP and reads four-byte status replies to
 * decide whether it printed. When the printer flags paper out, it waits for the condition to
 * clear, and it resends the job when the printer asks for a reprint. GetPrintData passes the base
 * payload through without change. Print holds the endpoint's lock, connects and queries status. If
 * bit 6 of the fourth byte is set, it polls until HasError clears and a non-zero reply arrives,
 * sends a recovery command, waits for the ready bits and issues two follow-up queries. It then
 * writes the payload and reads replies until an all-zero reply ends the wait.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.EscPos.XPrinter;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.TicketPrinters.XPrinter
{
    internal class XPrinterNetTicketPrinter : NetTicketPrinter
    {
        
        /// <summary>
        /// Copies the base payload into a new array without adding any framing commands around it.
        /// </summary>
        protected override byte[] GetPrintData(PrintTask printTask)
        {
            List<byte> bytes = new List<byte>();
            bytes.AddRange(base.GetPrintData(printTask));
            return bytes.ToArray();
        }

        public override bool Print(PrintTask printTask, out string msg)
        {
            msg = "";
            object syncState = null;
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

                            if (data == null)
                                return success;
                            var bytes = new XPrinterEscPosQueryPrinterStatus().GetBytes();
                            NetPrinterHepler.WriteRaw(socket, bytes, 10000);

                            var x = new byte[4];
                            NetPrinterHepler.ReadRaw(socket, x, 10000);
                            // Each pass writes the job once. The loop repeats through continue
                            // only when reprint is set, otherwise it breaks with success as left
                            // by the reply loop. On a repeat pass the paper check uses the last
                            // reply received, not a fresh status query.
                            while (true)
                            {
                                if ((x[3] >> 6 & 1) == 1) //纸尽
                                {
                                    // Keeps reading, with a timeout argument of 0, while HasError
                                    // reports a fault or the reply is all zeros. A failed read
                                    // ends this wait only if the socket reports itself
                                    // disconnected; otherwise the loop tries another read.
                                    while (HasError(x) || x.SequenceEqual(new byte[4]))
                                    {
                                        try
                                        {
                                            x = new byte[4];
                                            NetPrinterHepler.ReadRaw(socket, x, 0);
                                        }
                                        catch
                                        {
                                            if (!socket.Connected)
                                            {
                                                break;
                                            }
                                        }
                                    }
                                    //恢复联机状态，清除缓冲区打印缓冲区数据
                                    NetPrinterHepler.WriteRaw(socket, new byte[] { 0x1B, 0x41 }, 10000);
                                    // Reads until bit 6 of the fourth byte is clear and bit 5 is
                                    // set. For example, 0x20 exits, while 0x60 or 0x00 keeps the
                                    // loop reading.
                                    while (true)
                                    {
                                        NetPrinterHepler.ReadRaw(socket, x, 0);
                                        if ((x[3] >> 6 & 1) == 0)
                                        {
                                            if ((x[3] >> 5 & 1) == 1)
                                            {
                                                break;
                                            }
                                        }
                                    }
                                    //查询打印机打印
                                    NetPrinterHepler.WriteRaw(socket, new byte[] { 0x10, 0x06, 0x07, 0x08, 0x4 }, 10000);
                                    // Both query replies are read into x and not inspected; x is
                                    // replaced after the job is written.
                                    NetPrinterHepler.ReadRaw(socket, x, 0);

                                    //查询当前打印机是否支持
                                    NetPrinterHepler.WriteRaw(socket, new byte[] { 0x10, 0x06, 0x07, 0x08, 0x8 }, 10000);
                                    NetPrinterHepler.ReadRaw(socket, x, 0);
                                }


                                NetPrinterHepler.WriteRaw(socket, data, 10000);
                                x = new byte[4];
                                NetPrinterHepler.ReadRaw(socket, x, 10000);

                                bool reprint = false;
                                // An all-zero reply ends this loop. When bit 6 of the third byte
                                // is set, a fresh reply is read before bit 5 is tested. Bit 5
                                // clear marks success, and bit 5 set requests a reprint. For
                                // example, 0x40 triggers a reread, 0x00 succeeds and 0x20 resends
                                // the job.
                                while (!x.SequenceEqual(new byte[4]))
                                {
                                    if ((x[2] >> 6 & 1) == 1)
                                    {
                                        x = new byte[4];
                                        NetPrinterHepler.ReadRaw(socket, x, 10000);
                                    }
                                    if ((x[2] >> 5 & 1) == 0)
                                    {
                                        success = true;
                                        x = new byte[4];


                                        // When no bytes are waiting, x stays all zeros, so the
                                        // loop condition stops the wait right after success.
                                        if (socket.Available > 0)
                                            NetPrinterHepler.ReadRaw(socket, x, 10000);
                                    }
                                    else
                                    {
                                        reprint = true;
                                        break;
                                    }
                                }
                                if (reprint)
                                    continue;
                                break;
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
                        // Exceptions from anywhere in the exchange, including the paper-out wait,
                        // are returned in msg as full text and logged. Success keeps whatever
                        // value it had at that point.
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

        /// <summary>
        /// Reports a fault when any one of these is set: bit 5 of byte 0; bit 5 or bit 6 of byte 1;
        /// or, within byte 2, both bits 2 and 3, or both bits 0 and 1. For example, 0x0C in byte 2
        /// is an error, but 0x04 alone is not. The array must hold at least three bytes.
        /// </summary>
        private bool HasError(byte[] asb)
        {
            if ((asb[0] >> 5 & 1) == 1)
            {
                return true;
            }
            if ((asb[1] >> 5 & 1) == 1)
            {
                return true;
            }
            if ((asb[1] >> 6 & 1) == 1)
            {
                return true;
            }
            if ((asb[2] >> 2 & 1) == 1 && (asb[2] >> 3 & 1) == 1)
            {
                return true;
            }
            if ((asb[2] >> 1 & 1) == 1 && (asb[2] & 1) == 1)
            {
                return true;
            }
            return false;
        }
    }
}
