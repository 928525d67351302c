/*
 * Drives a scale through the native pos_ad_dll.dll library by polling it on a timer and turning
 * each raw reading into an ElectronicScaleCallBackResult. Connect checks that the library file is
 * present, then starts one 250 ms timer whose Elapsed handler calls GetWeight with the caller's
 * callback. GetWeight reads a 32-byte buffer, decodes a status byte and a weight text, and hands
 * the result to that callback on the timer's thread-pool thread. RestWeight and SetNetWeight each
 * issue a single zero or tare call, Dispose closes the timer, and Initialize only stores the
 * settings.
 */
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Timers;

namespace PeltaLin.POSExternalDeviceServiceFramework.Scales.ElectronicScales.ElectronicScaleDevices
{
    public class MTElectronicScaleDevice : IElectronicScale
    {
        #region 变量
        private ElectronicScaleDeviceSettings deviceSettings;

        private System.Timers.Timer monitorTimer;

        private bool isDisposed = false;

        #endregion

        #region DLL import
        class DLL
        {
            public const string DllPath = "pos_ad_dll.dll";

            [DllImport(DllPath, EntryPoint = "read_standard_stdcall",
             CharSet = CharSet.Ansi,
             CallingConvention = CallingConvention.StdCall)]
            public static extern int read_standard_stdcall(byte[] str);

            [DllImport(DllPath, EntryPoint = "send_zero_stdcall",
            CharSet = CharSet.Ansi,
            CallingConvention = CallingConvention.StdCall)]
            public static extern int send_zero_stdcall();

            [DllImport(DllPath, EntryPoint = "set_tare_bykey_stdcall",
            CharSet = CharSet.Ansi,
            CallingConvention = CallingConvention.StdCall)]
            public static extern int set_tare_bykey_stdcall(string buf);

            [DllImport(DllPath, EntryPoint = "clear_tare_stdcall",
            CharSet = CharSet.Ansi,
            CallingConvention = CallingConvention.StdCall)]
            public static extern int clear_tare_stdcall(string buf);

        }

        #endregion

        public MTElectronicScaleDevice()
        {
        }

        public bool Connect(Action<ElectronicScaleCallBackResult> callBack, out string message)
        {
            try
            {
                if (!HasDLL(out message))
                    return false;

                // If a timer already exists, Connect returns true without subscribing again, so
                // the callback from the first successful Connect keeps receiving readings.
                if (monitorTimer == null)
                {
                    monitorTimer = new Timer(250);

                    monitorTimer.AutoReset = true;
                    monitorTimer.Elapsed += (sender, e) => GetWeight(callBack);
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
                // The timer is disabled for the whole read and re-enabled in finally, so a slow
                // native call is not overlapped by the next tick; finally also runs after the
                // early return below, so polling resumes.
                monitorTimer.Enabled = false;
                int result = 0;
                // The native call fills this buffer: byte 0 holds status flags and the remaining
                // 31 bytes hold the weight text.
                byte[] str = new byte[32];
                ElectronicScaleCallBackResult callBackResult = new ElectronicScaleCallBackResult();

                result = DLL.read_standard_stdcall(str);

                //result==-2：表示接受到了正确数据，且称上平衡。
                if (result != -2 && result != -1 && result != 240)
                {
                    // Any other code ends this tick without a callback.
                    return;
                }
                callBackResult.IsSuccess = true;

                // Bit 0 of the status byte sets IsStable and bit 2 sets IsNetWeight; for example,
                // 0x05 sets both and 0x04 gives a net but unstable reading.
                byte state = str[0];

                //平衡、去皮
                if ((state & 0b00000001) == 0b00000001)
                {
                    callBackResult.IsStable = true;
                }
                else
                {
                    callBackResult.IsStable = false;
                }

                if ((state & 0b00000100) == 0b00000100)
                {
                    callBackResult.IsNetWeight = true;
                }
                else
                {
                    callBackResult.IsNetWeight = false;
                }
                // Decodes bytes 1 to 31 with the system default code page and keeps the text
                // before the first 'P'; for a text such as "1.250P" the parsed weight is 1.250.
                string weight = System.Text.Encoding.Default.GetString(str, 1, str.Length - 1);
                string res = weight.Split('P')[0];

                decimal weightValue;
                // If parsing fails, Weight keeps its default while IsSuccess stays true, and the
                // callback is still invoked.
                if (decimal.TryParse(res, out weightValue))
                {
                    callBackResult.Weight = weightValue;
                }
                if (callBack != null)
                {
                    callBack(callBackResult);
                }
            }
            catch (Exception ex)
            {
                // The exception is logged here and does not leave the Elapsed handler.
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
            }
            finally 
            {
                monitorTimer.Enabled = true;
            }
        }

        public void Dispose()
        {
            if (isDisposed)
                return;

            // isDisposed is set only when a timer existed, so a Dispose before Connect leaves the
            // instance able to dispose again later.
            if (monitorTimer != null)
            {
                monitorTimer.Close();
                monitorTimer.Dispose();
                monitorTimer = null;
                isDisposed = true;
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
                if (!HasDLL(out message))
                    return false;

                // The native return value is not examined, so true means only that the library
                // file was found and the call did not throw.
                DLL.send_zero_stdcall();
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
                if (!HasDLL(out message))
                    return false;

                string buf = string.Empty;
                // As with RestWeight, the native result is not examined.
                DLL.set_tare_bykey_stdcall(buf);
                return true;
            }
            catch (Exception ex)
            {
                message = ex.Message;
                return false;
            }
        }

        #region Utils

        /// <summary>
        /// Every public operation checks for the library file through this method before any
        /// P/Invoke. It leaves a user-facing message when the file is missing and an empty one
        /// otherwise.
        /// </summary>
        private bool HasDLL(out string message)
        {
            if (!DeviceSDKHelper.HasFile("pos_ad_dll.dll"))
            {
                message = "未配置称的调用库！";
                return false;
            }
            message = "";
            return true;
        }

        #endregion
    }
}
