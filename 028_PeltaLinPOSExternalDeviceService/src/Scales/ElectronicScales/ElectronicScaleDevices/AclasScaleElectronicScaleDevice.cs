/*
 * Reads weight frames from a serial-connected scale and passes each parsed reading to a caller's
 * callback. Connect creates the SerialPort from the settings, opens it and sends a five-byte
 * command. It then starts an asynchronous read whose callback parses the bytes and issues the next
 * read while the port stays open. The port, its stream and the frame buffer are static, so every
 * instance shares them. Initialize must run before Connect, and Dispose closes the port and sets
 * it to null, which ends the read loop.
 */
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;

namespace PeltaLin.POSExternalDeviceServiceFramework.Scales.ElectronicScales.ElectronicScaleDevices
{
    public class AclasScaleElectronicScaleDevice : IElectronicScale
    {
        /// <summary>
        /// 计量设备配置
        /// </summary>
        private ElectronicScaleDeviceSettings deviceSettings;
        /// <summary>
        /// 打开不重复
        /// </summary>
        private static SerialPort serialPort = null;
        /// <summary>
        /// 接受数据集
        /// </summary>
        static List<byte> buffers = new List<byte>();
        /// <summary>
        /// Stays false until the first byte with value 1 arrives, so any bytes before it are
        /// dropped.
        /// </summary>
        static bool isStartRecordBuffer = false;
        static object buffersObj = new object();
        /// <summary>
        /// Kept so that Open can dispose the previous port's stream before it opens again.
        /// </summary>
        private static Stream portBaseStream;
        /// <summary>
        /// Held while the read callback checks the port and ends the pending read.
        /// </summary>
        private object lockClosePort = new object();

        public bool Connect(Action<ElectronicScaleCallBackResult> callBack, out string message)
        {
            try
            {
                // The port name is upper-cased, for example "com3" becomes "COM3", and reads and
                // writes time out after 500 ms.
                serialPort = new SerialPort(deviceSettings.ComPort.ToUpper(), deviceSettings.BaudRate);
                serialPort.WriteTimeout = 500;
                serialPort.ReadTimeout = 500;
                // This single buffer is reused for every read, and only the first readLength bytes
                // of each read are examined.
                byte[] tempBuffers = new byte[2048];
                AsyncCallback readCallback = null;
                // The callback is declared first and assigned here so the lambda can pass itself
                // to the next BeginRead.
                readCallback = new AsyncCallback(ar =>
                {
                    try
                    {
                        int readLength = 0;
                        lock (lockClosePort)
                        {
                            // After Dispose the field is null or the port is closed, so the
                            // callback returns without a new read and the loop stops.
                            if (serialPort == null)
                                return;
                            if (!serialPort.IsOpen)
                                return;
                            readLength = serialPort.BaseStream.EndRead(ar);
                        }
                        lock (buffersObj)
                        {
                            for (int i = 0; i < readLength; i++)
                            {
                                byte readByte = tempBuffers[i];
                                // A byte with value 1 marks a frame boundary: the bytes gathered
                                // since the previous 1 are checked and then cleared.
                                if (readByte == 1)
                                {
                                    isStartRecordBuffer = true;
                                    // A frame is used only if it has at least 15 bytes with values
                                    // 2, 3 and 4 at indexes 0, 12 and 13; anything else is
                                    // discarded without notice.
                                    if (buffers.Count >= 15)
                                    {
                                        if (buffers[0] == 2 && buffers[12] == 3 && buffers[13] == 4)
                                        {
                                            var recordBuffers = buffers.ToArray();
                                            // Byte 14 is written as eight binary digits, highest
                                            // bit first. For example, 0x20 gives "00100000", so
                                            // index 2 is '1' and the reading is net weight, while
                                            // index 6 is '0' and the frame is accepted.
                                            var list = Convert.ToString(recordBuffers[14], 2).PadLeft(8, '0');

                                            if (list[6] == '0')
                                            {
                                                bool isNetWeight = list[2] == '1';
                                                // Bytes 3 to 8 hold the weight as ASCII with a comma
                                                // turned into a dot, so "01,250" becomes 1.250;
                                                // TryParse reads it with the current culture.
                                                var weightBuffers = recordBuffers.Skip(3).Take(6).ToArray();
                                                var weightString = System.Text.Encoding.ASCII.GetString(weightBuffers);
                                                weightString = weightString.Replace(",", ".");
                                                if (decimal.TryParse(weightString, out decimal weight))
                                                {
                                                    // Byte 2 gives the sign when it is '-', and byte 1
                                                    // marks the reading stable when it is 'S'.
                                                    decimal symbol = buffers[2] == '-' ? -1 : 1;
                                                    callBack?.Invoke(new ElectronicScaleCallBackResult() { IsNetWeight = isNetWeight, IsStable = buffers[1] == 'S', IsSuccess = true, Weight = symbol * weight });
                                                }
                                            }
                                        }
                                    }
                                    // The buffer is cleared at every start byte, whether or not
                                    // the frame was parsed.
                                    buffers.Clear();
                                }
                                else if (isStartRecordBuffer)
                                {
                                    buffers.Add(readByte);
                                }
                            }
                            // The thread waits 50 ms while still holding buffersObj, then queues
                            // the next read only if the port is still open.
                            System.Threading.Thread.Sleep(50);
                            if (serialPort?.IsOpen == true)
                                serialPort?.BaseStream?.BeginRead(tempBuffers, 0, tempBuffers.Length, readCallback, null);
                        }
                    }
                    catch (Exception ex)
                    {
                        // An exception is logged and no new read is queued, so reading stops until
                        // Connect is called again.
                        LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                    }
                });
                // If opening fails, Open's message is passed back to the caller.
                if (!Open(out message))
                    return false;
                var qzCommand = new byte[] /*peeling天平去皮的命令*/ { 0x3c, 0x50, 0x42, 0x3e, 0x09 };
                // The command is written before the first read is queued.
                serialPort.Write(qzCommand, 0, qzCommand.Length);/*发送去皮的串口数据*/
                serialPort.BaseStream.BeginRead(tempBuffers, 0, tempBuffers.Length, readCallback, null);
                message = string.Empty;
                return true;
            }
            catch (Exception ex)
            {
                message = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 打开串口
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        private bool Open(out string message)
        {
            message = "";
            try
            {
                // An already open port is left as it is; before reopening, the old stream is
                // disposed and any error from that is ignored.
                if (!serialPort.IsOpen)
                {
                    try
                    {
                        portBaseStream?.Dispose();
                    }
                    catch { }
                    
                    serialPort.Open();
                    portBaseStream = serialPort.BaseStream;
                }
                return true;
            }
            catch (Exception ex)
            {
                message = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 关闭串口
        /// </summary>
        public void Dispose()
        {
            if (serialPort != null)
            {
                // The stream is disposed and the port closed, then the field is set to null so a
                // running callback exits at its null check.
                portBaseStream?.Dispose();
                serialPort.Close();
                serialPort = null;
                lock (buffersObj)
                {
                    buffers.Clear();
                }
                // Resetting this flag makes the next connection wait for a fresh start byte.
                isStartRecordBuffer = false;
            }
        }
        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="deviceSettings"></param>
        public void Initialize(ElectronicScaleDeviceSettings deviceSettings)
            => this.deviceSettings = deviceSettings;

        /// <summary>
        /// 归零操作
        /// </summary>
        /// <returns></returns>
        public bool RestWeight(out string message)
        {
            try
            {
                var qingling = new byte[] /*清零的命令*/ { 0x3c, 0x5a, 0x4b, 0x3e, 0x09 };
                // If Connect has not run, serialPort is null; the resulting exception is caught
                // and returned as the message.
                serialPort.Write(qingling, 0, qingling.Length);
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
        /// 去皮操作
        /// </summary>
        /// <returns></returns>
        public bool SetNetWeight(out string message)
        {
            try
            {
                var qupi = new byte[] /*去皮的命令*/ { 0x3c, 0x54, 0x4B, 0x3e, 0x09 };
                // Like RestWeight, this only writes the command and does not wait for any reply
                // from the scale.
                serialPort.Write(qupi, 0, qupi.Length);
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
