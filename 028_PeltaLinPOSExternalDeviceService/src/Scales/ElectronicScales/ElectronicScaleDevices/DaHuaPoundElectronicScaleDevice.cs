/*
 * Polls a DaHua pound scale over a serial port with a query and reply every 250 ms. Each tick
 * writes "Q", reads whatever text is already buffered, and parses replies of the form
 * "<code>+<weight>kg". The two-letter code sets the net and stable flags. RestWeight writes "T"
 * and SetNetWeight writes "P" on the same port. The port is static and the timer belongs to each
 * instance.
 */
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.IO.Ports;
using System.Timers;

namespace PeltaLin.POSExternalDeviceServiceFramework.Scales.ElectronicScales.ElectronicScaleDevices
{
    public class DaHuaPoundElectronicScaleDevice : IElectronicScale
    {
        private ElectronicScaleDeviceSettings deviceSettings;

        private Timer monitorTimer;
        private static SerialPort serialPort = null;
        /// <summary>
        /// Serializes GetWeight runs, so overlapping timer ticks cannot interleave writes and reads
        /// on the port.
        /// </summary>
        private object getWeightLock = new object();
        public bool Connect(Action<ElectronicScaleCallBackResult> callBack, out string message)
        {
            try
            {
                // The port is opened only when no timer exists yet, so a repeat Connect on the
                // same instance reuses both.
                if (monitorTimer == null)
                {
                    serialPort = new SerialPort(deviceSettings.ComPort.ToUpper(), deviceSettings.BaudRate);
                    serialPort.Open();

                    monitorTimer = new Timer(250);
                    monitorTimer.AutoReset = true;
                    monitorTimer.Elapsed += (object sender, ElapsedEventArgs e) =>
                    {
                        GetWeight(callBack);
                    };
                    monitorTimer.Start();
                }

                message = "";
                return true;
            }
            catch (Exception ex)
            {
                message = ex.Message;
                return false;
            }
        }


        /// <summary>
        /// The timer is off for the whole query and back on in finally, so ticks resume even after
        /// an exception.
        /// </summary>
        private void GetWeight(Action<ElectronicScaleCallBackResult> callBack)
        {
            try
            {
                lock (getWeightLock)
                {
                    monitorTimer.Enabled = false;
                    ElectronicScaleCallBackResult result = new ElectronicScaleCallBackResult();
                    serialPort.WriteLine("Q");
                    // ReadExisting does not wait for the device, so the text parsed may be the
                    // reply to an earlier "Q".
                    var str = serialPort.ReadExisting();
                    serialPort.DiscardOutBuffer();
                    // Text without '+' produces no callback.
                    if (str.Contains("+"))
                    {
                        // For example, "SN+1.250kg" becomes "SN+1.250". The code is "SN" and the
                        // weight is 1.250, reported as gross and stable.
                        str = str.Replace("kg", "");
                        string item = str.Split('+')[0];
                        decimal weight = 0;
                        // Only the segment between the first and second '+' is parsed. A failed
                        // parse produces no callback.
                        if (decimal.TryParse(str.Split('+')[1], out weight))
                        {
                            // SZ means net and stable, SQ net and unstable, SW gross and unstable,
                            // and SN gross and stable. Any other code produces no callback.
                            switch (item)
                            {
                                case "SZ":
                                    callBack?.Invoke(new ElectronicScaleCallBackResult { IsNetWeight = true, IsStable = true, IsSuccess = true, Weight = weight });
                                    break;
                                case "SQ":
                                    callBack?.Invoke(new ElectronicScaleCallBackResult { IsNetWeight = true, IsStable = false, IsSuccess = true, Weight = weight });
                                    break;
                                case "SW":
                                    callBack?.Invoke(new ElectronicScaleCallBackResult { IsNetWeight = false, IsStable = false, IsSuccess = true, Weight = weight });
                                    break;
                                case "SN":
                                    callBack?.Invoke(new ElectronicScaleCallBackResult { IsNetWeight = false, IsStable = true, IsSuccess = true, Weight = weight });
                                    break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());

            }
            finally
            {
                monitorTimer.Enabled = true;
            }
        }

        /// <summary>
        /// Does nothing when the port is already null. Otherwise it closes the shared port and this
        /// instance's timer.
        /// </summary>
        public void Dispose()
        {
            if (serialPort != null)
            {
                serialPort.Close();
                serialPort = null;
                monitorTimer?.Close();
                monitorTimer?.Dispose();
                monitorTimer = null;
            }
        }

        public void Initialize(ElectronicScaleDeviceSettings deviceSettings)
        {
            this.deviceSettings = deviceSettings;
        }

        /// <summary>
        /// With no port, nothing is written but the method still returns true.
        /// </summary>
        public bool RestWeight(out string message)
        {
            try
            {

                serialPort?.WriteLine("T");
                message = "";
                return true;
            }
            catch (Exception ex)
            {
                message = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Writes "P" followed by the port's newline. As with RestWeight, it reports true even when
        /// no port exists.
        /// </summary>
        public bool SetNetWeight(out string message)
        {
            try
            {
                serialPort?.WriteLine("P");
                message = "";
                return true;
            }
            catch (Exception ex)
            {
                message = ex.Message;
                return false;
            }
        }

    }
}
