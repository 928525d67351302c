/*
 * Reads a card number from a serial-port reader through the native PCBDll.dll library; writing is
 * not supported. ReadNumber forces the setting to a fixed profile (card number mode, ASCII, no
 * key, no byte range). It then checks that the DLL file is present, opens the port with
 * ConnectToDevice, reads with ReadCardNumber and closes the port in its finally block. The opened
 * port number is kept in comNumber, which tells Close and Dispose which port to release. Failures
 * return an empty string and put the reason in msg instead of throwing.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using PeltaLin.Infrastructure;

namespace PeltaLin.POSExternalDeviceServiceFramework.CardDevices.Equipments
{
    public class STAR_PCBCardDevice : ICardDevice, IDisposable
    {
        /// <summary>
        /// 设备DLL文件相对路径。
        /// </summary>
        public const string DllPath = "PCBDll.dll";

        #region 调用DLL

        /// <summary>
        /// 打开串口
        /// </summary>
        /// <param name="bComId"></param>
        /// <param name="bByteSize"></param>
        /// <param name="bStopBits"></param>
        /// <param name="bParity"></param>
        /// <param name="dwBaudRate"></param>
        /// <returns>0：成功；非0：失败</returns>
        [DllImport("PCBDll.dll", EntryPoint = "OpenCom", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int OpenCom(byte bComId, byte bByteSize, byte bStopBits, byte bParity, UInt32 dwBaudRate);

        [DllImport("PCBDll.dll", EntryPoint = "CloseCom", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int CloseCom(byte bComId);

        public string ReadNumber(out string msg, CardDeviceSetting setting)
        {
            msg = string.Empty;
            try
            {
                //固定参数
                setting.CardReadMode = CardReadMode.CardNumber;
                // These assignments change the caller's own setting object, so the caller sees the
                // new values afterwards. With End 0 no byte range is cut, and with ASCII the
                // terminator branch in ReadCardNumber is skipped.
                setting.RFCardKey = string.Empty;
                setting.RFCardKeyMode = RFCardKeyMode.AKey;
                setting.CardNumberSector = 0;
                setting.DataType = SectorBlockDataType.ASCII;
                setting.CardNumberBlock = 1;
                setting.Start = 0;
                setting.End = 0;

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
                // CardReadMode was just set to CardNumber, so this case is taken and the fallback
                // message below is not reached as the code stands.
                switch (setting.CardReadMode)
                {
                    case CardReadMode.CardNumber:
                        return ReadCardNumber(setting.DataType, setting.CardNumberSector, setting.CardNumberBlock,
                            setting, out msg);
                }
                msg = "未能读取到卡号！";
                return string.Empty;
            }
            catch (Exception exp)
            {
                msg = exp.Message;
                return string.Empty;
            }
            finally
            {
                // Runs after every return, including the early ones, so a port opened by
                // ConnectToDevice is released; Close does nothing while comNumber is 0.
                Close();
            }
        }

        public void Dispose()
        {
            Close();
        }

        [DllImport("PCBDll.dll", EntryPoint = "Read", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int Read(byte CodeNum, [MarshalAs(UnmanagedType.LPArray)] byte[] Res, ref int Status, int WaitTime = 500);//CodeNum=0x26 Res数组长度16字节
        /// <summary>
        /// Sends command 0x26 into a zeroed 16-byte buffer with a wait of 800, reads once more if
        /// the first byte is still 0, and counts 0x9000 or 0x07 as success.
        /// </summary>
        private string ReadCardNumber(SectorBlockDataType dataType, int sector, int block, CardDeviceSetting setting,
            out string msg)
        {
            try
            {
                msg = "";
                int i = 0;

                Byte[] Res = new Byte[16];
                for (i = 0; i < Res.Length; i++)
                    Res[i] = 0;
                int PicState = 0;
                int ret = Read(0x26, Res, ref PicState, 800);

                if (Res[0] == 0)
                {
                    ret = Read(0x26, Res, ref PicState, 800);
                }
                if (ret == 0x9000 || ret == 0x07)
                {
                    // Start and End are inclusive byte indexes. For example, Start 2 and End 5
                    // skip two bytes and take four. End 0, or Start not below End, keeps all 16
                    // bytes.
                    if (setting.End > 0 && setting.Start < setting.End)
                    {
                        Res = Res.Skip(setting.Start).Take(setting.End - setting.Start + 1).ToArray();
                    }
                    // Decodes as ASCII and keeps the text before the first terminator, so
                    // "1234#56" with "#" gives "1234". With no terminator configured or found, the
                    // whole text is returned.
                    if (setting?.DataType == SectorBlockDataType.SpecifyTerminator)
                    {
                        var temp = SectorBlockDataConverter.ToString(SectorBlockDataType.ASCII, Res);
                        if (!string.IsNullOrEmpty(setting?.SpecifyTerminator))
                        {
                            var index = temp.IndexOf(setting?.SpecifyTerminator);
                            if (index >= 0)
                                temp = temp.Substring(0, index);
                        }

                        return temp;
                    }
                    // Uses the dataType argument rather than setting.DataType; from ReadNumber
                    // both are ASCII.
                    return SectorBlockDataConverter.ToString(dataType, Res);
                }
                else
                {
                    string desc = string.Empty;
                    switch (ret)
                    {
                        case 0x9080:
                            desc = "串口错误";
                            break;
                        case 0x9081:
                            desc = "超时";
                            break;
                        case 0x9082:
                            desc = "校验错误";
                            break;
                        case 0x9083:
                            desc = "无效指令";
                            break;
                        case 0x9084:
                            desc = "无效的返回数据";
                            break;
                        default:
                            break;
                    }
                    // Codes outside 0x9080 to 0x9084 give the bare failure message with nothing
                    // after it.
                    msg = "读取卡号失败！" + (string.IsNullOrEmpty(desc) ? string.Empty : "：" + desc);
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
        /// Always throws NotSupportedException.
        /// </summary>
        public bool WriteNumber(out string msg, CardDeviceSetting setting, string inputNumber)
        {
            throw new NotSupportedException();
        }

        #endregion 调用DLL

        /// <summary>
        /// Written by ConnectToDevice and read by Close; 0 means there is no port to close.
        /// </summary>
        private byte comNumber = 0;//串口号

        private bool ConnectToDevice(string port, int band)
        {
            int cardReadResult = 0;
            try
            {
                // "COM3" parses to 3. Replace is case-sensitive, so "com3" fails, and a failed
                // parse sets comNumber to 0. A null port throws here and is caught, giving false.
                if (Byte.TryParse(port.Replace("COM", ""), out comNumber))
                {
                    // Opens the port with 8 data bits, 1 stop bit, parity 0 and the configured
                    // baud rate; 0 means success.
                    cardReadResult = OpenCom(comNumber, 8, 1, 0, (UInt32) band);
                }
                else
                    return false;
            }
            catch (Exception)
            {
                cardReadResult = -1;
            }
            return cardReadResult == 0;
        }

        private bool Close()
        {
            bool ret = false;
            try
            {
                if (comNumber > 0)
                {
                    int PicState = 0;
                    // Calls EraseDischarge with method 1 before closing the port, and ignores its
                    // result.
                    EraseDischarge(1, ref PicState, 400);
                    CloseCom(comNumber);
                    ret = true;
                }
            }
            catch (Exception)
            {
                ret = false;
            }
            return ret;
        }
        [DllImport("PCBDll.dll", EntryPoint = "DischargeCard", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int DischargeCard(int DischargeMethod, ref int Status, int WaitTime);
        [DllImport("PCBDll.dll", EntryPoint = "EraseDischarge", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int EraseDischarge(int DischargerMethod, ref int Status, int WaitTime);
    }
}
