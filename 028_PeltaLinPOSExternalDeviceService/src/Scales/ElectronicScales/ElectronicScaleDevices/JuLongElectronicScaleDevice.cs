/*
 * Reads a JuLong scale over a serial port. Connect opens the port, writes a fixed five-byte
 * command, and starts chained BeginRead calls. Each completed read is decoded on a new thread
 * while the callback thread sleeps 250 ms and then starts the next read. Frames are delimited by
 * 0xAA, and the first byte after a delimiter chooses between an 8-byte and a 16-byte layout. The
 * weight comes from three big-endian bytes divided by 1000, with its sign set by a flag byte, and
 * stability means equal to the previous value. RestWeight and SetNetWeight write fixed byte
 * commands. The port, frame buffer and flags are static and shared by every instance.
 */
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Timers;

namespace PeltaLin.POSExternalDeviceServiceFramework.Scales.ElectronicScales.ElectronicScaleDevices
{
    public class JuLongElectronicScaleDevice : IElectronicScale
    {
        private ElectronicScaleDeviceSettings deviceSettings;
        /// <summary>
        /// Static, so all instances share one port. A non-null value makes Connect skip setup.
        /// </summary>
        private static SerialPort serialPort = null;
        private static List<byte> buffers = new List<byte>();
        private static decimal previousWeight = 0;
        /// <summary>
        /// Stays false until the first 0xAA, so bytes before the first delimiter are never
        /// collected.
        /// </summary>
        private static bool isStartRecordBuffer = false;
        public JuLongElectronicScaleDevice()
        {
        }

        /// <summary>
        /// Initialize must run first because deviceSettings supplies the port and baud rate.
        /// Writing the command before the first BeginRead means the device's reply is captured by
        /// that read.
        /// </summary>
        public bool Connect(Action<ElectronicScaleCallBackResult> callBack, out string message)
        {
            if (serialPort == null)
            {
                try
                {
                    serialPort = new System.IO.Ports.SerialPort(deviceSettings.ComPort.ToUpper(), deviceSettings.BaudRate);
                    serialPort.Open();
                    var testCommand = new byte[] { 0x3C, 0x59, 0x54, 0x3E, 0x09 };
                    serialPort.Write(testCommand, 0, testCommand.Length);
                    byte[] tempBuffers = new byte[2048];
                    AsyncCallback readCallback = null;
                    readCallback = new AsyncCallback(ar =>
                    {
                        try
                        {

                            // The thread calls EndRead and scans tempBuffers. The next BeginRead,
                            // issued after the 250 ms sleep, reuses the same array.
                            Thread thread = new Thread(() =>
                            {
                              try
                              {
                                if (serialPort == null)
                                    return;
                                int read = serialPort.BaseStream.EndRead(ar);
                                // These flags live only for one read, while buffers and
                                // isStartRecordBuffer persist between reads. A frame whose first
                                // byte came in an earlier read is therefore decoded with the
                                // 16-byte layout.
                                bool isValue = false, isPositive = true;
                                int isTry = 0;
                                for (int i = 0; i < read; i++)
                                {
                                    var buffer = tempBuffers[i];
                                    // isTry is 1 only for the byte right after a single 0xAA,
                                    // because any recorded byte resets it to 0. A value of 0x0F
                                    // there selects the 16-byte layout for the frame; any other
                                    // value selects the 8-byte layout.
                                    if (isTry == 1)
                                    {
                                        if (buffer == 0x0F)
                                        {
                                            isValue = false;
                                        }
                                        else
                                        {
                                            isValue = true;
                                        }
                                    }
                                    // Each 0xAA closes the current frame using the layout chosen
                                    // by that frame's first byte, then starts a new one.
                                    if (buffer == 0xAA)
                                    {
                                        isTry++;
                                        isStartRecordBuffer = true;
                                        if (isValue)
                                        {
                                            // The short layout needs at least 8 bytes, with the
                                            // sign flag at index 3 and the weight at indexes 4 to
                                            // 6.
                                            if (buffers.Count >= 8)
                                            {
                                                byte[] bytes = buffers.ToArray();
                                                if (bytes[3] == 0x80)
                                                    isPositive = false;
                                                else
                                                    isPositive = true;
                                                var stemp = bytes.Skip(4).Take(3).ToArray();
                                                // For example, bytes 00 04 D2 give hex "0004D2",
                                                // which is 1234, so the weight is 1.234, or -1.234
                                                // when the flag byte is 0x80.
                                                var stemp2 = Convert.ToInt64(BitConverter.ToString(stemp).Replace("-", ""), 16);
                                                decimal kg;
                                                if (isPositive)
                                                    kg = stemp2 / 1000m;
                                                else
                                                    kg = (-stemp2) / 1000m;
                                                // IsStable compares with the previous frame's
                                                // weight, which starts at 0.
                                                callBack?.Invoke(new ElectronicScaleCallBackResult { IsNetWeight = false, IsStable = previousWeight == kg, IsSuccess = true, Weight = kg });
                                                previousWeight = kg;
                                            }
                                        }
                                        else
                                        {
                                            // The long layout needs at least 16 bytes, with the
                                            // sign flag at index 11 and the weight at indexes 12
                                            // to 14.
                                            if (buffers.Count >= 16)
                                            {
                                                byte[] bytes = buffers.ToArray();
                                                if (bytes[11] == 0x80)
                                                    isPositive = false;
                                                else
                                                    isPositive = true;
                                                var stemp = bytes.Skip(12).Take(3).ToArray();
                                                var stemp2 = Convert.ToInt64(BitConverter.ToString(stemp).Replace("-", ""), 16);
                                                decimal kg;
                                                if (isPositive)
                                                    kg = stemp2 / 1000m;
                                                else
                                                    kg = (-stemp2) / 1000m;
                                                callBack?.Invoke(new ElectronicScaleCallBackResult { IsNetWeight = false, IsStable = previousWeight == kg, IsSuccess = true, Weight = kg });
                                                previousWeight = kg;
                                            }
                                        }
                                        // Cleared at every delimiter, whether or not the frame was
                                        // long enough to decode.
                                        buffers.Clear();
                                    }
                                    else if (isStartRecordBuffer)
                                    {
                                        buffers.Add(buffer);
                                        isTry = 0;
                                    }
                                }
                              }
                              catch (Exception threadEx)
                              {
                                  LoggerFactory.GetLogger().ErrorAsync(threadEx.ToString());
                              }
                            });
                            thread.Start();

                            // Gives the decoding thread time to call EndRead before the buffer is
                            // reused. The IsOpen check ends the read loop after Dispose.
                            Thread.Sleep(250);
                            if (serialPort?.IsOpen == true)
                                serialPort?.BaseStream?.BeginRead(tempBuffers, 0, tempBuffers.Length, readCallback, null);
                        }
                        catch (Exception ex)
                        {
                            LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                        }
                    });
                    serialPort.BaseStream.BeginRead(tempBuffers, 0, tempBuffers.Length, readCallback, null);
                }
                catch (Exception ex)
                {
                    // The port is closed and set to null so that a later Connect starts over.
                    LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                    serialPort?.Close();
                    serialPort = null;
                    message = ex.Message;
                    return false;
                }
            }
            message = "";
            return true;
        }

        /// <summary>
        /// Resets the shared frame state, so the next Connect waits for a fresh 0xAA.
        /// </summary>
        public void Dispose()
        {
            if (serialPort != null)
            {
                serialPort.Close();
                previousWeight = 0;
                buffers.Clear();
                isStartRecordBuffer = false;
                serialPort = null;
            }
        }

        public void Initialize(ElectronicScaleDeviceSettings deviceSettings)
        {
            this.deviceSettings = deviceSettings;
        }

        /// <summary>
        /// No null check: writing before Connect throws, and the catch turns that into false with
        /// the exception message.
        /// </summary>
        public bool RestWeight(out string message)
        {
            try
            {

                // This local hides the static frame buffer of the same name. Only the local is
                // written.
                var buffers = new byte[] { 0x55, 0xAA, 0x02, 0x04, 0x06 };
                serialPort.Write(buffers, 0, buffers.Length);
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

                // A fixed five-byte tare command. Like RestWeight, it fails through the catch when
                // no port is open.
                var buffers = new byte[] { 0x55, 0xAA, 0x02, 0x03, 0x05 };
                serialPort.Write(buffers, 0, buffers.Length);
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
