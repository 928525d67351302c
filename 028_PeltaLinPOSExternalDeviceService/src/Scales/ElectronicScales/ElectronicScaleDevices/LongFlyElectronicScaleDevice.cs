/*
 * Polls a scale through a native library every 100 ms and passes each reading to a callback.
 * Connect checks that the library file exists, then creates and starts a single timer whose ticks
 * call GetWeight. GetWeight stops the timer during the native read and restarts it afterwards, so
 * reads never overlap. Zeroing and tare call the native functions directly, and Dispose closes the
 * timer once.
 */
using PeltaLin.Core;
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Timers;

namespace PeltaLin.POSExternalDeviceServiceFramework.Scales.ElectronicScales.ElectronicScaleDevices
{
    public class LongFlyElectronicScaleDevice : IElectronicScale
    {
        #region Dll

        private class DLL
        {
            /// <summary>
            /// The library is loaded by this file name on the first call; HasDLL checks for the
            /// same name so a missing file gives a message instead of a load error.
            /// </summary>
            public const string DllPath = "lf_pos_dll.dll";

            /// <summary>
            /// 历史原因都不好调整函数名称,记得跟电子秤称卖方确定返回值
            /// </summary>
            /// <param name="str"></param>
            /// <returns></returns>
            [DllImport(DllPath, EntryPoint = "read_standard", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
            public static extern int read_standard(byte[] str);

            [DllImport(DllPath, EntryPoint = "send_zero", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
            public static extern int send_zero();

            [DllImport(DllPath, EntryPoint = "send_tare", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
            public static extern int send_tare(string buf);

            [DllImport(DllPath, EntryPoint = "clear_tare", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
            public static extern int clear_tare(string buf);
        }

        #endregion

        private Timer monitorTimer;

        /// <summary>
        /// 计量设备配置
        /// </summary>
        private ElectronicScaleDeviceSettings deviceSettings;

        bool isDisposed = false;

        public LongFlyElectronicScaleDevice()
        {
        }

        public bool Connect(Action<ElectronicScaleCallBackResult> callBack, out string message)
        {
            try
            {
                if (!HasDLL(out message))
                {
                    return false;
                }
                // If a timer already exists, a later Connect returns true and keeps the first
                // callback.
                if (monitorTimer == null)
                {
                    monitorTimer = new Timer(100);
                    monitorTimer.AutoReset = true;
                    monitorTimer.Elapsed += (sender, e) =>
                    {
                        GetWeight(callBack);
                    };
                    monitorTimer.Start();
                }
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
                // Stopping the timer during the native call keeps a slow read from overlapping the
                // next tick.
                monitorTimer.Enabled = false;

                int iResult = 0;
                byte[] returnMessage = new byte[32];
                ElectronicScaleCallBackResult result = new ElectronicScaleCallBackResult();
                //1.read
                iResult = DLL.read_standard(returnMessage);

                // Only return codes -2, -1 and 240 are treated as a reading; any other code
                // returns with no callback, and finally restarts the timer.
                switch (iResult)
                {
                    case -2:
                    case -1:
                    case 240:
                        result.IsSuccess = true;
                        // Byte 0 holds flags: bit 0x01 marks a stable reading and bit 0x04 marks
                        // net weight, so 0x05 means stable net weight.
                        byte flag = returnMessage[0];
                        //2.1 是否稳定
                        if ((flag & 0x01) == 0x01)
                        {
                            result.IsStable = true;
                        }
                        else
                        {
                            result.IsStable = false;
                        }

                        if ((flag & 0x04) == 0x04)
                        {
                            result.IsNetWeight = true;
                        }
                        else
                        {
                            result.IsNetWeight = false;
                        }
                        //2.2 获取重量
                        string specificMessage = Encoding.Default.GetString(returnMessage, 1, returnMessage.Length - 1);//第一位符号，第二位不确定
                        string weightMessage = specificMessage.Split('P')[0];
                        decimal weight;
                        // If parsing fails, Weight keeps its default, but the result is still
                        // marked successful and sent to the callback.
                        if (decimal.TryParse(weightMessage, out weight))
                        {
                            result.Weight = weight;
                        }
                        break;
                    default:
                        return;
                }
                if (callBack == null)
                    return;
                callBack(result);
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
            }
            finally
            {
                // This runs after an exception and after the early return too, so polling always
                // resumes.
                monitorTimer.Enabled = true;
            }

        }

        private bool HasDLL(out string message)
        {
            if (!DeviceSDKHelper.HasFile(DLL.DllPath))
            {
                message = "未配置称的调用库！";
                return false;
            }
            message = "";
            return true;
        }

        public void Dispose()
        {
            // isDisposed is set only when a timer existed, so calling Dispose before Connect
            // leaves it false.
            if (isDisposed)
                return;
            if (monitorTimer != null)
            {
                monitorTimer.Close();
                monitorTimer.Dispose();
                monitorTimer = null;
                isDisposed = true;
            }
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="deviceSettings"></param>
        public void Initialize(ElectronicScaleDeviceSettings deviceSettings) => this.deviceSettings = deviceSettings;

        /// <summary>
        /// 归零操作
        /// </summary>
        /// <returns></returns>
        public bool RestWeight(out string message)
        {
            try
            {
                if (!HasDLL(out message))
                {
                    return false;
                }
                // The return value is ignored, so true means only that the native call did not
                // throw.
                DLL.send_zero();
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
                if (!HasDLL(out message))
                {
                    return false;
                }
                string clear = string.Empty;
                // The tare is cleared first and then set, with the same argument passed to both
                // calls.
                DLL.clear_tare(clear);
                DLL.send_tare(clear);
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
