/*
 * Reads a scale directly over a serial port with no native SDK. Connect opens the port and starts
 * a chain of asynchronous reads. Each completed read scans the bytes for 0x0A, treats the bytes
 * between two of them as one frame, parses that frame as a decimal weight and reports it, then
 * starts the next read. The port, frame buffer and last weight are static, so all instances share
 * one connection, and zero and tare write short byte commands to that port.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PeltaLin.Infrastructure.Data.Log;


namespace PeltaLin.POSExternalDeviceServiceFramework.Scales.ElectronicScales.ElectronicScaleDevices
{
    public class AoHaoSiElectronicScaleDevice : IElectronicScale
    {
        ElectronicScaleDeviceSettings deviceSettings;
        public bool Connect(Action<ElectronicScaleCallBackResult> callBack, out string message)
        {
            // When a port already exists from an earlier Connect, nothing is reopened and the new
            // callBack is not used. The method just returns true.
            if(serialPort == null)
            {
                try
                {
                    serialPort = new System.IO.Ports.SerialPort(deviceSettings.ComPort.ToUpper(), deviceSettings.BaudRate);
                    // One buffer is reused by every read, and the next read starts only after the
                    // previous one has been fully scanned.
                    byte[] tempBuffers = new byte[2048];
                    AsyncCallback readCallback = null;
                    readCallback = new AsyncCallback((ar) => {
                        try
                        {
                            // Dispose sets serialPort to null, which ends the read chain at the
                            // next completion.
                            if (serialPort == null) return;
                            var size = serialPort.BaseStream.EndRead(ar);

                            for (int i = 0; i < size; i++)
                            {
                                var temp = tempBuffers[i];
                                if(temp == 0x0A)
                                {
                                    // Recording starts only at the first 0x0A, so bytes before it,
                                    // a partial frame, are dropped.
                                    isStartRecordBuffer = true;
                                    // Frames shorter than 5 bytes are discarded. Up to the first 10
                                    // characters, trimmed of spaces, are parsed as the weight.
                                    if(buffers.Count >= 5)
                                    {
                                        var buffersArr = buffers.ToArray();
                                        var str = Encoding.ASCII.GetString(buffersArr);
                                        // A frame reading "   1.250" is shorter than 10
                                        // characters, so it is kept whole, trimmed to 1.250 and
                                        // parsed. Text that fails to parse is dropped without a
                                        // callback.
                                        var weightStr = str.Substring(0, Math.Min(10, str.Length));
                                        weightStr = weightStr.Trim(' ');
                                        decimal weight;
                                        if(decimal.TryParse(weightStr, out weight))
                                        {
                                            callBack?.Invoke(new ElectronicScaleCallBackResult()
                                            {
                                                IsNetWeight = false,
                                                IsStable = previousWeight == weight,//相等则说明重量稳定
                                                IsSuccess = true,
                                                Weight = weight
                                            });
                                            // Stability compares each reading with the previous
                                            // parsed weight. previousWeight starts at 0, so the
                                            // first reading counts as stable only when it is 0.
                                            previousWeight = weight;
                                        }

                                    }
                                    buffers.Clear();
                                }
                                else if(isStartRecordBuffer)
                                {
                                    buffers.Add(temp);
                                }
                            }

                            // Pauses 50 ms on the callback thread before starting the next read.
                            System.Threading.Thread.Sleep(50);

                            // The next read starts only while the port is open. Once it closes,
                            // the chain stops.
                            if (serialPort?.IsOpen == true)
                                serialPort?.BaseStream?.BeginRead(tempBuffers, 0, tempBuffers.Length, readCallback, null);
                        }
                        catch(Exception ex)
                        {
                            LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                        }
                    });
                    serialPort.Open();
                    serialPort.BaseStream.BeginRead(tempBuffers, 0, tempBuffers.Length, readCallback, null);
                }
                catch (Exception ex)
                {
                    LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                    // The port object is disposed and cleared, so a later Connect builds a new
                    // one.
                    serialPort?.Dispose();
                    serialPort = null;
                    message = ex.Message;
                    return false;
                }
            }

            message = "";
            return true;
        }
        static System.IO.Ports.SerialPort serialPort = null;
        static List<byte> buffers = new List<byte>();
        static bool isStartRecordBuffer = false;

        static decimal previousWeight = 0;

        public void Dispose()
        {
            // Resets the shared parse state together with the port, so the next Connect starts
            // with an empty frame and previousWeight 0.
            if(serialPort != null)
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

        public bool RestWeight(out string message)
        {
            try
            {
                if (serialPort != null && serialPort.IsOpen)
                {
                    // Both commands report success as soon as Write returns, without waiting for
                    // any reply from the scale.
                    var bts = new byte[] { 0x5a, 0x0a, 0x0d };
                    serialPort.Write(bts, 0, bts.Length);
                    message = "";
                    return true;
                }
                message = "通讯接口连接失败，请检查通讯口是否连接正常！";
                return false;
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
                if (serialPort != null && serialPort.IsOpen)
                {
                    var bts = new byte[] { 0x54, 0x0a, 0x0d };
                    serialPort.Write(bts, 0, bts.Length);
                    message = "";
                    return true;
                }
                message = "通讯接口连接失败，请检查通讯口是否连接正常！";
                return false;
            }
            catch (Exception ex)
            {
                message = ex.Message;
                return false;
            }
        }
    }
}
