/*
 * Drives a card reader through the native mwrf32 library. It can read a card's identifier or a
 * number stored in one data block, and it can write a number into a block and then reset that
 * sector's keys. Each public operation opens the reader itself, either over USB or on a serial
 * port taken from the configured COM name. It then runs the card selection sequence request,
 * anticoll, select; for block access it loads and authenticates a sector key before reading or
 * writing, and it calls Close in a finally block. The handle returned by Init is kept in icdev and
 * used by every native call of that operation, and failures come back as an empty string or false
 * with a message in the out parameter.
 */
using PeltaLin.POSExternalDeviceServiceFramework.CardDevices;
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;

namespace PeltaLin.POSExternalDeviceServiceFramework.CardDevices.Equipments
{
    /// <summary>
    /// MWRF_32读卡器
    /// </summary>
    public class MWRF_32CardDevice : ICardDevice, IDisposable
    {
        /// <summary>
        /// File name checked by HasDLL before any native call; the DllImport attributes below name
        /// the same file literally, so renaming the library means changing both.
        /// </summary>
        public const string DllPath = @"mwrf32.dll";

        /// <summary>
        /// Static, so ReadNumber calls on different instances wait for each other, even though each
        /// instance keeps its own icdev.
        /// </summary>
        private static object syncState = new object();

        //打开端口 
        [DllImport("mwrf32.dll", EntryPoint = "rf_init", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern short Init(byte nPort, int ulBaud);

        //关闭端口 
        [DllImport("mwrf32.dll", EntryPoint = "rf_exit", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern short Exit(int icdev);

        //修改密码 
        [DllImport("mwrf32.dll", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern short rf_changeb3(int icdev, int snr, [MarshalAs(UnmanagedType.LPArray)] byte[] dataKeyA, byte _B0, byte _B1, byte _B2, byte _B3, byte _Bk, [MarshalAs(UnmanagedType.LPArray)] byte[] dataKeyB);

        //寻卡请求 
        [DllImport("mwrf32.dll", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern short rf_request(int icdev, int mode, out ushort tagtype);

        /// <summary>
        /// Overload that returns the card serial as a 32-bit value; ReadNumber and WriteNumber pass
        /// it on to rf_select.
        /// </summary>
        [DllImport("mwrf32.dll", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern short rf_anticoll(int icdev, int bcnt, out UInt32 snr);

        /// <summary>
        /// Overload that fills a caller-supplied byte buffer with the serial; ReadNumber uses it
        /// only when ErrorCardIDReadType is 1.
        /// </summary>
        [DllImport("mwrf32.dll", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern short rf_anticoll(int icdev, int bcnt, [MarshalAs(UnmanagedType.LPArray)] byte[] val);

        [DllImport("mwrf32.dll", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern short rf_select(int icdev, uint snr, out byte size);

        [DllImport("mwrf32.dll", EntryPoint = "rf_authentication_key", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern short Authentication(int icdev, byte mode, byte _BlockNr, [MarshalAs(UnmanagedType.LPArray)] byte[] key);

        //数据转换 (2个字符(ASC码))--(1个字节) 
        [DllImport("mwrf32.dll", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern short a_hex([MarshalAs(UnmanagedType.LPArray)] byte[] asc, [MarshalAs(UnmanagedType.LPArray)] byte[] hex, int len);

        //装载 mifare密码 
        [DllImport("mwrf32.dll", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern short rf_load_key(int icdev, int mode, int secnr, [MarshalAs(UnmanagedType.LPArray)] byte[] keybuff);

        //验证 mifare密码 
        [DllImport("mwrf32.dll", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern short rf_authentication(int icdev, int mode, int secnr);

        //读块 
        [DllImport("mwrf32.dll", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern short rf_read(int icdev, int blocknr, [MarshalAs(UnmanagedType.LPArray)] byte[] databuff);

        //写块 
        [DllImport("mwrf32.dll", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern short rf_write(int icdev, int blocknr, [MarshalAs(UnmanagedType.LPArray)] byte[] databuff);

        // 数据转换 (1个字节)--(2个字符(ASC码))
        [DllImport("mwrf32.dll", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern short hex_a([MarshalAs(UnmanagedType.LPArray)] byte[] hex, [MarshalAs(UnmanagedType.LPArray)] byte[] asc, int len);

        //蜂鸣
        [DllImport("mwrf32.dll", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern short rf_beep(int icdev, int msec);

        /// <summary>
        /// Reader handle from Init, overwritten on every connect and passed to Exit by Close; a
        /// value of 0 or less means the open failed.
        /// </summary>
        protected int icdev = 0;

        #region ICardDevice 成员

        /// <summary>
        /// Returns the card ID or the block content as a string, or an empty string with msg set on
        /// any failure; the reader is opened at the start and closed in finally on every path.
        /// </summary>
        public virtual string ReadNumber(out string msg, CardDeviceSetting setting)
        {
            lock (syncState)
            {
                try
                {
                    // Runs before the port is opened, yet the finally block still calls Close, so
                    // Exit gets whatever handle icdev currently holds.
                    if (!HasDLL(out msg)) return string.Empty;
                    if (setting == null)
                    {
                        msg = "未获取到读卡设置!";
                        return string.Empty;
                    }

                    // Only the exact string "USB" selects the USB path; any other value is treated
                    // as a COM port name.
                    if (setting.Port == "USB")
                    {
                        if (!ConnectToUsbDevice())
                        {
                            msg = "未能连接到设备，请确认连接是否正常，配置是否正确！";
                            return string.Empty;
                        }
                    }
                    else
                    {
                        if (!ConnectToSerialPortDevice(setting.Port, setting.BaudRate))
                        {
                            msg = "未能连接到设备，请确认连接是否正常，配置是否正确！";
                            return string.Empty;
                        }
                    }

                    ushort Tagtype = 0;
                    byte size = 0;
                    uint snr = 0;
                    // The card must go through request, anticoll and select in this order before
                    // its blocks can be authenticated; each step's nonzero status ends the read
                    // with its own message.
                    if (rf_request(icdev, 1, out Tagtype) != 0)
                    { msg = "寻卡失败!request error!"; return string.Empty; }
                    if (rf_anticoll(icdev, 0, out snr) != 0)
                    { msg = "寻卡失败!anticoll error!"; return string.Empty; }
                    byte[] idbuf = new byte[4];
                    // With ErrorCardIDReadType 1, a second anticoll into a 4-byte buffer is tried
                    // and, if it succeeds, its bytes are returned as hex without selecting the
                    // card; if it fails, the normal select path continues.
                    if (setting.ErrorCardIDReadType == 1)
                    {
                        if (rf_anticoll(icdev, 0, idbuf) == 0)
                        {
                            return ReadCardID(idbuf, out msg);
                        }
                    }
                    if (rf_select(icdev, snr, out size) != 0)
                    { msg = "寻卡失败!select error!"; return string.Empty; }

                    // This changes the caller's setting object, so the zero sector and block stay
                    // set after the call.
                    if (setting.CardReadMode == CardReadMode.CardID)
                    {
                        //读取卡ID时，不验证
                        setting.CardNumberSector = 0;
                        setting.CardNumberBlock = 0;
                    }
                    switch (setting.CardReadMode)
                    {
                        case CardReadMode.CardID:
                            // BitConverter emits the serial in the machine's byte order, lowest
                            // byte first on little-endian hardware, so the hex text follows that
                            // order.
                            return ReadCardID(BitConverter.GetBytes(snr), out msg);
                        case CardReadMode.CardNumber:
                            // Used when no RFCardKey is configured; a configured key replaces it
                            // below.
                            byte[] key = new byte[6] { 0xff, 0xff, 0xff, 0xff, 0xff, 0xff };
                            if (!string.IsNullOrEmpty(setting.RFCardKey))
                            {
                                // Short keys are padded on the left with F and long ones cut to
                                // their first 12 characters, e.g. "1234" becomes "FFFFFFFF1234".
                                string _tempkey = setting.RFCardKey.PadLeft(12, 'F').Substring(0, 12);
                                key = BinaryConverter.ToByteArray(_tempkey);
                            }
                            // The key is loaded and authenticated with setting.RFCardKeyMode; the
                            // write path always uses mode 0 instead.
                            short status = rf_load_key(icdev, (int)setting.RFCardKeyMode, setting.CardNumberSector, key);
                            if (status != 0)
                            {
                                msg = "装载密码失败！";
                                return string.Empty;
                            }
                            status = rf_authentication(icdev, (int)setting.RFCardKeyMode, setting.CardNumberSector);
                            if (status != 0)
                            {
                                msg = "认证失败！";
                                return string.Empty;
                            }
                            // Passes setting.DataType as dataType, so both type checks inside
                            // ReadCardNumber see the same value here.
                            return ReadCardNumber(setting.DataType, setting.CardNumberSector, setting.CardNumberBlock, setting, out msg);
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
                    // Runs on success, failure and exception, so no reader handle is left open
                    // between calls.
                    Close();
                }
            }
        }

        public void Dispose()
        {
            this.Close();
        }

        /// <summary>
        /// Tries the all-F key first and, if that attempt fails for any reason, retries with the
        /// configured key; msg then holds only the second attempt's result.
        /// </summary>
        public bool WriteNumber(out string msg, CardDeviceSetting setting, string inputNumber)
        {
            if (this.WriteNumber(out msg, setting, inputNumber, "FFFFFFFFFFFF"))
            {
                return true;
            }
            // A null setting yields a null key here, which the four-argument overload pads to all
            // F.
            return this.WriteNumber(out msg, setting, inputNumber, setting?.RFCardKey);
        }
        /// <summary>
        /// Writes one 16-byte block and then rewrites the sector's keys; unlike ReadNumber this
        /// runs without taking syncState.
        /// </summary>
        public bool WriteNumber(out string msg, CardDeviceSetting setting, string inputNumber, string cardKey)
        {
            try
            {
                if (string.IsNullOrEmpty(inputNumber))
                {
                    msg = "请先输入卡面号!";
                    return false;
                }
                if (!HasDLL(out msg)) return false;
                if (setting == null)
                {
                    msg = "未获取到读卡设置!";
                    return false;
                }
                if (setting.Port == "USB")
                {
                    if (!ConnectToUsbDevice())
                    {
                        msg = "未能连接到设备，请确认连接是否正常，配置是否正确！";
                        return false;
                    }
                }
                else
                {
                    if (!ConnectToSerialPortDevice(setting.Port, setting.BaudRate))
                    {
                        msg = "未能连接到设备，请确认连接是否正常，配置是否正确！";
                        return false;
                    }
                }

                // The number is turned into 16 bytes by SectorBlockDataConverter according to the
                // setting; a null or empty result stops before the card is touched.
                byte[] data = SectorBlockDataConverter.GetBytes(setting, inputNumber, 16);
                if (data == null || data.Length == 0)
                {
                    msg = "未能转成设置的数据结构！";
                    return false;
                }

                ushort Tagtype = 0;
                byte size = 0;
                uint snr = 0;
                if (rf_request(icdev, 1, out Tagtype) != 0)
                {
                    msg = "寻卡失败!request error!";
                    return false;
                }
                if (rf_anticoll(icdev, 0, out snr) != 0)
                {
                    msg = "寻卡失败!anticoll error!";
                    return false;
                }
                if (rf_select(icdev, snr, out size) != 0)
                {
                    msg = "寻卡失败!select error!";
                    return false;
                }
                short status;

                byte[] beforekeychar = new byte[17];
                byte[] beforekey = new byte[7];
                // The key text is padded to 12 hex characters as in ReadNumber, then a_hex packs
                // each pair of ASCII characters into one byte, giving 6 key bytes in beforekey.
                beforekeychar = System.Text.Encoding.ASCII.GetBytes((cardKey??"").PadLeft(12, 'F').Substring(0, 12));
                //  数据转换 (2个字符(ASC码))--(1个字节) 
                a_hex(beforekeychar, beforekey, 12);
                // Mode 0 is passed here and in rf_authentication no matter what RFCardKeyMode
                // says.
                status = rf_load_key(icdev, 0, setting.CardNumberSector, beforekey);
                if (status != 0)
                {
                    msg = "装载密码失败！";
                    return false;
                }
                status = rf_authentication(icdev, 0, setting.CardNumberSector);
                if (status != 0)
                {
                    msg = "认证失败！";
                    return false;
                }
                // The absolute block index is sector times 4 plus block, e.g. sector 2, block 1
                // gives block 9.
                status = rf_write(icdev, (setting.CardNumberSector * 4) + setting.CardNumberBlock, data);
                if (status == 0)
                {
                    // Success is not returned yet; the key change below still has to succeed.
                    msg = "写卡成功！";
                }
                else
                {
                    msg = "写卡失败！";
                    return false;
                }
                // Whichever key slot is not chosen by RFCardKeyMode gets the all-F key.
                byte[] defaultkey = BinaryConverter.ToByteArray("FFFFFFFFFFFF");
                //根据设置的密码写入
                string configkey = (setting.RFCardKey ?? string.Empty).PadLeft(12, 'F').Substring(0, 12);
                byte[] configkeys = BinaryConverter.ToByteArray(configkey);
                // The configured key goes into the A slot for AKey mode or the B slot for BKey
                // mode, with the fixed access bytes shown. A failure here returns false even
                // though the block was already written.
                status = rf_changeb3(icdev, setting.CardNumberSector, setting.RFCardKeyMode == RFCardKeyMode.AKey ? configkeys : defaultkey, 0, 0, 0, 1, 0, setting.RFCardKeyMode == RFCardKeyMode.BKey ? configkeys : defaultkey);
                if (status == 0)
                {
                    msg = "写卡成功！";
                    return true;
                }
                else
                {
                    msg = "写入卡扇区密码失败！";
                    return false;
                }
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                return false;
            }
            finally
            {
                Close();
            }
        }
        /// <summary>
        /// 设置蜂鸣5毫秒
        /// </summary>
        /// <returns></returns>
        private bool ConnectToUsbDevice()
        {
            // Starts as true, so only a failed Init or an exception turns the result false.
            bool status = true;
            try
            {
                // Port 0 and baud 0 are the values this code passes for the USB case.
                icdev = Init(0, 0);
                status = icdev > 0;
                if (!status)
                    LoggerFactory.GetLogger().Info(String.Format("打开读卡器(usb)失败,错误码：{0}！", icdev));
                // The beep is sent after the status check, with whatever handle Init returned.
                rf_beep(icdev, 5);
            }
            catch (Exception e)
            {
                status = false;
                LoggerFactory.GetLogger().Info("打开读卡器(usb)失败！", e);
            }
            return status;
        }

        /// <summary>
        /// The port name is reduced to its number by removing "COM"; a name that does not parse as
        /// a byte leaves the result false and icdev unchanged.
        /// </summary>
        private bool ConnectToSerialPortDevice(string port, int band)
        {
            bool status = false;
            try
            {
                byte portNo;
                if (byte.TryParse(port.Replace("COM", ""), out portNo))
                {
                    // The native port number is one less than the COM number, e.g. "COM3" opens
                    // port 2.
                    portNo--;
                    icdev = Init(portNo, band);
                    status = icdev > 0;
                    if (!status)
                        LoggerFactory.GetLogger().Info(String.Format("打开读卡器(serialport)失败,错误码：{0}！", icdev));
                }

            }
            catch (Exception e)
            {
                status = false;
                LoggerFactory.GetLogger().Info("打开读卡器(serialport)失败！", e);
            }
            return status;
        }

        /// <summary>
        /// Called by Dispose and in the finally blocks of ReadNumber and WriteNumber; returns true
        /// only when Exit returns 0, and logs but never throws on failure.
        /// </summary>
        public bool Close()
        {
            bool status = true;
            try
            {
                status = Exit(icdev) == 0;
                if (!status)
                {
                    LoggerFactory.GetLogger().Info("关闭读卡器失败！icdev：" + icdev);
                }
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().Info("关闭读卡器失败！", e);
                status = false;
            }
            return status;
        }

        /// <summary>
        /// 根据卡扇区密码读卡号
        /// </summary>
        /// <param name="dataType"></param>
        /// <param name="sector"></param>
        /// <param name="block"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        protected virtual string ReadCardNumber(SectorBlockDataType dataType, int sector, int block, CardDeviceSetting setting, out string msg)
        {
            try
            {
                msg = "";
                int i = 0;
                // The read buffer holds exactly one 16-byte block.
                byte[] data = new byte[16];
                byte[] strdata = new byte[32];
                for (i = 0; i < 16; i++) data[i] = 0;
                for (i = 0; i < 32; i++) strdata[i] = 0;
                // Uses the same sector times 4 plus block addressing as the write, e.g. sector 1,
                // block 2 reads block 6.
                short status = rf_read(icdev, (sector * 4) + block, data);
                if (status == 0)
                {
                    // Keeps bytes Start through End inclusive, e.g. Start 2 and End 5 give the 4
                    // bytes at indexes 2 to 5; with End 0 or Start not below End the whole block
                    // is kept.
                    if (setting.End > 0 && setting.Start < setting.End)
                    {
                        data = data.Skip(setting.Start).Take(setting.End - setting.Start + 1).ToArray();
                    }
                    // This check uses setting.DataType, while the final conversion uses the
                    // dataType parameter.
                    if (setting?.DataType == SectorBlockDataType.SpecifyTerminator)
                    {
                        string stringData = SectorBlockDataConverter.ToString(SectorBlockDataType.ASCII, data);
                        if (!string.IsNullOrEmpty(setting?.SpecifyTerminator))
                        {
                            // Cuts the ASCII text just before the first occurrence of the
                            // terminator, e.g. "12345#..." with "#" gives "12345"; without a match
                            // the full text is returned.
                            int endIndex = stringData.IndexOf(setting?.SpecifyTerminator);
                            if (endIndex >= 0)
                                stringData = stringData.Substring(0, endIndex);
                        }
                        return stringData;
                    }
                    return SectorBlockDataConverter.ToString(dataType, data);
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
        /// 读CardID
        /// </summary>
        /// <param name="cardIdBuffer"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        private string ReadCardID(byte[] cardIdBuffer, out string msg)
        {
            try
            {
                msg = string.Empty;
                // Converts the raw ID bytes to hex text; any exception becomes msg and an empty
                // result.
                return SectorBlockDataConverter.ToString(SectorBlockDataType.Hex, cardIdBuffer);
            }
            catch (Exception ex)
            {
                msg = ex.Message;
            }
            return string.Empty;
        }

        #endregion

        /// <summary>
        /// Checks only that the library file is present, putting a ready-made message in message
        /// when it is not.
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
