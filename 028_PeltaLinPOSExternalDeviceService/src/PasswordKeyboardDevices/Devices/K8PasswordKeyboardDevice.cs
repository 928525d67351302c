/*
 * Drives a USB or serial PIN keypad through a native library. Init checks that the library file
 * exists, opens a connection and switches the keypad into PIN-entry mode; GetPassword then polls
 * until entry ends and returns the typed characters; Cannel aborts entry and closes the
 * connection. The open handle lives in the instance field icdev, and a successful USB connect also
 * copies it into a static field that Close falls back to when the instance handle is not positive.
 * Errors surface as false plus a message, or as an empty string from GetPassword.
 */
using System;
using System.Runtime.InteropServices;

namespace PeltaLin.POSExternalDeviceServiceFramework.PasswordKeyboardDevices.Devices
{
    /// <summary>
    /// 华视K8密码键盘
    /// </summary>
    public class K8PasswordKeyboardDevice : IPasswordKeyboardDevice
    {
        /// <summary>
        /// Handle from fw_init; only a value above zero counts as an open connection for
        /// GetPassword, Cannel and Close.
        /// </summary>
        private int icdev;
        /// <summary>
        /// Static copy of the last positive USB handle, shared by all instances.
        /// </summary>
        private static int successIcdev;

        private const string DllPath = "E7umf.dll";
        [DllImport(DllPath, CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int fw_init(Int16 port, int baud);

        [DllImport(DllPath, CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int fw_exit(int icdev);

        [DllImport(DllPath, CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern short fw_PassIn(int icdev, int second);

        [DllImport(DllPath, CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern short fw_PassGet(int icdev, [MarshalAs(UnmanagedType.LPArray)] byte[] len, [MarshalAs(UnmanagedType.LPArray)] byte[] pass);

        [DllImport(DllPath, CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern Int16 fw_PassCancel(int icdev);


        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        public bool Init(out string msg)
        {
            try
            {
                // Cleared first, so any positive value afterwards can only come from this call's
                // connect.
                icdev = 0;
                if (!DeviceSDKHelper.HasFile(DllPath))
                {
                    msg = "未配置读卡器的调用库！";
                    return false;
                }
                // Init always takes the USB branch; on failure Close runs with icdev not positive,
                // so it may release the static handle from an earlier successful connect instead.
                if (!ConnectToDevice("USB", 0))
                {
                    msg = "未能连接到设备，请确认连接是否正常，配置是否正确！";
                    Close();
                    return false;
                }


                if (icdev < 0)
                {
                    //未能连接到端口
                    Close();
                }

                // Puts the keypad into PIN-entry mode with 255 for the seconds parameter;
                // GetPassword relies on this having returned 0.
                Int16 st = fw_PassIn(icdev, 255);
                if (st != 0)
                {
                    msg = "未能进入获取键盘密码状态，请确认连接是否正常，配置是否正确！";
                    return false;
                }

                msg = string.Empty;
                return true;
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 获取密码输入
        /// </summary>
        /// <returns>密码字符串</returns>
        public string GetPassword()
        {
            // Returns an empty string when no connection is open, when entry is cancelled or times
            // out, on an unlisted status, or on any exception.
            string str = "";
            try
            {
                if (icdev > 0)
                {
                    byte[] lenRecv = new byte[64];
                    byte[] passwordInput = new byte[64];

                    int icStatus = 0;
                    // Polls until the confirm key (0xA2), a read status of 0, the cancel or
                    // timeout code, or any unlisted code; the 0xA4 and 0xA5 codes keep the loop going.
                    while (icStatus == 0)
                    {
                        switch (fw_PassGet(icdev, lenRecv, passwordInput))
                        {
                            case 0xA1:  //按取消键
                                {
                                    icStatus = 1;
                                    break;
                                }
                            case 0xA2:  //按确定键
                                {
                                    icStatus = 1;
                                    break;
                                }
                            case 0xA3:  //密码读取超时
                                {
                                    icStatus = 1;
                                    break;
                                }
                            case 0xA4:
                                {
                                    break;
                                }
                            case 0xA5:
                                {
                                    break;
                                }
                            case 0:
                                {
                                    // lenRecv[0] holds a count and one fewer bytes are taken from
                                    // passwordInput, each byte turned directly into a char: with
                                    // lenRecv[0] = 5 the result is passwordInput[0..3], four
                                    // characters.
                                    int i = lenRecv[0];
                                    for (int j = 0; j < i - 1; j++)
                                        str += ((char)(passwordInput[j])).ToString();
                                    icStatus = 1;
                                    break;
                                }
                            default:
                                {
                                    icStatus = 1;
                                    break;
                                }
                        }

                    }
                }

            }
            catch
            { }

            return str;
        }

        /// <summary>
        /// Sends the cancel command and closes the connection, so Init must run again before
        /// another GetPassword; with no open handle it does nothing and still reports success.
        /// </summary>
        public bool Cannel(out string msg)
        {
            try
            {
                if (icdev > 0)
                {
                    fw_PassCancel(icdev);
                    Close();
                }
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                return false;
            }
            msg = string.Empty;
            return true;
        }

        /// <summary>
        /// For "USB", fw_init gets 100 and 0, and a non-positive handle means failure; a positive
        /// one is also saved in successIcdev.
        /// </summary>
        private bool ConnectToDevice(string port, int band)
        {
            bool result = true;

            try
            {
                if (port == "USB")
                {
                    icdev = fw_init(100, 0);
                    if (icdev <= 0)
                        result = false;
                    else
                        successIcdev = icdev;
                }
                else
                {
                    Int16 _port;
                    // For "COM3" the prefix is stripped, 3 is parsed and passed as 2; band goes
                    // through as the baud argument.
                    if (Int16.TryParse(port.Replace("COM", ""), out _port))
                    {
                        if (_port <= 100)
                            _port--;//通讯口必须从COM0开始，而非COM1
                        icdev = fw_init(_port, band);
                        result = true;
                    }
                }
            }
            catch (Exception)
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Releases the instance handle if it is open, otherwise the static USB handle, never both
        /// in one call, and returns true only when a handle was released.
        /// </summary>
        private bool Close()
        {
            bool result = false;
            try
            {
                if (icdev > 0)
                {
                    fw_exit(icdev);
                    icdev = 0;
                    result = true;
                }
                else if (successIcdev > 0)
                {
                    fw_exit(successIcdev);
                    successIcdev = 0;
                    result = true;
                }
            }
            catch (Exception)
            {
                result = false;
            }
            return result;
        }
    }
}
