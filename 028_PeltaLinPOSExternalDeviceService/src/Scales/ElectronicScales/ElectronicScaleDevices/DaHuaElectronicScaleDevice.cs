/*
 * Reads a DaHua scale over a serial port using chained asynchronous reads, with no timer. Connect
 * opens the port and starts BeginRead. The read callback splits incoming bytes into frames at
 * carriage returns (0x0D), parses the first five ASCII characters of each frame as an integer, and
 * scales it by 100 or 1000 depending on the configured device type. Stability is taken to mean
 * that the value equals the previous frame's value. After a 50 ms pause the callback starts the
 * next read. The port, frame buffer and flags are static, so every instance shares them, and
 * Dispose resets them. Zeroing and taring are not supported.
 */
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Text;
using System.Threading;
using System.Timers;

namespace PeltaLin.POSExternalDeviceServiceFramework.Scales.ElectronicScales.ElectronicScaleDevices
{
    public class DaHuaElectronicScaleDevice : IElectronicScale
    {
        private ElectronicScaleDeviceSettings deviceSettings;
        /// <summary>
        /// Static, so all instances share one port. A non-null value makes Connect return at once.
        /// </summary>
        private static SerialPort serialPort = null;
        private static List<byte> buffers = new List<byte>();
        /// <summary>
        /// Stays false until the first 0x0D. This discards bytes that arrive before the first frame
        /// boundary, since they may be the tail of a partial frame.
        /// </summary>
        private static bool isStartRecordBuffer = false;
        /// <summary>
        /// Starts at 0, so a first frame is reported as stable only when its weight is 0.
        /// </summary>
        private static decimal previousWeight = 0;
        /// <summary>
        /// Initialize must run first because deviceSettings supplies the port name and baud rate.
        /// Each read callback starts the next read, forming a loop that ends once the port is
        /// closed or set to null.
        /// </summary>
        public bool Connect(Action<ElectronicScaleCallBackResult> callBack, out string message)
        {
            if (serialPort == null)
            {
                try
                {
                    serialPort = new SerialPort(deviceSettings.ComPort.ToUpper(), deviceSettings.BaudRate);
                    // Every read fills this one array. The next read starts only after the current
                    // bytes have been scanned.
                    byte[] tempBuffers = new byte[2048];
                    AsyncCallback readCallback = null;
                    readCallback = new AsyncCallback(ar =>
                    {
                        try
                        {
                            if (serialPort == null)
                                return;
                            int read = serialPort.BaseStream.EndRead(ar);
                            for (int i = 0; i < read; i++)
                            {
                                var buffer = tempBuffers[i];
                                if (buffer == 0x0D)
                                {
                                    isStartRecordBuffer = true;
                                    // Frames shorter than five bytes are dropped. In longer
                                    // frames, only the first five characters are used.
                                    if (buffers.Count >= 5)
                                    {
                                        byte[] bytes = buffers.ToArray();
                                        var originalStr = Encoding.ASCII.GetString(bytes);
                                        originalStr = originalStr.Substring(0, 5);
                                        if (int.TryParse(originalStr, out var weight))
                                        {
                                            decimal money;
                                            // For example, "01234" parses to 1234, which gives
                                            // 12.34 for the pound TCS type and 1.234 for any other
                                            // type.
                                            if (deviceSettings.DeviceType == ElectronicScaleDeviceType.DaHuaPoundTCSElectronicScaleDevice)
                                                money = weight / 100m;
                                            else
                                                money = weight / 1000m;
                                            callBack?.Invoke(new ElectronicScaleCallBackResult { IsNetWeight = false, IsStable = previousWeight == money, IsSuccess = true, Weight = money });
                                            previousWeight = money;

                                        }
                                    }
                                    // Cleared at every carriage return, whether or not the frame
                                    // parsed.
                                    buffers.Clear();
                                }
                                else if (isStartRecordBuffer)
                                {
                                    buffers.Add(buffer);
                                }
                            }
                            // A 50 ms pause before the next read. The IsOpen check stops the loop
                            // after Dispose closes the port.
                            System.Threading.Thread.Sleep(50);
                            if (serialPort?.IsOpen == true)
                                serialPort?.BaseStream?.BeginRead(tempBuffers, 0, tempBuffers.Length, readCallback, null);
                        }
                        catch (Exception ex)
                        {
                            LoggerFactory.GetLogger().ErrorAsync(ex.ToString());

                        }
                    });
                    serialPort.Open();
                    serialPort.BaseStream.BeginRead(tempBuffers, 0, tempBuffers.Length, readCallback, null);
                }
                catch (Exception ex)
                {
                    // The port is closed and set to null so that a later Connect can try again
                    // from scratch.
                    LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                    serialPort?.Close();
                    serialPort = null;
                    message = ex.Message;
                    return false;
                }

                message = "";
                return true;
            }
            message = "";
            return true;
        }

        /// <summary>
        /// Only acts when a port exists. Resetting the static state means the next Connect starts
        /// by waiting for a fresh frame boundary.
        /// </summary>
        public void Dispose()
        {
            if (serialPort != null)
            {
                serialPort.Close();
                isStartRecordBuffer = false;
                previousWeight = 0;
                buffers.Clear();
                serialPort = null;
            }
        }

        public void Initialize(ElectronicScaleDeviceSettings deviceSettings)
        {
            this.deviceSettings = deviceSettings;
        }

        /// <summary>
        /// Always fails with a fixed message, because this device path sends no zero command.
        /// </summary>
        public bool RestWeight(out string message)
        {
            message = "秤接口暂不支持置零！";
            return false;

        }

        /// <summary>
        /// Always fails with a fixed message, because no tare command is sent.
        /// </summary>
        public bool SetNetWeight(out string message)
        {
            message = "秤接口暂不支持去皮！";
            return false;
        }

    }
}
