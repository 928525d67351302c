/*
 * Reads a card's serial number through the native library sdtapi.dll; writing is refused.
 * ReadNumber checks for the library, opens the port with InitComm, and continues only when
 * Routon_IC_FindCard returns 1. In CardNumber mode it then reads the serial with
 * Routon_IC_HL_ReadCardSN, can slice it by setting.Start and End, and converts it to text.
 * CloseComm runs in a finally block. There is no lock, and the only field kept between calls is
 * comNumber.
 */
using System;
using System.Linq;
using PeltaLin.Infrastructure.Data.Log;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace PeltaLin.POSExternalDeviceServiceFramework.CardDevices.Equipments
{
    /// <summary>
    /// 晶伦IC卡读卡器
    /// </summary>
    public class JINGLUN_ICCardDevice : ICardDevice, IDisposable
    {
        /// <summary>
        /// Set by ConnectToDevice from the port text; byte.TryParse leaves it 0 when the text does
        /// not parse.
        /// </summary>
        byte comNumber = 0;
        #region sdtapi---api
        public const string DllPath = "sdtapi.dll";
        [DllImport(DllPath, CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall, EntryPoint = "InitComm")]
        public static extern Int32 InitComm(int iPort);

        [DllImport(DllPath, CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall, EntryPoint = "CloseComm")]
        public static extern Int32 CloseComm();

        [DllImport(DllPath, CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall, EntryPoint = "Routon_IC_FindCard")]
        public static extern Int32 Routon_IC_FindCard();

        [DllImport(DllPath, CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall, EntryPoint = "Routon_IC_HL_ReadCardSN")]
        public static extern Int32 Routon_IC_HL_ReadCardSN([MarshalAs(UnmanagedType.LPArray)] byte[] SN);

        [DllImport(DllPath, CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall, EntryPoint = "Routon_IC_HL_ReadCard")]
        public static extern Int32 Routon_IC_HL_ReadCard(int SID, int BID, int KeyType, [MarshalAs(UnmanagedType.LPArray)] byte[] Key, [MarshalAs(UnmanagedType.LPArray)] byte[] data);

        #endregion

        /// <summary>
        /// Returns text only in CardNumber mode. Every other mode, CardID included, leaves the
        /// switch and ends with the generic failure message; the finally block closes the port on
        /// every path.
        /// </summary>
        public virtual string ReadNumber(out string msg, CardDeviceSetting setting)
        {
            msg = string.Empty;
            try
            {
                if (!DeviceSDKHelper.HasFile(DllPath))
                {
                    msg = "未配置读卡器的调用库！";
                    return string.Empty;
                }
                if (!ConnectToDevice(setting.Port, setting.BaudRate))
                {
                    msg = "未能连接到设备，请确认连接是否正常，配置是否正确！";
                    return string.Empty;
                }
                // Only a status of 1 lets the read continue; 0, 2 and any other value each return
                // an empty string with their own message.
                int iFindstatus = Routon_IC_FindCard();
                switch (iFindstatus)
                {
                    case 1:
                        break;
                    case 0:
                        msg = "未找到卡，请确认连接是否正常，或存在多个读卡器无法导致无法识别！";
                        return string.Empty;
                    case 2:
                        msg = "目前只识别Mifare1卡，若需适配，请联系开发人员！";
                        return string.Empty;
                    default:
                        msg = "不明卡错误码，请联系开发人员！";
                        return string.Empty;
                }
                CardReadMode newReadMode = setting.CardReadMode;
                switch (newReadMode)
                {
                    case CardReadMode.CardID:
                        break;
                    case CardReadMode.CardNumber:
                        return ReadCardNumber(setting.DataType, setting.CardNumberSector, setting.CardNumberBlock, setting, out msg);
                }
                msg = "未能读取到卡号！";
                return string.Empty;
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                return string.Empty;
            }
            finally
            {
                this.Close();
            }
        }
        public void Dispose()
        {
            this.Close();
        }

        /// <summary>
        /// Reads the serial number into a zeroed 16-byte buffer, and a status of 1 means success.
        /// When End is positive and greater than Start, bytes Start through End inclusive are kept,
        /// e.g. Start 2 and End 5 keep the four bytes at indices 2 to 5; otherwise all 16 bytes are
        /// converted.
        /// </summary>
        protected virtual string ReadCardNumber(SectorBlockDataType dataType, int sector, int block, CardDeviceSetting setting, out string msg)
        {
            try
            {
                msg = "";
                int i = 0;
                byte[] macSn = new byte[16];
                for (i = 0; i < macSn.Length; i++)
                    macSn[i] = 0;
                int iStatus1 = Routon_IC_HL_ReadCardSN(macSn);
                if (iStatus1 == 1)
                {
                    if (setting.End > 0 && setting.Start < setting.End)
                    {
                        // Skip and Take stop at the end of the array, so an End beyond index 15
                        // yields fewer bytes instead of throwing.
                        macSn = macSn.Skip(setting.Start).Take(setting.End - setting.Start + 1).ToArray();
                    }
                    if (setting?.DataType == SectorBlockDataType.SpecifyTerminator)
                    {
                        // The text is decoded as ASCII and cut before the first occurrence of the
                        // terminator, e.g. "8812#00" with terminator "#" gives "8812".
                        string s = SectorBlockDataConverter.ToString(SectorBlockDataType.ASCII, macSn);
                        if (!string.IsNullOrEmpty(setting?.SpecifyTerminator))
                        {
                            int i2 = s.IndexOf(setting?.SpecifyTerminator);
                            if (i2 >= 0)
                                s = s.Substring(0, i2);
                        }
                        return s;
                    }

                    return SectorBlockDataConverter.ToString(dataType, macSn);
                }
                msg = "读取卡号失败！";
                return string.Empty;
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                return string.Empty;
            }
        }

        /// <summary>
        /// Always fails before any connection is opened, so there is nothing to close.
        /// </summary>
        public bool WriteNumber(out string msg, CardDeviceSetting setting, string inputNumber)
        {
            msg = "该读卡器不支持写卡！";
            return false;
        }
        /// <summary>
        /// Passes the number after "COM" when it fits in a byte, e.g. "COM4" passes 4; any other
        /// text, such as "USB", passes 1001. Success means InitComm returned exactly 1, and a null
        /// port throws inside the try and counts as failure.
        /// </summary>
        private bool ConnectToDevice(string port, int band)
        {
            Int32 status = -1;
            try
            {
                if (byte.TryParse(port.Replace("COM", ""), out comNumber))
                {
                    status = InitComm(comNumber);
                }
                else
                    status = InitComm(1001);
            }
            catch (Exception)
            {
                status = -1;
            }
            return status == 1;
        }
        /// <summary>
        /// Calls CloseComm whether or not the port was opened. An exception is swallowed and
        /// reported as false, and no caller here reads the result.
        /// </summary>
        private bool Close()
        {
            bool success = false;
            try
            {
                CloseComm();
                success = true;
            }
            catch (Exception)
            {
                success = false;
            }
            return success;
        }
    }

}
