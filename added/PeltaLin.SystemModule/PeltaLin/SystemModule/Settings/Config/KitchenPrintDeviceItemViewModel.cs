/*
 * Wraps one kitchen printer for the settings list, exposing its name and address, probing
 * reachability and saving changes. Refresh sets IsConnect, which raises a change notice for bound
 * views. The probe runs synchronously, so each call can hold the calling thread for up to the 100
 * ms timeout. UpdatePrinter writes the wrapped UserPrinter through the repository.
 */
using System;
using System.Net.Sockets;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;

namespace PeltaLin.SystemModule.Settings.Config
{
    /// <summary>
    /// One kitchen printer of the kitchen print list: Refresh checks whether its network address
    /// answers on the printer port (9100, 100 ms), UpdatePrinter saves the printer.
    /// </summary>
    public class KitchenPrintDeviceItemViewModel : Bindable
    {
        private const int PrinterPort = 9100;
        private const int ConnectTimeoutMilliseconds = 100;
        /// <summary>
        /// Backing field; only Refresh sets it, through the private setter.
        /// </summary>
        private bool isConnect;

        public KitchenPrintDeviceItemViewModel(UserPrinter printer)
        {
            Printer = printer;
        }

        public UserPrinter Printer { get; private set; }

        public string Name => Printer?.Name;

        public string Address => Printer?.Address;

        public bool IsConnect
        {
            get { return isConnect; }
            private set { isConnect = value; RaiseNotifyPropertyChanged("IsConnect"); }
        }

        public void Refresh()
        {
            // An empty or non-IP address gives false without opening a socket.
            IsConnect = !string.IsNullOrEmpty(Address) && PosTouch.StringHelper.IsIPAddress(Address) && CanConnect(Address);
        }

        public bool UpdatePrinter()
        {
            // With no printer there is nothing to save, and this is reported as false.
            if (Printer == null)
            {
                return false;
            }
            return ObjectsContainer.GetObject<IUserPrinterRepository>().Update(Printer);
        }

        private static bool CanConnect(string address)
        {
            try
            {
                using (var client = new TcpClient())
                {
                    var result = client.BeginConnect(address, PrinterPort, null, null);
                    // A timed-out wait gives false; Connected is checked as well because the wait
                    // can also end on a failed attempt.
                    bool connected = result.AsyncWaitHandle.WaitOne(ConnectTimeoutMilliseconds) && client.Connected;
                    if (connected)
                    {
                        // EndConnect completes the async call only when it succeeded; disposing
                        // the client ends any pending attempt.
                        client.EndConnect(result);
                    }
                    return connected;
                }
            }
            catch (Exception ex)
            {
                // Any socket or address error is logged at debug level and counted as not
                // connected.
                LoggerFactory.GetLogger().DebugAsync("厨房打印机连接检测失败：" + address, ex);
                return false;
            }
        }
    }
}
