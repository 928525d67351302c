/*
 * Polls a DIGI scale through a native stdcall library every 250 ms and reports each reading
 * through a caller-supplied callback. Connect checks that the library file is present and then
 * starts the timer. Each tick runs GetWeight, which fills a 32-byte buffer, decodes the status
 * bits in byte 0 and the weight text that follows, and invokes the callback. RestWeight and
 * SetNetWeight send the zero and tare commands through the same library. Initialize only stores
 * the settings, and Dispose tears the timer down once.
 */
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Timers;

namespace PeltaLin.POSExternalDeviceServiceFramework.Scales.ElectronicScales.ElectronicScaleDevices
{
    public class DIGIElectronicScaleDevice : IElectronicScale
    {
        /// <summary>
        /// Created once by Connect and set back to null by Dispose. While it is non-null, further
        /// Connect calls start nothing new.
        /// </summary>
        private Timer monitorTimer;

        #region DLL import
        /// <summary>
        /// Holds the P/Invoke entry points. HasDLL also checks DllPath before any of them is
        /// called, so a missing library becomes a message rather than a load exception.
        /// </summary>
        private class DLL
        {
            public const string DllPath = "pos_ad_dll_stdcall.dll";
            /// <summary>
            /// The caller provides the buffer that the library fills. GetWeight always passes 32
            /// bytes.
            /// </summary>
            [DllImport(DllPath, EntryPoint = "read_standard", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
            public extern static int read_standard(Byte[] str);


            [DllImport(DllPath, EntryPoint = "send_zero", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
            public extern static int send_zero();


            [DllImport(DllPath, EntryPoint = "send_tare", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
            public extern static int send_tare(string buf);
        }
        #endregion
        public DIGIElectronicScaleDevice()
        {
        }

        /// <summary>
        /// Stored by Initialize but not read anywhere in this class.
        /// </summary>
        private ElectronicScaleDeviceSettings deviceSettings;
        /// <summary>
        /// Becomes true only when Dispose finds a timer, so calling Dispose before Connect leaves
        /// it false.
        /// </summary>
        private bool isDisposed = false;
        /// <summary>
        /// Returns false with the HasDLL message when the library is missing. On success the
        /// message is the empty string set by HasDLL. A repeat call while the timer exists returns
        /// true and keeps the callback captured by the first call.
        /// </summary>
        public bool Connect(Action<ElectronicScaleCallBackResult> callBack, out string message)
        {
            try
            {
                if (!HasDLL(out message))
                    return false;

                if (monitorTimer == null)
                {
                    // GetWeight turns the timer off while it reads and back on in its finally
                    // block, so the next 250 ms interval counts from the end of each read.
                    monitorTimer = new Timer(250);
                    monitorTimer.AutoReset = true;
                    monitorTimer.Elapsed += (object sender, ElapsedEventArgs e) =>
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

        /// <summary>
        /// Reports one reading per successful read. A status code the switch does not list produces
        /// no callback, and an exception is only logged.
        /// </summary>
        private void GetWeight(Action<ElectronicScaleCallBackResult> callBack)
        {
            try
            {
                monitorTimer.Enabled = false;
                int ret = 0;
                byte[] rdbuf = new byte[32];
                ElectronicScaleCallBackResult result = new ElectronicScaleCallBackResult();

                // The library's return value chooses the path. Only -2, -1 and 0xf0 are treated as
                // carrying data.
                ret = DLL.read_standard(rdbuf);
                switch (ret)
                {
                    case -2:
                    case -1:
                    case 0xf0:
                        {
                            result.IsSuccess = true;
                            var weightState = rdbuf[0];//状态位：bit0 稳定  bit2 皮重
                            if ((weightState & 0x01) == 0x01)//稳定
                            {
                                result.IsStable = true;
                            }
                            else
                            {
                                result.IsStable = false;
                            }
                            if ((weightState & 0x04) == 0x04) //去皮
                                result.IsNetWeight = true;
                            else
                                result.IsNetWeight = false;

                            // Bytes 1 to 31 are decoded with the default ANSI encoding. Only the
                            // text before the first 'P' is parsed. For example, "1.234P" gives a
                            // weight of 1.234.
                            string sWeight = UTF8Encoding.Default.GetString(rdbuf, 1, rdbuf.Length - 1);
                            var stemp = sWeight.Split('P')[0];
                            // If parsing fails, the callback still receives IsSuccess true, with
                            // Weight left at the result object's initial value.
                            if (decimal.TryParse(stemp, out var weight))
                            {
                                result.Weight = weight;
                            }
                            break;
                        }
                    default:
                        {
                            // This return still runs the finally block, so polling goes on.
                            return;
                        }

                }
                callBack?.Invoke(result);

            }
            catch (Exception ex)
            {
                // Exceptions are logged and never reach the callback.
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
            }
            finally
            {
                monitorTimer.Enabled = true;
            }
        }

        /// <summary>
        /// Only checks that the library file exists through DeviceSDKHelper. On success the message
        /// is set to empty.
        /// </summary>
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

        public void Initialize(ElectronicScaleDeviceSettings deviceSettings)
        {
            this.deviceSettings = deviceSettings;
        }

        /// <summary>
        /// send_zero's return value is ignored, so true only means the call was made without
        /// throwing.
        /// </summary>
        public bool RestWeight(out string message)
        {
            try
            {
                if (!HasDLL(out message))
                    return false;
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
        /// Sends the tare command with an empty string argument. As with zeroing, the native return
        /// value is ignored.
        /// </summary>
        public bool SetNetWeight(out string message)
        {
            try
            {
                if (!HasDLL(out message))
                    return false;
                string buff = string.Empty;
                DLL.send_tare(buff);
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
