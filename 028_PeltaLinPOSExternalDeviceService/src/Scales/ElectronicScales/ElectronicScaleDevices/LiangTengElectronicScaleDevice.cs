/*
 * Drives a serial scale. Connect opens the configured COM port at 8N1, sends one weight request
 * and starts a chain of asynchronous reads that re-arms after each completion. Bytes are split
 * into frames on CR or LF, with a partial frame carried between reads, and each valid frame
 * reaches the callback as a kg weight with net and stable flags. Tare and zero commands are
 * written without reading a reply. syncRoot guards the port, buffer and disposed flag; Dispose
 * closes the port, which ends the chain, and Connect can be called again afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using PeltaLin.Infrastructure.Data.Log;

namespace PeltaLin.POSExternalDeviceServiceFramework.Scales.ElectronicScales.ElectronicScaleDevices
{
    /// <summary>
    /// 亮腾杰通讯电子秤实现。
    ///
    /// 设计原则：
    /// 1) 秤独占通讯口（COM）。读线程持续读取，并按回车/换行切分帧。
    /// 2) 解析时严格校验分隔符 ','：+重量kg,超载标志,毛/净,稳/动，不符合格式的帧整帧丢弃。
    /// 3) 单位 kg；超载标志为 "O"（Overload）时整帧丢弃。
    /// 4) 命令协议：设置净重 T、重置皮重 Z（无返回）。
    /// 5) 重要：Overload 不能翻译成 0。
    /// </summary>
    public class LiangTengElectronicScaleDevice : IElectronicScale, IDisposable
    {
        #region 字段

        private ElectronicScaleDeviceSettings deviceSettings;
        private SerialPort serialPort;
        /// <summary>
        /// Bytes received since the last CR or LF.
        /// </summary>
        private readonly List<byte> receiveBuffers = new List<byte>(); // 当前未完成帧缓冲
        private readonly object syncRoot = new object();              // COM 一致性锁
        /// <summary>
        /// Set by Dispose and cleared by Connect; the read callback checks it so no read starts
        /// after disposal.
        /// </summary>
        private bool isDisposed;

        #endregion

        #region 初始化

        public void Initialize(ElectronicScaleDeviceSettings deviceSettings)
        {
            this.deviceSettings = deviceSettings;
        }

        public bool Connect(Action<ElectronicScaleCallBackResult> callBack, out string message)
        {
            try
            {
                // One buffer is reused by every read. This works because the next BeginRead is
                // issued only after the previous bytes have been split into frames.
                byte[] tempBuffers = new byte[128];
                // 回调链（BeginRead -> EndRead -> BeginRead）
                AsyncCallback readCallback = null;
                readCallback = (IAsyncResult ar) =>
                {
                    try
                    {
                        int count;
                        lock (syncRoot)
                        {
                            // Returning here without re-arming ends the read chain.
                            if (isDisposed || serialPort == null || !serialPort.IsOpen) return;
                            count = serialPort.BaseStream.EndRead(ar);
                        }

                        // 锁外解析，避免长时间持锁阻塞 Dispose
                        List<byte[]> frames = new List<byte[]>();
                        lock (syncRoot)
                        {
                            for (int i = 0; i < count; i++)
                            {
                                byte value = tempBuffers[i];
                                // An empty buffer yields nothing, so a CR LF pair produces one
                                // frame at CR, and the LF is skipped.
                                if (value == 0x0D || value == 0x0A) // 遇换行，当前帧已结束
                                {
                                    if (receiveBuffers.Count > 0)
                                    {
                                        frames.Add(receiveBuffers.ToArray());
                                        receiveBuffers.Clear();
                                    }
                                }
                                else
                                {
                                    receiveBuffers.Add(value);
                                }
                            }
                        }

                        // The callback runs on the read completion thread without holding
                        // syncRoot.
                        for (int j = 0; j < frames.Count; j++)
                        {
                            ParseFrame(frames[j], callBack);
                        }

                        lock (syncRoot)
                        {
                            // Any exception other than ObjectDisposedException above is logged,
                            // and no further read is started.
                            if (!isDisposed && serialPort != null && serialPort.IsOpen)
                                serialPort.BaseStream.BeginRead(tempBuffers, 0, tempBuffers.Length, readCallback, null);
                        }
                    }
                    catch (ObjectDisposedException)
                    {
                        // 正常：释放资源时读线程被中断
                    }
                    catch (Exception ex)
                    {
                        LoggerFactory.GetLogger().ErrorAsync("亮腾通讯秤读取重量失败：" + ex);
                    }
                };

                lock (syncRoot)
                {
                    // A repeat Connect on an open port returns true without another request and
                    // keeps the existing read chain.
                    if (serialPort != null && serialPort.IsOpen)
                    {
                        message = "";
                        return true;
                    }

                    serialPort = new SerialPort(deviceSettings.ComPort.ToUpper(),
                        deviceSettings.BaudRate, Parity.None, 8, StopBits.One);
                    serialPort.ReadTimeout = 500;
                    serialPort.WriteTimeout = 500;
                    serialPort.Open();

                    // Clearing the flag allows reconnecting after Dispose; clearing the buffer
                    // drops any stale partial frame.
                    isDisposed = false;
                    receiveBuffers.Clear();

                    // 主动请求一次重量
                    byte[] request = { 0x50, 0x0D, 0x0A };
                    serialPort.Write(request, 0, request.Length);

                    serialPort.BaseStream.BeginRead(tempBuffers, 0, tempBuffers.Length, readCallback, null);
                }

                message = "";
                return true;
            }
            catch (Exception ex)
            {
                // Closes a port that opened before the failure; the exception text is returned in
                // message.
                Dispose();
                message = ex.Message;
                LoggerFactory.GetLogger().ErrorAsync("亮腾通讯秤连接失败：" + ex);
                return false;
            }
        }

        public void Dispose()
        {
            lock (syncRoot)
            {
                // Repeat calls stop here. serialPort is nulled even if Close throws, so
                // WriteCommand then reports a connection failure and late read callbacks return at
                // their null check.
                if (isDisposed) return;
                isDisposed = true;
                receiveBuffers.Clear();
                if (serialPort != null)
                {
                    try
                    {
                        if (serialPort.IsOpen) serialPort.Close();
                        serialPort.Dispose();
                    }
                    catch (Exception ex)
                    {
                        LoggerFactory.GetLogger().ErrorAsync("亮腾通讯秤释放串口失败：" + ex);
                    }
                    finally
                    {
                        serialPort = null;
                    }
                }
            }
        }

        /// <summary>
        /// 解析一帧数据。
        /// 关键校验：
        /// 1) 必须以 '+' 开头；
        /// 2) 第一个 ',' 之前的两个字节必须是 "kg"（单位标志）；
        /// 3) 多个 ',' 校验：+重量kg | , | 超载标志 | , | 毛净(N/G) | , | 稳定(S/D)
        /// </summary>
        private void ParseFrame(byte[] frame, Action<ElectronicScaleCallBackResult> callBack)
        {
            try
            {
                if (frame == null || frame.Length == 0) return;
                // Only frames starting with '+' are accepted, so any other leading byte drops the
                // frame.
                if (frame[0] != (byte)'+') return;
                int firstComma = Array.IndexOf(frame, (byte)',');
                if (firstComma < 0) return;
                int secondComma = Array.IndexOf(frame, (byte)',', firstComma + 1);
                if (secondComma < 0) return;
                int thirdComma = Array.IndexOf(frame, (byte)',', secondComma + 1);
                if (thirdComma < 0) return;

                // If the frame ends right after a comma, this or a later flag read throws
                // IndexOutOfRangeException; the catch logs it and the frame is dropped.
                byte unitFlag = frame[firstComma + 1];
                if (unitFlag == (byte)'O') return; // 秤超载：整帧无效，绝不上报 0 kg

                decimal weight;
                if (!TryParseWeight(frame, firstComma, out weight)) return;

                // Net is true only for 'N' after the second comma, and stable only for 'S' after
                // the third; any other byte gives false. Bytes after the third flag are not
                // checked.
                callBack?.Invoke(new ElectronicScaleCallBackResult
                {
                    IsSuccess = true,
                    Weight = weight,                 // 单位 kg
                    IsNetWeight = frame[secondComma + 1] == (byte)'N', // N 净/G 毛
                    IsStable = frame[thirdComma + 1] == (byte)'S'      // S 稳定/D 动态
                });
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("亮腾通讯秤解析重量失败：" + ex);
            }
        }

        /// <summary>
        /// 解析符号与 "kg" 单位之间的数字（可含一个小数点）为 decimal。
        ///   出现任何非数字字符或多个小数点一律判为无效。
        /// </summary>
        private bool TryParseWeight(byte[] frame, int firstCommaIndex, out decimal weight)
        {
            weight = 0m;
            // Requiring unitStart above 1 leaves at least one byte between '+' and "kg".
            int unitStart = firstCommaIndex - 2;
            if (unitStart <= 1 || frame[unitStart] != (byte)'k' || frame[unitStart + 1] != (byte)'g') return false;

            bool hasDigit = false, hasPoint = false;
            decimal intPart = 0m, fracPart = 0m, scale = 1m;
            // Example: "+12.50kg," has its first comma at 8, so unitStart is 6. Bytes 1 to 5 give
            // intPart 12, fracPart 50 and scale 100, a weight of 12.5. A lone '.' has no digit and
            // fails, while ".5" gives 0.5.
            for (int i = 1; i < unitStart; i++)
            {
                byte value = frame[i];
                if (value == (byte)'.') { if (hasPoint) return false; hasPoint = true; continue; }
                if (value < (byte)'0' || value > (byte)'9') return false; // 遇非数字直接丢弃
                hasDigit = true;
                if (hasPoint) { fracPart = fracPart * 10 + (decimal)(value - (byte)'0'); scale *= 10; }
                else intPart = intPart * 10 + (decimal)(value - (byte)'0');
            }
            if (!hasDigit) return false;
            weight = intPart + (hasPoint ? fracPart / scale : 0m);
            return true;
        }

        #endregion

        #region 去皮/重置皮重

        /// <summary>
        /// 设置净重（去皮）
        /// </summary>
        public bool SetNetWeight(out string message)
        {
            byte[] command = { 0x54, 0x0D, 0x0A };
            // Fails with a message if Connect has not opened the port.
            return WriteCommand(command, out message);
        }

        /// <summary>
        /// 重置皮重（零点/清零）
        /// </summary>
        public bool RestWeight(out string message)
        {
            byte[] command = { 0x5A, 0x0D, 0x0A };
            return WriteCommand(command, out message);
        }

        private bool WriteCommand(byte[] command, out string message)
        {
            try
            {
                // Writing under syncRoot keeps commands from racing Connect or Dispose. A write
                // that exceeds the 500 ms WriteTimeout throws, and its text is returned in
                // message.
                lock (syncRoot)
                {
                    if (serialPort == null || !serialPort.IsOpen)
                    {
                        message = "通讯接口连接失败，请检查通讯口是否连接正常！";
                        return false;
                    }
                    serialPort.Write(command, 0, command.Length);
                }
                message = "";
                return true;
            }
            catch (Exception ex)
            {
                message = ex.Message;
                LoggerFactory.GetLogger().ErrorAsync("亮腾通讯秤发送命令失败：" + ex);
                return false;
            }
        }

        #endregion
    }
}
