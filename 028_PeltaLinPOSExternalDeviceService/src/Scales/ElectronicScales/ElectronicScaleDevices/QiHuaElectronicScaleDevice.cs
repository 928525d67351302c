/*
 * Reads a QiHua scale over a serial port by polling every 150 ms, without sending any query. Each
 * tick reads up to 100 characters and splits the stream into frames at '='. Frames of at least 30
 * characters are decoded from fixed positions: 22 holds the net/gross flag, 24 the stability flag,
 * 9 the sign, 10 to 16 the weight, and 1 to 7 the tare. Gross readings add the tare to the signed
 * weight. RestWeight and SetNetWeight write text commands to the same port, which is static along
 * with the frame buffer.
 */
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Timers;

namespace PeltaLin.POSExternalDeviceServiceFramework.Scales.ElectronicScales.ElectronicScaleDevices
{
    public class QiHuaElectronicScaleDevice : IElectronicScale
    {
        private ElectronicScaleDeviceSettings deviceSettings;

        private Timer monitorTimer;
        private static SerialPort serialPort = null;
        /// <summary>
        /// Serializes GetWeight runs, so overlapping ticks cannot share the port or the static
        /// frame buffer.
        /// </summary>
        private object getWeightLock = new object();
        private static List<char> buffers = new List<char>();
        private static bool isStartRecordBuffer = false;
        public bool Connect(Action<ElectronicScaleCallBackResult> callBack, out string message)
        {
            try
            {
                // The port is opened only when this instance has no timer yet.
                if (monitorTimer == null)
                {
                    serialPort = new SerialPort(deviceSettings.ComPort.ToUpper(), deviceSettings.BaudRate);
                    serialPort.Open();

                    monitorTimer = new Timer(150);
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


        private void GetWeight(Action<ElectronicScaleCallBackResult> callBack)
        {
            try
            {
                lock (getWeightLock)
                {
                    // The timer stays off during the blocking read and comes back on in finally,
                    // even after an exception.
                    monitorTimer.Enabled = false;
                    ElectronicScaleCallBackResult result = new ElectronicScaleCallBackResult();
                    char[] TempDatabuffers = new char[100];
                    // Read blocks until at least one character arrives. It can return fewer than
                    // 100, so the loop scans only the slots that were filled.
                    int readCount = serialPort.Read(TempDatabuffers, 0, TempDatabuffers.Length);
                    serialPort.DiscardOutBuffer();
                    for (int i = 0; i < readCount; i++)
                    {
                        var buffer = TempDatabuffers[i];
                        // Each '=' closes the current frame and starts the next. Characters before
                        // the first '=' are discarded.
                        if (buffer.ToString() == "=")
                        {
                            isStartRecordBuffer = true;

                            // Frames shorter than 30 characters are dropped.
                            if (buffers.Count >= 30)
                            {

                                char[] bytes = buffers.ToArray();
                                string subToatlWeight = bytes[22].ToString();//皮重
                                string subStableState = bytes[24].ToString();//稳定
                                decimal subTatalWeight = 0m;
                                decimal subTareWeight = 0m;
                                bool isPositive = true;
                                // "N" at index 22 reports the signed weight as net. Stability 'S'
                                // means stable and 'N' unstable; any other character produces no
                                // callback.
                                if (subToatlWeight == "N") //净值时
                                {
                                    if (bytes[9].ToString() == "-")
                                        isPositive = false;
                                    else
                                        isPositive = true;
                                    if (decimal.TryParse($"{bytes[10].ToString()}{bytes[11].ToString()}{bytes[12].ToString()}{bytes[13].ToString()}{bytes[14].ToString()}{bytes[15].ToString()}{bytes[16].ToString()}", out subTatalWeight))
                                    {
                                        if (!isPositive)
                                        {
                                            subTatalWeight = -subTatalWeight;
                                        }
                                        if (subStableState == "S")
                                        {
                                            callBack?.Invoke(new ElectronicScaleCallBackResult { IsNetWeight = true, IsStable = true, IsSuccess = true, Weight = subTatalWeight });
                                        }
                                        else if (subStableState == "N")
                                        {
                                            callBack?.Invoke(new ElectronicScaleCallBackResult { IsNetWeight = true, IsStable = false, IsSuccess = true, Weight = subTatalWeight });
                                        }
                                    }
                                }
                                else if (subToatlWeight == "G")
                                {

                                    if (bytes[9].ToString() == "-")
                                        isPositive = false;
                                    else
                                        isPositive = true;

                                    if (decimal.TryParse($"{bytes[10].ToString()}{bytes[11].ToString()}{bytes[12].ToString()}{bytes[13].ToString()}{bytes[14].ToString()}{bytes[15].ToString()}{bytes[16].ToString()}", out subTatalWeight))
                                    {
                                        // The tare parse result is ignored, so an unparsable tare
                                        // counts as 0.
                                        decimal.TryParse($"{bytes[1].ToString()}{bytes[2].ToString()}{bytes[3].ToString()}{bytes[4].ToString()}{bytes[5].ToString()}{bytes[6].ToString()}{bytes[7].ToString()}", out subTareWeight);
                                        if (!isPositive)
                                        {
                                            subTatalWeight = -subTatalWeight;
                                        }
                                        // The sign applies before the tare is added. For example,
                                        // '-' at 9, "001.250" and a tare of "000.200" give -1.250
                                        // + 0.200 = -1.050.
                                        subTatalWeight = subTatalWeight + subTareWeight;
                                        if (subStableState == "S")
                                        {
                                            callBack?.Invoke(new ElectronicScaleCallBackResult { IsNetWeight = false, IsStable = true, IsSuccess = true, Weight = subTatalWeight });

                                        }
                                        else if (subStableState == "N")
                                        {
                                            callBack?.Invoke(new ElectronicScaleCallBackResult { IsNetWeight = false, IsStable = false, IsSuccess = true, Weight = subTatalWeight });

                                        }
                                    }
                                }
                            }

                            // Cleared at every '=', decoded or not.
                            buffers.Clear();
                        }
                        else if (isStartRecordBuffer)
                        {
                            buffers.Add(buffer);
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
        /// Does nothing when the port is already null.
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

        public bool RestWeight(out string message)
        {
            try
            {

                // WriteLine appends the port's NewLine (by default "\n") after the "\r\n" already
                // in the text. With no port, the method still returns true.
                serialPort?.WriteLine("Z\r\n");
                message = "";
                return true;
            }
            catch (Exception ex)
            {
                message = ex.Message;
                return false;
            }
        }

        public bool SetNetWeight(out string message)
        {
            try
            {
                // Sends "T" in the same way, and also reports true with no port.
                serialPort?.WriteLine("T\r\n");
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
