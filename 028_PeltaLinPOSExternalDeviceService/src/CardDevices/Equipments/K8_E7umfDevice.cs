using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

using PeltaLin.POSExternalDeviceServiceFramework;

namespace PeltaLin.POSExternalDeviceServiceFramework.CardDevices.Equipments
{
    /// <summary>
    /// A card reader driver that calls E7umf.dll. Each public call connects, finds the card,
    /// authenticates one sector and reads or writes one block, then closes.
    /// </summary>
    public partial class K8_E7umfDevice : ICardDevice
    {
        /// <summary>
        /// This holds the handle returned by fw_init. Values above 0 are treated as an open
        /// connection by Close.
        /// </summary>
        int icdev = 0;//连接端口后的返回值
        public const string DllPath = "E7umf.dll";
        #region WinAPI

		//Configure Card 
		[DllImport(DllPath, SetLastError = true, CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
		public static extern int fw_config_card(int icdev, byte cardtype);

		//fw_init - Connect to the device | 连接设备
		//Parameters | 参数
		//port:        1~100 Serial port number | 1~100 串口号
		//             100   USB port | 100 USB口
		//baud:        Communication baud rate, if USB port set to 0 | 通讯波特率,USB口设置为 0
		[DllImport(DllPath, SetLastError = true, CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
		public static extern int fw_init(System.Int16 port, int baud);

		//Close device | 关闭设备
		[DllImport(DllPath, SetLastError = true, CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
		public static extern int fw_exit(int icdev);


		#region MIFARE

		//Set the device working status. | 设置设备工作状态
		//_Mode: 0 - ISO1443A Type A Mode | ISO1443A Type A模式
		//       1 - ISO1443B Type B Mode | ISO1443B TypeB模式
		[DllImport(DllPath, EntryPoint = "fw_request", SetLastError = true, CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
		public static extern int fw_request(int icdev, byte _Mode, ref uint TagType);


		//Select card function | 选择卡
		[DllImport(DllPath, EntryPoint = "fw_anticoll", SetLastError = true, CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
		public static extern int fw_anticoll(int icdev, byte _Bcnt, ref uint _Snr);


		//fw_select - Select a card | 选择一张卡
		//Parameters
		//_Snr:   Card serial number | 卡序列号
		//_Size:  Size of card data-storage | 卡数据存储器大小
		//return 0 = OK
		[DllImport(DllPath, EntryPoint = "fw_select", SetLastError = true, CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
		public static extern int fw_select(int icdev, uint _Snr, ref byte _Size);


		//To find card | 寻卡
		//_Mode: 0 - Idle card
		//       1 - Whole card
		//_Snr:   Card serial number | 卡序列号
		[DllImport(DllPath, EntryPoint = "fw_card", SetLastError = true, CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
		public static extern int fw_card(int icdev, byte _Mode, ref uint _Snr);



		//To load the key | 装载密码
		//Parameters:
		//_Mode : key type (0:A,4:B) | 密码类型 0:A密钥 4:B密钥
		//_SecNr: sector address | 需装载密码的扇区号
		//_NKey:  key | 密码值,6字节
		//return: 0 if OK | 0表示装载密码成功
		[DllImport(DllPath, EntryPoint = "fw_load_key", SetLastError = true, CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
		public static extern int fw_load_key(int icdev, byte _Mode, byte _SecNr, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I1)] byte[] _NKey);

		//To check key | 密码验证
		//Parameters:
		// _Mode : key type (0:A,4:B) | 密码类型 0:A密钥 4:B密钥
		// _SecNr: sector address | 需验证密码的扇区号
		// return: 0 if OK | 0表示密码验证成功
		[DllImport(DllPath, EntryPoint = "fw_authentication", SetLastError = true, CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
		public static extern int fw_authentication(int icdev, byte _Mode, byte _SecNr);


		//fw_read - Read data from card | 从卡读数据
		//Parameters
		//_Adr:  Numbers of data-block | 数据块索引值
		//_Data: Data buffer | 数据
		//return 0 = OK | OK

		[DllImport(DllPath, EntryPoint = "fw_read", SetLastError = true, CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
		public static extern int fw_read(int icdev, byte _Adr, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I1)] byte[] _Data);


		//fw_write - Write data to card | 写数据到卡
		//Parameters
		//_Adr:  Numbers of data-block | 数据块索引值
		//_Data: Data buffer | 数据
		//return 0 = OK | OK
		[DllImport(DllPath, EntryPoint = "fw_write", SetLastError = true, CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
		public static extern int fw_write(int icdev, byte _Adr, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I1)] byte[] _Data);

		//Deactivate the card | 中止卡操作
		//return: 0 if OK | 0表示OK
		[DllImport(DllPath, EntryPoint = "fw_halt", SetLastError = true, CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
		public static extern int fw_halt(int icdev);


		//fw_changeb3 - Modify access codes and control byte | 修改部分卡
		//Parameters | 参数
		//_SecNr: Sector number | 扇区指数量
		//_KeyA:  Key A only supports input decimal system | KeyA支持仅输入十进制
		//        Max length is 6 Byte | KeyA最大长度为6个字节
		//_CtrlW: Control byte | 控制字符
		//_Bk:    Specify Key A/B can read the control byte | 制定密钥A/B可读取控制字节
		//        1 = not read | 1=不读
		//        2 = read Key B | 2=读取密钥B
		//        4 = read Key A | 4=读取密钥A
		//        8 = read Key A/B | 8=读取密钥A/B
		//        Use 'OR' to specify them | 使用'或'来指定它们
		//_KeyB:  Key B only supports input decimal system | KeyB支持仅输入十进制
		//        Max length is 6 Byte | KeyB最大长度为6个字节
		[DllImport(DllPath, EntryPoint = "fw_changeb3", SetLastError = true, CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
		public static extern int fw_changeb3(int icdev, byte _SecNr, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I1)] byte[] _KeyA, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I1)] byte[] _CtrlW, byte _Bk, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I1)] byte[] _KeyB);

		//Operating function block | 操作资金块
		//fw_initval - Initialize value | 初始化值
		//Parameters
		//_Adr:   Numbers of data-block | 数据块索引值
		//_Value: Value | 初始值
		//return 0 = OK | OK
		[DllImport(DllPath, EntryPoint = "fw_initval", SetLastError = true, CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
		public static extern int fw_initval(int icdev, byte _Adr, uint _Value);


		//fw_increment - Increment value | 增量值
		//Parameters
		//_Adr:   Numbers of data-block | 数据块索引值
		//_Value: Amount of increment | 增量数量
		//return 0 = OK | OK
		[DllImport(DllPath, EntryPoint = "fw_increment", SetLastError = true, CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
		public static extern int fw_increment(int icdev, byte _Adr, uint _Value);


		//fw_readval - Read value | 读取值
		//Parameters
		//_Adr:   Numbers of data-block | 数据块索引值
		//_Value: Value | 值
		//return 0 = OK | OK
		[DllImport(DllPath, EntryPoint = "fw_readval", SetLastError = true, CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
		public static extern int fw_readval(int icdev, byte _Adr, ref uint _Value);


		//fw_decrement - Decrement value | 减量值
		//Parameters
		//_Adr:   Numbers of data-block | 数据块索引值
		//_Value: Amount of decrement | 减量数量
		//return 0 = OK | OK
		[DllImport(DllPath, EntryPoint = "fw_decrement", SetLastError = true, CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
		public static extern int fw_decrement(int icdev, byte _Adr, uint _Value);


		//fw_restore - Restore data | 还原数据
		//Parameters
		//_Adr:   Numbers of data-block | 数据块索引值
		//return 0 = OK | OK
		[DllImport(DllPath, EntryPoint = "fw_restore", SetLastError = true, CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
		public static extern int fw_restore(int icdev, byte _Adr);


		//fw_transfer - Submit data | 提交数据
		//Parameters
		//_Adr:   Numbers of data-block | 数据块索引值
		//return 0 = OK | OK
		[DllImport(DllPath, EntryPoint = "fw_transfer", SetLastError = true, CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
		public static extern int fw_transfer(int icdev, byte _Adr);

		//function Control Device | 控制设备功能
		//fw_beep - Control device beep | 哔声
		//Parameters | 参数
		//_Msec: Duration in Millisecond | User can be used nonstop sound to do beep | 单位时间为毫秒
		//        持续时间 - 用户可以使用不间断的声音做哔声
		//return: 0 - OK | 0 - OK
		[DllImport(DllPath, EntryPoint = "fw_beep", SetLastError = true, CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
		public static extern int fw_beep(int icdev, uint _Msec);

		//fw_getver - Obtain device hardware version number | 获取硬件设备版本号
		//Parameters | 参数
		//buff: Device version number | 设备版本号,use buff[10] | 可以使用 buff[10]
		//return: 0 - OK | 0 - OK
		[DllImport(DllPath, EntryPoint = "fw_getver", SetLastError = true, CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
		public static extern int fw_getver(int icdev, ref byte buff);


		//fw_reset Device reset operation | 设备复位操作
		//This function stops all LEDs light and the buzzer make a single sound 
		//此功能停止所有LED灯和只讯响一声
		//Parameters | 参数
		//_Msec: Duration in delay Millisecond | 时间延迟（毫秒）
		[DllImport(DllPath, EntryPoint = "fw_reset", SetLastError = true, CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
		public static extern int fw_reset(IntPtr icdev, UInt16 _Msec);


		//Reset CPU type card | CPU类型卡复位
		//Parameters | 参数
		//rlen:  Respond leng | 响应长度
		//rdata: Respond data | 响应数据
		//return: 0 OK | 0 OK
		[DllImport(DllPath, EntryPoint = "fw_cpureset", SetLastError = true, CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
		public static extern Int16 fw_cpureset(int icdev, ref byte rlen, ref byte rdata);


		//Reset file type CPU card | 文件类型CPU卡复位
		//Parameters
		//rlen:  Respond leng | 响应长度
		//rdata: Respond data | 响应数据
		//return: 0 OK | 0 OK
		[DllImport(DllPath, EntryPoint = "fw_pro_reset", SetLastError = true, CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
		public static extern Int16 fw_pro_reset(int icdev, ref byte rlen, ref byte rdata);

		//Command link operation | 命令链路操作
		//Return reset file type CPU is available - Except for non-contact CPU card read | 恢复文件类型CPU可用-除了非接触式CPU卡读
		//slen:  Send data length | 发送数据长度
		//sdata: Sending buffer | 发送内存
		//rlen:  Response length | 响应长度
		//rdata: Response buffer | 响应内存
		//return: 0 OK | 0 OK
		[DllImport(DllPath, EntryPoint = "fw_pro_commandlink", SetLastError = true, CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
		public static extern Int16 fw_pro_commandlink(int icdev, byte slen, ref byte sdata, ref byte rlen, ref byte rdata, byte ftt, byte fFG);


		//Command link operation | 命令链路操作
		//Using APDU received command execution | 使用APDU接收命令执行
		//slen:  Send data length | 发送数据长度
		//sdata: Sending buffer | 发送内存
		//rlen:  Response length | 响应长度
		//rdata: Response buffer | 响应内存
		//return: 0 OK | 0 OK
		[DllImport(DllPath, EntryPoint = "fw_cpuapdu", SetLastError = true, CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
		public static extern Int16 fw_cpuapdu(IntPtr icdev, byte slen, ref byte sdata, ref byte rlen, ref byte rdata);

		//Data conversion | 数据转换
		//hex_a - HEX to ASCII | HEX到ASCII
		//hex:  Input HEX data | 输入HEX数据
		//a:    Output ASCII data | 输出ASCII数据
		//len:  Length of data | 数据's长度
		[DllImport(DllPath, EntryPoint = "hex_a", SetLastError = true, CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
		public static extern void hex_a(ref byte hex, ref byte a, int len);


		//a_hex - ASCII to HEX | ASCII到HEX
		//a:    Input ASCII data | 输入ASCII数据
		//hex:  Output HEX data | 输出HEX数据
		//alen: Length of data | 数据's长度
		[DllImport(DllPath, EntryPoint = "a_hex", SetLastError = true, CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
		public static extern void a_hex([MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I1)] byte[] a, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I1)] byte[] hex, int alen);

		#endregion

		#endregion

        /// <summary>
        /// 读取卡号
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        public string ReadNumber(out string msg, CardDeviceSetting setting)
        {
            try
            {
                if (!DeviceSDKHelper.HasFile(DllPath))
                {
                    msg = "未配置读卡器的调用库！";
                    return string.Empty;
                }

                if (setting == null)
                {
                    msg = "未获取到读卡设置!";
                    return string.Empty;
                }

                if (!ConnectToDevice(setting.Port, setting.BaudRate))
                {
                    msg = "未能连接到设备，请确认连接是否正常，配置是否正确！";
                    return string.Empty;
                }


                // This overwrites the caller's setting object, so after a CardID read the caller
                // sees sector 0 and block 0.
                if (setting.CardReadMode == CardReadMode.CardID)
                {
                    // Sector 0, block 0 is the factory ID block that WriteNumber refuses to write.
                    setting.CardNumberSector = 0;
                    setting.CardNumberBlock = 0;
                }

                uint cardNumber = 0;
                switch (setting.CardReadMode)
                {
                    case CardReadMode.CardID:
                        // Mode 1 finds the card in "whole card" mode. The serial number comes back
                        // as a uint, and its bytes are rendered as hex in the platform's byte
                        // order by ReadCardID.
                        if (fw_card(icdev, (byte)1, ref cardNumber) != 0)
                        {
                            msg = "寻卡失败!fw_card error!";
                            return string.Empty;
                        }
                        return ReadCardID(BitConverter.GetBytes(cardNumber), out msg);

                    case CardReadMode.CardNumber:
                        // This key is used unless RFCardKey is set.
                        byte[] defaultInitialKey = new byte[6] { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF };
                        
                        if (!string.IsNullOrEmpty(setting.RFCardKey))
                        {
                            // The key string is left-padded with 'F' to 12 hex digits (6 bytes),
                            // and only the first 12 are kept. For example, "123" becomes
                            // "FFFFFFFFF123", and a 14-digit string loses its last two digits.
                            defaultInitialKey = 
                                PeltaLin.Infrastructure.Data.BinaryConverter.ToByteArray(setting.RFCardKey.PadLeft(12, 'F').Substring(0,12));
                        }

                        //装载密码
                        if (fw_load_key(icdev, (byte)setting.RFCardKeyMode, Convert.ToByte(setting.CardNumberSector), 
                                   defaultInitialKey) != 0)
                        {
                            msg = "装载密码失败！";
                            return string.Empty;
                        }
                        if (fw_card(icdev, (byte)1, ref cardNumber) != 0)
                        {
                            msg = "寻卡失败!fw_card error!";
                            return string.Empty;
                        }
                        // Authentication uses the same key type and sector as the key loaded
                        // above. A mismatch in either fails here.
                        if (fw_authentication(icdev, (byte)setting.RFCardKeyMode, Convert.ToByte(setting.CardNumberSector)) != 0)
                        {
                            msg = "认证失败！";
                            return string.Empty;
                        }

                        return ReadCardNumber(setting.DataType, setting.CardNumberSector, setting.CardNumberBlock, setting, out msg);

                    default:
                        msg = "未能读取到卡号！";
                        return string.Empty;
                }
            }
            catch (Exception ex)
            {
                // Any exception becomes an empty result, with its message passed back to the
                // caller in msg.
                msg = ex.Message;
                return string.Empty;
            }
            finally
            {
                // The device handle is always released, on success, failure or exception, so each
                // call opens and closes its own connection.
                Close();
            }
        }


        /// <summary>
        /// 写卡号
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        public bool WriteNumber(out string msg, CardDeviceSetting setting, string inputNumber)
        {
            // The first attempt uses the all-F key, which is the same as defaultInitialKey. Only
            // if that whole write fails is it retried with the configured key. The msg from the
            // second attempt is the one that is returned.
            if (WriteNumber(out msg, setting, inputNumber, "FFFFFFFFFFFF"))
            {
                return true;
            }
            else
            {
                // RFCardKey may be null here. The overload then falls back to the all-F key, so
                // the retry repeats the first attempt.
                return WriteNumber(out msg, setting, inputNumber, setting?.RFCardKey);
            }
        }


        /// <summary>
        /// The cardKey argument takes precedence over setting.RFCardKey. An empty or null value
        /// uses the all-F key.
        /// </summary>
        public bool WriteNumber(out string msg, CardDeviceSetting setting, string inputNumber, string cardKey)
        {
            try
            {
                if (setting == null)
                {
                    msg = "未获取到读卡设置!";
                    return false;
                }

                // Sector 0, block 0 holds the card's factory ID, so writes there are rejected
                // before any device access.
                if (setting.CardNumberSector == 0 && setting.CardNumberBlock == 0)
                {
                    msg = "不允许写入卡ID块（0扇区0块）!";
                    return false;
                }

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

                // A block is 16 bytes, so the number is converted to exactly one block's worth of
                // data for fw_write.
                byte[] cardNumberBuffer = SectorBlockDataConverter.GetBytes(setting, inputNumber, 16);
                if (cardNumberBuffer == null || cardNumberBuffer.Length == 0)
                {
                    msg = "未能转成设置的数据结构！";
                    return false;
                }

                byte[] defaultInitialKey = new byte[6] { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF };
                if (!string.IsNullOrEmpty(cardKey) )
                {
                    // This uses the same 12-hex-digit normalisation as ReadNumber, so the key
                    // loaded here matches what was given in the settings.
                    defaultInitialKey =
                                PeltaLin.Infrastructure.Data.BinaryConverter.ToByteArray(cardKey.PadLeft(12, 'F').Substring(0, 12));
                }

                //装载密码
                if (fw_load_key(icdev, (byte)setting.RFCardKeyMode, Convert.ToByte(setting.CardNumberSector),
                           defaultInitialKey) != 0)
                {
                    msg = "装载密码失败！";
                    return false;
                }
                uint cardNumber = 0;
                if (fw_card(icdev, (byte)1, ref cardNumber) != 0)
                {
                    msg = "寻卡失败!fw_card error!";
                    return false;
                }
                if (fw_authentication(icdev, (byte)setting.RFCardKeyMode, Convert.ToByte(setting.CardNumberSector)) != 0)
                {
                    msg = "认证失败！";
                    return false;
                }

                // The absolute block address is sector * 4 + block, so sector 2, block 1 gives
                // block 9. The same formula is used when reading, so a number written here is read
                // back from the same sector and block.
                if (fw_write(icdev, Convert.ToByte(setting.CardNumberSector * 4 + setting.CardNumberBlock), cardNumberBuffer) == 0)
                {
                    msg = "写卡成功！";
                }
                else
                {

                    msg = "写卡失败！";
                    return false;
                }

                // Halting the card is part of success. If the block was written but fw_halt fails,
                // the method still returns false with a halt error message.
                if (fw_halt(icdev) == 0)
                {
                    msg = "写卡成功！";
                    return true;
                }
                msg = "中止卡操作失败！fw_halt error！";

                return false;
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                return false;
            }
            finally
            {
                // The handle is closed even when a write step fails partway, so the next call
                // starts with a fresh fw_init.
                Close();
            }
        }

        private bool ConnectToDevice(string port, int band)
        {
            bool hasConnected = false;
            try
            {
                // "USB" must match exactly. Port 100 with baud 0 selects the USB interface, as
                // described for fw_init.
                if (port == "USB")
                {
                    icdev = fw_init(100, 0);
                    hasConnected = icdev > 0;
                }
                else
                {
                    Int16 portNum = 0;
                    // The "COM" prefix is stripped before parsing. A name that does not parse
                    // skips fw_init and is reported as not connected.
                    if (Int16.TryParse(port.Replace("COM", ""), out portNum))
                    {
                        // Port names are taken as one-based and passed to fw_init as zero-based,
                        // so "COM1" becomes 0 and "COM3" becomes 2. Numbers above 100 are passed
                        // unchanged.
                        if (portNum <= 100)
                        {
                            portNum -= 1;
                        }
                        icdev = fw_init(portNum, band);
                        hasConnected = icdev > 0;
                    }
                }
            }
            catch (Exception)
            {
                hasConnected = false;
            }
            return hasConnected;
        }

        private bool Close()
        {
            bool result = false;
            try
            {
                // fw_exit is called only for a positive handle, and icdev is reset to 0 so a
                // repeated Close does nothing.
                if (icdev > 0)
                {
                    fw_exit(icdev);
                    icdev = 0;

                    result = true;
                }
            }
            catch (Exception)
            {
                result = false;
            }
            return result;
        }

        private string ReadCardNumber(SectorBlockDataType dataType, int sector, int block, CardDeviceSetting setting, out string msg)
        {
            try
            {
                msg = "";
                int i;
                // This buffer receives one 16-byte block from fw_read.
                byte[] data10 = new byte[16];
                byte[] id = new byte[32];

                for (i = 0; i < 16; i++)
                {
                    data10[i] = 0;
                }

                for (i=0;i<32;i++)
                {
                    id[i] = 0x00;
                }

                // The block address uses the same sector * 4 + block formula as the write.
                if (fw_read(icdev, Convert.ToByte(sector * 4 + block), data10) != 0)
                {
                    msg = "读取卡号失败！";
                    return string.Empty;
                }
                else
                {
                    if (setting.End > 0 && setting.Start < setting.End)
                    {
                        // Start and End are inclusive byte indices into the 16-byte block. For
                        // example, Start 2 and End 5 keep bytes 2 to 5 (4 bytes). The trim is
                        // applied only when End is above 0 and greater than Start.
                        data10 = data10.Skip(setting.Start).Take(setting.End - setting.Start + 1).ToArray();
                    }

                    // In terminator mode the block is decoded as ASCII, ignoring the dataType
                    // argument.
                    if (setting?.DataType == SectorBlockDataType.SpecifyTerminator)
                    {
                        string str = SectorBlockDataConverter.ToString(SectorBlockDataType.ASCII, data10);
                        if (!string.IsNullOrEmpty(setting?.SpecifyTerminator))
                        {
                            // Text is cut at the first occurrence of the terminator. If the
                            // terminator is absent, the whole ASCII string of the block is
                            // returned.
                            int pos = str.IndexOf(setting?.SpecifyTerminator);
                            if (pos >= 0)
                            {
                                str = str.Substring(0, pos);
                            }
                        }
                        return str;
                    }
                    // Every other data type is decoded by the converter using the dataType passed
                    // in.
                    return SectorBlockDataConverter.ToString(dataType, data10);
                }
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                return string.Empty;
            }
        }

        private string ReadCardID(byte[] cardIdBuffer, out string msg)
        {
            try
            {
                msg = string.Empty;
                // The raw serial-number bytes are returned as a hex string. On an exception, an
                // empty string is returned with the exception text in msg.
                return SectorBlockDataConverter.ToString(SectorBlockDataType.Hex, cardIdBuffer);
            }
            catch (Exception ex)
            {
                msg = ex.Message;
            }

            return string.Empty;
        }
    }
}
