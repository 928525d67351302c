/*
 * Reads and writes a number on 4442 memory cards through a reader driven by the native Mwic_32.dll
 * library. ReadNumber and WriteNumber follow the same path: check that the library file exists,
 * validate the setting, open the reader with ConnectToDevice (which stores the handle in icdev),
 * make one srd_4442 or swr_4442 call, and release the handle through Close in a finally block.
 * Failures come back as an empty string or false, with the reason in the out msg parameter.
 * Exceptions are caught and their message is passed on the same way.
 */
using PeltaLin.Infrastructure.Helpers;
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace PeltaLin.POSExternalDeviceServiceFramework.CardDevices.Equipments
{
    public class MWIC_32MTCardDevice : ICardDevice, IDisposable
    {
        /// <summary>
        /// Static, so the lock in ReadNumber makes reads wait on one another across every instance,
        /// not just within one object.
        /// </summary>
        private static object syncState = new object();

        /// <summary>
        /// Handle returned by ic_init and passed to every card call. Close treats a positive value
        /// as an open connection and resets it to 0 after ic_exit, so 0 means nothing is held.
        /// </summary>
        protected int icdev;

        /// <summary>
        /// Used both by the DllImport attributes and by HasDLL's file check, so both always refer
        /// to the same library name.
        /// </summary>
        public const string DllPath = "Mwic_32.dll";

        /// <summary>
        /// Called by ConnectToDevice with either a zero-based COM port number or 100 for "USB". Its
        /// return value becomes icdev.
        /// </summary>
        [DllImport(DllPath, CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int ic_init(short poud, int baud);

        /// <summary>
        /// Only ConnectToUsbDevice calls this.
        /// </summary>
        [DllImport(DllPath, CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int ic_usbinit();

        /// <summary>
        /// 关闭设备
        /// </summary>
        /// <param name="icdev"></param>
        /// <returns></returns>
        [DllImport(DllPath, CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern short ic_exit(int icdev);

        /// <summary>
        /// 获取读卡器固件版本号
        /// </summary>
        /// <param name="icdev"></param>
        /// <param name="len"></param>
        /// <param name="ver"></param>
        /// <returns></returns>
        [DllImport(DllPath, CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern short srd_ver(int icdev, int len, byte[] ver);

        /// <summary>
        /// 读取读卡器状态
        /// </summary>
        /// <param name="icdev"></param>
        /// <param name="number"></param>
        /// <returns></returns>
        [DllImport(DllPath, CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern short get_status(int icdev, ref short number);

        /// <summary>
        /// 蜂鸣器响l time(1-65535)/100秒
        /// </summary>
        /// <param name="icdev"></param>
        /// <param name="time"></param>
        /// <returns></returns>
        [DllImport(DllPath, CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern short dv_beep(int icdev, short time);

        /// <summary>
        /// 验証4442卡读写器状态
        /// </summary>
        /// <param name="icdev"></param>
        /// <returns></returns>
        [DllImport(DllPath, CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern short chk_4442(int icdev);

        /// <summary>
        /// 读4442卡安全密码错误计数器
        /// </summary>
        /// <param name="icdev"></param>
        /// <param name="counter"></param>
        /// <returns></returns>
        [DllImport(DllPath, CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern short rsct_4442(int icdev, ref short counter);

        /// <summary>
        /// 写4442卡存储器区
        /// </summary>
        /// <param name="icdev"></param>
        /// <param name="offset"></param>
        /// <param name="len"></param>
        /// <param name="w_string"></param>
        /// <returns></returns>
        [DllImport(DllPath, CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern short swr_4442(int icdev, short offset, short len, byte[] w_string);

        /// <summary>
        /// 读4442在卡存储区
        /// </summary>
        /// <param name="icdev"></param>
        /// <param name="offset"></param>
        /// <param name="len"></param>
        /// <param name="r_string"></param>
        /// <returns></returns>
        [DllImport(DllPath, CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern short srd_4442(int icdev, short offset, short len, byte[] r_string);

        /// <summary>
        /// 读4442卡保护存储区
        /// </summary>
        /// <param name="icdev"></param>
        /// <param name="len"></param>
        /// <param name="p_string"></param>
        /// <returns></returns>
        [DllImport(DllPath, CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern short csc_4442(int icdev, short len, byte[] p_string);

        /// <summary>
        /// 写4442卡保护存储区
        /// </summary>
        /// <param name="icdev"></param>
        /// <param name="len"></param>
        /// <param name="p_string"></param>
        /// <returns></returns>
        [DllImport(DllPath, CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern short wsc_4442(int icdev, short len, byte[] p_string);

        /// <summary>
        /// 读4442卡保护存储区
        /// </summary>
        /// <param name="icdev"></param>
        /// <param name="len"></param>
        /// <param name="p_string"></param>
        /// <returns></returns>
        [DllImport(DllPath, CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern short rsc_4442(int icdev, short len, byte[] p_string);

        /// <summary>
        /// 字符串转16进制
        /// </summary>
        /// <param name="asc"></param>
        /// <param name="hex"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        [DllImport(DllPath, CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern short asc_hex(byte[] asc, byte[] hex, int length);

        /// <summary>
        /// 16进制转字符串
        /// </summary>
        /// <param name="hex"></param>
        /// <param name="asc"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        [DllImport(DllPath, ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern short hex_asc(byte[] hex, byte[] asc, int length);

        [DllImport(DllPath, ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern short sam_slt_reset(int icdev, byte cardSet, ref short len, byte[] receive_data);

        [DllImport(DllPath, ExactSpelling = true, CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern short sam_slt_protocol(int icdev, byte CardType, short sLen, byte[] send_cmd, ref short rLen, byte[] receive_data);

        /// <summary>
        /// Holds syncState for the whole call, including validation and Close, so one thread's
        /// connect, read and release never overlap another thread's read.
        /// </summary>
        public virtual string ReadNumber(out string msg, CardDeviceSetting setting)
        {
            lock (syncState)
            {
                try
                {
                    // Checked before any P/Invoke because calling into a DllImport whose library
                    // file is missing throws DllNotFoundException.
                    if (!HasDLL(out msg))
                    {
                        return string.Empty;
                    }

                    if (setting == null)
                    {
                        msg = "未获取到读卡设置!";
                        return string.Empty;
                    }

                    // The connection opened here is closed again once the read finishes.
                    if (!ConnectToDevice(setting.Port, setting.BaudRate))
                    {
                        msg = "未能连接到设备，请确认连接是否正常，配置是否正确！";
                        return string.Empty;
                    }

                    // CardID returns the raw first 32 bytes as hex. CardNumber decodes the
                    // configured SLE4442Start..SLE4442End range. Any other mode is reported as a
                    // failed read.
                    switch (setting.CardReadMode)
                    {
                        case CardReadMode.CardID:
                            return ReadCardID(out msg);
                        case CardReadMode.CardNumber:
                            return ReadCardNumber(setting.DataType, setting.SLE4442Start, setting.SLE4442End, out msg, setting);
                        default:
                            msg = "未能读取到卡号！";
                            return string.Empty;
                    }
                }
                catch (Exception ex)
                {
                    msg = ex.Message;
                    return string.Empty;
                }
                finally
                {
                    // Runs on every exit, including the early returns before a connection is made.
                    // In those cases icdev is 0, so Close does nothing.
                    Close();
                }
            }
        }
        /// <summary>
        /// Reads end - start bytes from offset start. For example, start 32 and end 48 reads 16
        /// bytes from byte 32. If end equals start, a zero-length buffer is requested. If end is
        /// less than start, allocating a negative-sized array throws, and the catch turns that into
        /// msg.
        /// </summary>
        protected virtual string ReadCardNumber(SectorBlockDataType dataType, int start, int end, out string msg, CardDeviceSetting setting)
        {
            try
            {
                msg = "";
                Byte[] r_string = new byte[end - start];
                short rtn_code = srd_4442(icdev, (short)start, (short)r_string.Length, r_string);
                if (rtn_code == 0)
                {
                    // The terminator branch tests setting.DataType, while the other branch uses
                    // the dataType argument. ReadNumber passes setting.DataType for both, so they
                    // agree there.
                    if(setting?.DataType == SectorBlockDataType.SpecifyTerminator)
                    {
                        // The bytes are decoded as ASCII and then cut before the first occurrence
                        // of the terminator. With terminator "#", the text "12345#000" becomes
                        // "12345". If the terminator is missing or absent from the text, the whole
                        // decoded string is returned.
                        string str = SectorBlockDataConverter.ToString(SectorBlockDataType.ASCII, r_string);
                        if (!string.IsNullOrEmpty(setting?.SpecifyTerminator))
                        {
                            var index = str.IndexOf(setting?.SpecifyTerminator);
                            if (index >= 0)
                            {
                                str = str.Substring(0, index);
                            }
                        }
                        return str;
                    }

                    // Any nonzero srd_4442 return code is treated as failure, without
                    // distinguishing codes.
                    return SectorBlockDataConverter.ToString(dataType, r_string);
                }
                else
                {
                    msg = "读取卡号失败！";
                    return string.Empty;
                }
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                return string.Empty;
            }
        }

        /// <summary>
        /// Always reads the fixed first 32 bytes at offset 0, whatever range the setting names. The
        /// result is hex text, not decoded characters.
        /// </summary>
        private string ReadCardID(out string msg)
        {
            try
            {
                msg = "";
                Byte[] r_string = new byte[32];
                short rtn_code = srd_4442(icdev, 0, 32, r_string);
                if (rtn_code == 0)
                {
                    return HexConverter.ToHex(r_string);
                }
                else
                {
                    msg = "读取卡ID失败！";
                }
            }
            catch (Exception ex)
            {
                msg = ex.Message;
            }
            return string.Empty;
        }

        /// <summary>
        /// The input number is checked first, so an empty number fails before the library or the
        /// device is touched. Close in finally still runs on that path but finds no open handle.
        /// </summary>
        public bool WriteNumber(out string msg, CardDeviceSetting setting, string inputNumber)
        {
            try
            {
                if (string.IsNullOrEmpty(inputNumber))
                {
                    msg = "请先输入卡面号!";
                    return false;
                }

                if (!HasDLL(out msg))
                {
                    return false;
                }

                if (setting == null)
                {
                    msg = "未获取到读卡设置!";
                    return false;
                }

                if (!ConnectToDevice(setting.Port, setting.BaudRate))
                {
                    msg = "未能连接到设备，请确认连接是否正常，配置是否正确！";
                    return false;
                }

                // The converter is asked for bytes shaped by the setting, with 128 as the size
                // argument. A null or empty result stops the write before anything reaches the
                // card.
                byte[] p_string = SectorBlockDataConverter.GetBytes(setting, inputNumber, 128);
                if (p_string == null || p_string.Length == 0)
                {
                    msg = "未能转成设置的数据结构！";
                    return false;
                }

                // Writes 100 bytes starting at the configured SLE4442Start, the offset ReadNumber
                // reads the number from, so a start of 32 overwrites bytes 32 to 131.
                short rtn_code = swr_4442(icdev, (short)setting.SLE4442Start, (short)100, p_string);

                // Only a zero return code counts as a successful write. Every other code falls
                // through to the failure message and returns false.
                if (rtn_code == 0)
                {
                    msg = "写卡成功！";
                    return true;
                }
                msg = "写卡失败！";
            }
            catch (Exception ex)
            {
                msg = ex.Message;
            }
            finally
            {
                Close();
            }

            return false;
        }

        /// <summary>
        /// Reports success as long as ic_usbinit does not throw. The handle value it returns is
        /// stored without inspection.
        /// </summary>
        private bool ConnectToUsbDevice()
        {
            bool isOpen = true;
            try
            {
                icdev = ic_usbinit();
            }
            catch (Exception)
            {
                isOpen = false;
            }
            return isOpen;
        }

        /// <summary>
        /// Returns true once ic_init returns for "USB" or for a port that parses. A port string
        /// like "COMX" fails to parse and returns false without calling the library. A null port
        /// throws on Replace, and the catch returns false.
        /// </summary>
        private bool ConnectToDevice(string port, int band)
        {
            bool isOpen = false;
            try
            {
                if (port == "USB")
                {
                    icdev = ic_init(100, band);
                    isOpen = true;
                }
                else
                {
                    short comPort;
                    // Strips "COM" and converts to a zero-based number: "COM3" becomes 3, then 2,
                    // which is what ic_init receives.
                    if (short.TryParse(port.Replace("COM", ""), out comPort))
                    {
                        comPort -= 1;
                        icdev = ic_init(comPort, band);
                        isOpen = true;
                    }
                }
            }
            catch (Exception)
            {
                isOpen = false;
            }
            return isOpen;
        }

        /// <summary>
        /// Returns true only when a positive handle was released. If ic_exit throws, the catch
        /// returns false and icdev keeps its old value, so a later call would try to release it
        /// again.
        /// </summary>
        public bool Close()
        {
            bool isClose = false;
            try
            {
                // Skips the native call when no connection is held, which is what makes it safe to
                // call Close from every finally block regardless of whether ConnectToDevice ran.
                if (icdev > 0)
                {
                    ic_exit(icdev);
                    icdev = 0;
                    isClose = true;
                }
            }
            catch (Exception)
            {
                isClose = false;
            }
            return isClose;
        }

        /// <summary>
        /// Lets a using block release an open reader handle through the same path as Close.
        /// </summary>
        public void Dispose()
        {
            Close();
        }

        /// <summary>
        /// Sets message to an empty string on success, so callers always receive a non-null msg
        /// from this check.
        /// </summary>
        private bool HasDLL(out string message)
        {
            if (!DeviceSDKHelper.HasFile(DllPath))
            {
                message = "未配置读卡器的调用库！";
                return false;
            }
            message = "";
            return true;
        }
    }
}
