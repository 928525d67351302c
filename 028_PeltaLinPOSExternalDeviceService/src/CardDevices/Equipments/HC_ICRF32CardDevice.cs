/*
 * Reads a card number or card serial through the native library hc_icrf32.dll, and writes a number
 * to SLE4442 memory cards. Each public call opens the reader with ConnectToDevice, works against
 * the handle kept in icdev, and releases it through Close in a finally block, so no connection
 * outlives a call; ReadNumber also holds a static lock for its whole run. ReadNumber branches on
 * CardReadMode. CardID hex-formats the serial found by rf_card. CardNumber probes with chk_4442,
 * then either reads SLE4442 memory by offset or authenticates and reads one contact-less block,
 * and finally strips and filters the text. Port, baud rate, offsets, key and data type from the
 * setting drive every step.
 */
using System;
using System.Text;
using PeltaLin.Infrastructure.Data.Log;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace PeltaLin.POSExternalDeviceServiceFramework.CardDevices.Equipments
{
    /// <summary>
    /// 德传IC卡读卡器:sle4442,ICRF32
    /// </summary>
    public class HC_ICRF32CardDevice : ICardDevice, IDisposable
    {
        /// <summary>
        /// Shared by all instances, so ReadNumber calls on any instance run one at a time;
        /// WriteNumber does not take this lock.
        /// </summary>
        private static object syncState = new object();

        /// <summary>
        /// Handle returned by hc_init. A value of 0 or below means no open device, which
        /// ConnectToDevice and Close both test, and Close resets it to 0 after hc_exit.
        /// </summary>
        protected int icdev = 0;

        #region dll---api

        /// <summary>
        /// Library name used by every import below and passed to DeviceSDKHelper.HasFile before any
        /// connection is tried.
        /// </summary>
        public const string DllPath = "hc_icrf32.dll";
        /// <summary>
        /// Opens the reader on a port number and baud rate; ConnectToDevice stores the result in
        /// icdev and treats 0 or below as failure.
        /// </summary>
        [DllImport(DllPath, CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall, EntryPoint = "hc_init")]
        public static extern int hc_init(short port, uint baud);

        [DllImport(DllPath, CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall, EntryPoint = "hc_exit")]
        public static extern short hc_exit(int icdev);

        /// <summary>
        /// ReadCardNumber treats a return of 0 as an SLE4442 card being present and any other value
        /// as a contact-less card.
        /// </summary>
        [DllImport(DllPath, CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall, EntryPoint = "chk_4442")]
        public static extern short chk_4442(int icdev);

        /// <summary>
        /// Reads len bytes of card memory starting at offset into data_buffer, so the buffer must
        /// hold at least len bytes; ReadCardNumber_4442 treats 0 as success.
        /// </summary>
        [DllImport(DllPath, CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall, EntryPoint = "srd_4442")]
        public static extern short srd_4442(int icdev, short offset, short len, [MarshalAs(UnmanagedType.LPArray)] byte[] data_buffer);

        /// <summary>
        /// Writes len bytes from data_buffer to card memory starting at offset; WriteNumber treats
        /// 0 as success.
        /// </summary>
        [DllImport(DllPath, CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall, EntryPoint = "swr_4442")]
        public static extern short swr_4442(int icdev, short offset, short len, [MarshalAs(UnmanagedType.LPArray)] byte[] data_buffer);
        #region 安全型，与swr_4442，srd_4442的区别不大，省略。
        [DllImport(DllPath)]
        public static extern short prd_4442(IntPtr icdev, short len, Byte[] data_buffer);
        [DllImport(DllPath)]
        public static extern short pwr_4442(IntPtr icdev, short offset, short len, Byte[] data_buffer);

        #endregion

        #region 数据保护型
        /// <summary>
        /// 密码校验
        /// 调用本命令前要用户卡未被锁死（23H<7>=1领）
        /// 校验成功可以开始对卡片进行读写操作
        /// </summary>
        /// <param name="icdev"></param>
        /// <param name="len">密码长度</param>
        /// <param name="data_buffer">用户密码</param>
        /// <returns></returns>
        [DllImport(DllPath)]
        public static extern short csc_4442(IntPtr icdev, short len, Byte[] data_buffer);

        /// <summary>
        /// 写入用户区数据
        /// 本命令必须要校验卡时通过（调用csc_4442成功）
        /// </summary>
        /// <param name="icdev"></param>
        /// <param name="len"></param>
        /// <param name="data_buffer"></param>
        /// <returns></returns>
        [DllImport(DllPath)]
        public static extern short wsc_4442(IntPtr icdev, short len, Byte[] data_buffer);

        /// <summary>
        /// 在密码校验成功的基础上，读取用户区数据。会影响错误计数器的结果是块 1 的 RC_B2 四位上的比特值
        /// </summary>
        /// <param name="icdev"></param>
        /// <param name="len">读出数据的字节数（4个字节）</param>
        /// <param name="data_buffer">存放返回数据数组指针回传的数据是按2的倍数进行回传</param>
        /// <returns>读取成功返回 0,出错则返回检错标志。</returns>
        [DllImport(DllPath)]
        public static extern short rsc_4442(IntPtr icdev, short len, Byte[] data_buffer);

        /// <summary>
        /// 在密码校验的基础上，读取用户区数据
        /// </summary>
        /// <param name="icdev"></param>
        /// <param name="counter">错误计数器的结果，比如现在出错了几次。</param>
        /// <returns></returns>
        [DllImport(DllPath)]
        public static extern short rsct_4442(IntPtr icdev, out short counter);

        #endregion
        #endregion

        #region ICRF32 rf---api

        [DllImport(DllPath, EntryPoint = "rf_select")]
        public static extern short rf_select(IntPtr icdev, uint _Snr, out byte _Size);

        /// <summary>
        /// Finds a card and returns its serial in _Snr; every call here passes mode 1 and checks
        /// for a status of 0.
        /// </summary>
        [DllImport(DllPath, CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall, EntryPoint = "rf_card")]
        public static extern short rf_card(int icdev, byte _Mode, out UInt64 _Snr);

        [DllImport(DllPath, EntryPoint = "rf_halt")]
        public static extern short rf_halt(IntPtr icdev);

        [DllImport(DllPath, EntryPoint = "rf_authentication")]
        public static extern short rf_authentication(IntPtr icdev, byte _Mode, byte _SecNr);

        ///<summary>
        /// 密钥验证
        ///</summary>
        ///<param name="KeyNr">装入密钥序号</param>
        /// <param name="Adr">读写块地址</param>
        [DllImport(DllPath)]
        public static extern short rf_authentication_2(IntPtr icdev, byte _Mode, byte KeyNr, byte Adr);

        ///<summary>
        /// 密钥验证(以字节数组的方式输入密钥)
        ///</summary>
        [DllImport(DllPath, CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall, EntryPoint = "rf_authentication_key")]
        public static extern short rf_authentication_key(int icdev, byte _Mode, byte _BlockNr, [MarshalAs(UnmanagedType.LPArray)] byte[] _Key);

        /// <summary>
        /// 密钥验证(以字符串的方式输入密钥)
        /// </summary>
        [DllImport(DllPath)]
        public static extern short rf_authentication_key_hex(IntPtr icdev, byte _Mode, byte _BlockNr, string _Key);

        /// <summary>
        /// Reads one block into _Data; the only caller passes a 16-byte buffer.
        /// </summary>
        [DllImport(DllPath, CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall, EntryPoint = "rf_read")]
        public static extern short rf_read(int icdev, byte _Adr, [MarshalAs(UnmanagedType.LPArray)] byte[] _Data);

        [DllImport(DllPath, CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall, EntryPoint = "rf_read_hex")]
        public static extern short rf_read_hex(int icdev, byte _Adr, Byte[] _Data);

        [DllImport(DllPath)]
        public static extern short rf_write(IntPtr icdev, byte _Adr, Byte[] _Data);

        [DllImport(DllPath)]
        public static extern short rf_write_hex(IntPtr icdev, byte _Adr, string _Data);

        [DllImport(DllPath)]
        public static extern short rf_load_key(IntPtr icdev, byte _Mode, byte _SecNr, Byte[] _NKey);

        [DllImport(DllPath)]
        public static extern short rf_load_key_hex(IntPtr icdev, byte _Mode, byte _SecNr, string _NKey);

        [DllImport(DllPath)]
        public static extern short rf_increment(IntPtr icdev, byte _Adr, UInt32 _Value);

        [DllImport(DllPath)]
        public static extern short rf_decrement(IntPtr icdev, byte _Adr, UInt32 _Value);
        /// <summary>
        /// 初始化数值块(必须保证该块是一个完整的数值块)
        /// </summary>
        [DllImport(DllPath)]
        public static extern short rf_initval(IntPtr icdev, byte _Adr, UInt32 _Value);

        [DllImport(DllPath)]
        public static extern short rf_readval(IntPtr icdev, byte _Adr, out UInt32 _Value);

        /// <summary>
        /// 改变块3(每一扇区的最后一个块)的存取控制和密钥，注意，注意!!!\r\n控制字节 g[0],g[1],g[2];按每8位二进制为0或1，表示块0,块1,块2对应的存取方式(读写加减等)。
        /// </summary>
        [DllImport(DllPath)]
        public static extern short rf_changeb3(IntPtr icdev, byte _SecNr, byte[] _KeyA, byte _B0, byte _B1, byte _B2, byte _B3, byte _Bk, byte[] _KeyB);

        #endregion

        #region 通用型

        /// <summary>
        /// ConnectToDevice calls this with 30 right after a successful open.
        /// </summary>
        [DllImport(DllPath, CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall, EntryPoint = "dv_beep")]
        public static extern short dv_beep(int icdev, short time);

        #endregion

        /// <summary>
        /// Returns the card number or serial as text, or an empty string with msg explaining why;
        /// each path, including exceptions and early returns, ends in Close so the device is
        /// released before the lock is freed.
        /// </summary>
        public virtual string ReadNumber(out string msg, CardDeviceSetting setting)
        {
            lock (syncState)
            {
                try
                {
                    if (!DeviceSDKHelper.HasFile(DllPath))
                    {
                        msg = "未配置读卡器的调用库！";
                        return string.Empty;
                    }

                    // The device is opened on every read and closed again when the read
                    // finishes.
                    if (!ConnectToDevice(setting.Port, setting.BaudRate))
                    {
                        msg = "未能连接到设备，请确认连接是否正常，配置是否正确！";
                        return string.Empty;
                    }

                    // This changes the caller's setting object, and the zeroed sector and block
                    // stay in place after the call returns.
                    if (setting.CardReadMode == CardReadMode.CardID)
                    {
                        //读卡ID只需要不是-1 ，不然就控制不让写了
                        setting.CardNumberSector = 0;
                        setting.CardNumberBlock = 0;
                    }
                    // Keeps only the low 32 bits of the serial, e.g. an rf_card serial of
                    // 0x00000001A2B3C4D5 becomes 0xA2B3C4D5, which BitConverter.GetBytes lays out
                    // as D5 C4 B3 A2 on a little-endian host.
                    UInt32 writeValue = 0;
                    if (setting.CardReadMode == CardReadMode.CardID)
                    {
                        UInt64 snr;
                        if (rf_card(icdev, 1, out snr) != 0)
                        {
                            msg = "寻卡失败!rf_card error!";
                            return string.Empty;
                        }
                        writeValue = (UInt32)snr;
                    }

                    // A mode other than CardID or CardNumber reaches the default branch and
                    // returns an empty result.
                    switch (setting.CardReadMode)
                    {
                        case CardReadMode.CardID:
                            // The buffer holds the four bytes of the card serial found by rf_card,
                            // so CardID mode returns the hex text of those bytes.
                            return ReadCardID(BitConverter.GetBytes(writeValue), out msg);
                        case CardReadMode.CardNumber:
                            return ReadCardNumber(out msg, setting);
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
                    Close();
                }
            }
        }
        public void Dispose()
        {
            this.Close();
        }

        #region Read Card Number
        /// <summary>
        /// Picks the card path by the chk_4442 result, then cleans the raw text so that only a run
        /// of ASCII letters and digits is returned.
        /// </summary>
        private string ReadCardNumber(out string msg, CardDeviceSetting setting)
        {
            string s = "";

            short status = chk_4442(icdev);
            if (status == 0)//4442
            {
                s = ReadCardNumber_4442(out msg, setting);
            }
            else
            {
                s = ReadCardNumber_RF(out msg, setting);
            }

            // Strips every leading "no." in any letter case, e.g. "No.no.A12" becomes "A12".
            for (; s.ToLower().StartsWith("no."); s = s.Substring(3)) { }
            if (!string.IsNullOrEmpty(s))
            {
                // new char[1] holds a single '\0', so only trailing NUL padding left from the
                // fixed-size card buffer is trimmed.
                s = s.TrimEnd(new char[1]);
                // With Multiline, ^ and $ also match at line breaks, so the first line made only
                // of letters and digits is kept, e.g. "AB12\nX-Y" gives "AB12". Any other
                // character, such as a space in "A 1", gives no match, whose Value is empty.
                System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("^[a-zA-Z0-9]+$",
                      System.Text.RegularExpressions.RegexOptions.Multiline);
                s = regex.Match(s).Value;
            }
            // Replaces any more specific message from the read path whenever the cleaned result is
            // empty.
            if (string.IsNullOrEmpty(s))
                msg = "读取卡号失败！";
            return s;
        }

        /// <summary>
        /// Reads SLE4442 memory and converts it according to setting.DataType. SpecifyTerminator
        /// decodes the bytes as ASCII and cuts them at the terminator text.
        /// </summary>
        protected virtual string ReadCardNumber_4442(out string msg, CardDeviceSetting setting)
        {
            msg = "";
            // Rejects a reversed range before allocating, because a negative length would make the
            // array constructor throw.
            if (setting.SLE4442End < setting.SLE4442Start)
            {
                msg = "SLE4442结束位不允许小于起始位";
                return "";
            }
            // The range is end-exclusive, e.g. SLE4442Start 32 and SLE4442End 48 read 16 bytes
            // from offset 32; equal bounds give an empty buffer.
            byte[] data_buffer = new byte[setting.SLE4442End - setting.SLE4442Start];
            for (int i = 0; i < data_buffer.Length; i++)
                data_buffer[i] = 0;

            short result = srd_4442(icdev, (short)setting.SLE4442Start, (short)data_buffer.Length, data_buffer);
            if (result == 0)
            {
                // Everything from the first occurrence of the terminator is dropped, e.g.
                // "12345#xyz" with terminator "#" gives "12345". An empty or absent terminator
                // returns the full text.
                if (setting?.DataType == SectorBlockDataType.SpecifyTerminator)
                {
                    string s = SectorBlockDataConverter.ToString(SectorBlockDataType.ASCII, data_buffer);
                    if (!string.IsNullOrEmpty(setting?.SpecifyTerminator))
                    {
                        int i = s.IndexOf(setting?.SpecifyTerminator);
                        if (i >= 0)
                            s = s.Substring(0, i);
                    }
                    return s;
                }
                string newNumber = SectorBlockDataConverter.ToString(setting.DataType, data_buffer);

                return newNumber;
            }
            else
            {
                msg = "读取卡号失败！";
                return string.Empty;
            }
        }

        /// <summary>
        /// Reads one block of a contact-less card in three steps: find the card, authenticate the
        /// block with the configured key, then read it. A failing step returns an empty string with
        /// its own message.
        /// </summary>
        protected virtual string ReadCardNumber_RF(out string msg, CardDeviceSetting setting)
        {
            msg = "";
            int blockSector = setting.CardNumberSector;
            int blockBit = setting.CardNumberBlock;
            // Default key of six 0xFF bytes, used when RFCardKey is empty.
            Byte[] newMyKey = { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF };
            if (!string.IsNullOrEmpty(setting.RFCardKey))
            {
                // Brings the key text to exactly 12 characters by left-padding with 'F' and
                // cutting the rest, e.g. "A0B1" becomes "FFFFFFFFA0B1" and a 14-character key
                // keeps its first 12; BinaryConverter.ToByteArray then turns the text into the key
                // bytes.
                string newKey = setting.RFCardKey.PadLeft(12, 'F').Substring(0, 12);
                newMyKey = Infrastructure.Data.BinaryConverter.ToByteArray(newKey);
            }
            UInt64 Snr;
            short status;

            // In CardNumber mode ReadNumber has not called rf_card, so this is the card selection
            // that the authentication below relies on.
            status = rf_card(icdev, 1, out Snr);
            if (status != 0)
            {
                msg = "寻卡失败!rf_card error!";
                return string.Empty;
            }
            // The absolute block number is sector * 4 + block, e.g. sector 2, block 1 gives 9. A
            // result above 255 or below 0 makes Convert.ToByte throw, which reaches ReadNumber's
            // catch.
            status = rf_authentication_key(icdev, 1, Convert.ToByte(blockSector * 4 + blockBit), newMyKey);
            if (status != 0)
            {
                msg = "认证失败！";
                return string.Empty;
            }
            byte[] data_buffer = new byte[16];//NULL,这里是读块
            for (int i = 0; i < 16; i++)
                data_buffer[i] = 0;
            // Reads the same block number that was just authenticated.
            status = rf_read(icdev, Convert.ToByte(blockSector * 4 + blockBit), data_buffer);
            if (status == 0)
            {
                // The terminator rule matches the SLE4442 path: decode the bytes as ASCII and cut
                // them before the first occurrence of the terminator.
                if (setting?.DataType == SectorBlockDataType.SpecifyTerminator)
                {
                    string s = SectorBlockDataConverter.ToString(SectorBlockDataType.ASCII, data_buffer);
                    if (!string.IsNullOrEmpty(setting?.SpecifyTerminator))
                    {
                        int i = s.IndexOf(setting?.SpecifyTerminator);
                        if (i >= 0)
                            s = s.Substring(0, i);
                    }
                    return s;
                }
                string newNumber = SectorBlockDataConverter.ToString(setting.DataType, data_buffer);

                return newNumber;
            }
            else
            {
                msg = "读取卡号失败！";
                return string.Empty;
            }
        }

        #endregion

        /// <summary>
        /// Converts the serial bytes to hex text through SectorBlockDataConverter; a conversion
        /// exception becomes msg and the result is empty.
        /// </summary>
        private string ReadCardID(byte[] cardIdBuffer, out string msg)
        {
            try
            {
                msg = string.Empty;
                return SectorBlockDataConverter.ToString(SectorBlockDataType.Hex, cardIdBuffer);
            }
            catch (Exception ex)
            {
                msg = ex.Message;
            }
            return string.Empty;
        }

        /// <summary>
        /// 写入指定卡号
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="setting"></param>
        /// <param name="inputNumber"></param>
        /// <returns></returns>
        public bool WriteNumber(out string msg, CardDeviceSetting setting, string inputNumber)
        {
            try
            {
                if (string.IsNullOrEmpty(inputNumber))
                {
                    msg = "请先输入卡面号!";
                    return false;
                }
                if (!DeviceSDKHelper.HasFile(DllPath))
                {
                    msg = "未配置读卡器的调用库！";
                    return false;
                }
                if (!ConnectToDevice(setting.Port, setting.BaudRate))
                {
                    msg = "未能连接到设备，请确认连接是否正常，配置是否正确！";
                    return false;
                }
                // Encodes the number according to the setting, passing 128 as the size argument; a
                // null or empty result stops before anything is written.
                byte[] writerArray = SectorBlockDataConverter.GetBytes(setting, inputNumber, 128);
                if (writerArray == null || writerArray.Length == 0)
                {
                    msg = "未能转成设置的数据结构！";
                    return false;
                }

                // Writes 100 bytes starting at SLE4442Start, the offset the read takes the number
                // from.
                short status = swr_4442(icdev, (short)setting.SLE4442Start, 100, writerArray);

                if (status == 0)
                {
                    msg = "写卡成功！";
                    return true;
                }
                msg = "写卡失败！";
                return false;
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
        /// Maps the port text to the number hc_init takes. "USB" passes 100. "COMn" passes n - 1
        /// when n is at most 100 (e.g. "COM3" opens 2, "COM0" gives -1) and n unchanged above 100.
        /// </summary>
        private bool ConnectToDevice(string port, int band)
        {
            // A negative baud rate makes Convert.ToUInt32 throw here, outside the try, so the
            // exception reaches the caller's catch instead of returning false.
            uint newBand = Convert.ToUInt32(band);
            bool sucess = true;
            try
            {
                if (port == "USB")
                    icdev = hc_init(100, newBand);
                else
                {
                    short newP;
                    // Text that does not parse skips hc_init and leaves icdev as it was, normally
                    // 0 after the last Close, so the check below reports failure. A null port
                    // throws inside the try and is also reported as failure.
                    if (short.TryParse(port.Replace("COM", ""), out newP))
                    {
                        if (newP <= 100)
                            newP--;
                        icdev = hc_init(newP, newBand);
                    }
                }
                if (icdev <= 0)
                    sucess = false;
                else
                    dv_beep(icdev, 30);
            }
            catch (Exception)
            {
                sucess = false;
            }
            return sucess;
        }
        /// <summary>
        /// Calls hc_exit only when a handle is open and resets icdev to 0, so a second Close or a
        /// later Dispose does nothing. An exception is logged and reported as false, and no caller
        /// here reads the result.
        /// </summary>
        private bool Close()
        {
            bool success = true;
            try
            {
                if (icdev > 0)
                {
                    hc_exit(icdev);
                    icdev = 0;
                    success = true;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().Info("关闭读卡器失败！", ex);
                success = false;
            }
            return success;
        }
    }
}
