/*
 * Fans one print task out to every configured parallel and serial port at once and reports success
 * if any port printed. Subclasses supply the concrete ParallelPrinter and SerialPrinter. Print
 * builds one printer per port, gives it a single-port settings object and its own copy of the
 * task, and queues the attempt on a MultiThreadExecutor, then blocks until all attempts finish.
 * GetPrintAdapterId encodes the same two port lists into one string, so two adapters of the same
 * type with the same ports get the same ID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PeltaLin.Infrastructure.Data.Log;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters
{
    public abstract class AutoSerialParallelPrinter : BasePrinter, IPrintAdapter
    {
        public AutoSerialParallelPrinter(PrintAdapterType adapterType) : base(adapterType) { }

        protected abstract ParallelPrinter CreateParallelPrinter();
        protected abstract SerialPrinter CreateSerialPrinter();

        /// <summary>
        /// ParallelPorts and SerialPorts may be null, which both GetPrintAdapterId and Print treat
        /// like an empty list; the setters are reachable only from inside the assembly.
        /// </summary>
        public IEnumerable<SerialPortPrinterAddress> ParallelPorts { get; internal set; }
        public IEnumerable<SerialPortPrinterAddress> SerialPorts { get; internal set; }

        public override string GetPrintAdapterId()
        {
            var sb = new StringBuilder();
            sb.Append(this.GetType().Name);
            sb.Append('&');
            if (ParallelPorts != null)
            {
                // The flag suppresses the separator before the first name only.
                var yes = true;
                foreach (var parallelPort in ParallelPorts)
                {
                    if (yes)
                    {
                        yes = false;
                    }
                    else
                    {
                        sb.Append('*');
                    }
                    sb.Append(parallelPort.PortName);
                }
            }
            sb.Append('&');
            if (SerialPorts != null)
            {
                var yes = true;
                foreach (var serialPort in SerialPorts)
                {
                    if (yes)
                    {
                        yes = false;
                    }
                    else
                    {
                        sb.Append('*');
                    }
                    sb.Append(serialPort.PortName);
                    // 9600 is left implicit, so a port at that rate yields the same ID text as its
                    // bare name.
                    if (serialPort.BaudRate != 9600)
                    {
                        sb.Append('@');
                        sb.Append(serialPort.BaudRate);
                    }
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Accepts every action; whether a port can actually print is only found out when Print
        /// runs.
        /// </summary>
        public bool Premise(PrintAction printAction)
        {
            return true;
        }

        public bool Print(IPrintTaskQueue queue, PrintTask printTask, out string msg)
        {
            // At most 8 ports print in parallel; with more ports, the extra attempts wait for a
            // free worker.
            var executor = new MultiThreadExecutor(8);

            var success = false;
            string lastError = null;

            if (ParallelPorts != null)
            {
                foreach (var parallelPort in ParallelPorts)
                {
                    executor.Push(() =>
                    {
                        try
                        {
                            // Each attempt gets a fresh printer whose settings list only this
                            // port.
                            var printer = CreateParallelPrinter();
                            printer.DeviceId = parallelPort.PortName;

                            printer.Settings = new PrintAdapterSettings
                            {
                                ParallelPrinters = new List<SerialPortPrinterAddress> { parallelPort }
                            };

                            // The task is copied via AssignDataTo, so each port works on its own
                            // PrintTask rather than the shared one.
                            var pTask = new PrintTask();
                            printTask.AssignDataTo(pTask);

                            // One success on any port makes the whole call succeed; a failure only
                            // records its message, and whichever failure writes last is what
                            // remains.
                            if (printer.Print(queue, pTask, out var str))
                            {
                                success = true;
                            }
                            else
                            {
                                lastError = str;
                            }
                        }
                        catch (Exception ee)
                        {
                            // An exception counts as that port's failure and does not stop the
                            // other ports.
                            lastError = ee.Message;
                        }
                    });
                }
            }
            if (SerialPorts != null)
            {
                foreach (var serialPort in SerialPorts)
                {
                    executor.Push(() =>
                    {
                        try
                        {
                            var printer = CreateSerialPrinter();
                            printer.DeviceId = serialPort.PortName;
                            printer.BaudRate = serialPort.BaudRate;

                            printer.Settings = new PrintAdapterSettings
                            {
                                ParallelPrinters = new List<SerialPortPrinterAddress> { serialPort }
                            };

                            var pTask = new PrintTask();
                            printTask.AssignDataTo(pTask);

                            if (printer.Print(queue, pTask, out var str))
                            {
                                success = true;
                            }
                            else
                            {
                                lastError = str;
                            }
                        }
                        catch (Exception ee)
                        {
                            lastError = ee.Message;
                        }
                    });
                }
            }
            // Blocks until every queued attempt has run; with no ports configured it returns at
            // once, and the call then fails with a null message.
            executor.ExecuteForFinished();
            if (success)
            {
                msg = null;
            }
            else
            {
                msg = lastError;
            }
            return success;
        }
    }
}
