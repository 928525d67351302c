/*
 * Sends product (PLU) and hotkey data to a barcode scale through functions in a native DLL.
 * DownloadPLU and DownloadHotkey each first check that the DLL file exists. They then write a
 * comma-separated text file named after the device Uid into a Temp folder under the startup path,
 * and pass that file path with the device IP to DownAllPLU or DownShort. A negative return from
 * the native call becomes a message through Error. Exceptions are caught and reported through msg,
 * so both methods return false instead of throwing. ClearPLU does no device work.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Text;
using System.IO;
using System.Windows.Forms;

namespace PeltaLin.POSExternalDeviceServiceFramework.Scales.BarcodeScales.BarcodeScaleDevices
{
    /// <summary>
    /// 条码秤设备
    /// </summary>
    public class TaiHangBarcodeScaleDevice : IBarcodeScaleDevice
    {
        /// <summary>
        /// The same path goes to DeviceSDKHelper.HasFile before each download, so a missing file
        /// produces a message instead of a DllNotFoundException at the first native call.
        /// </summary>
        internal const string DllPath = "BarcodeScaleDevice\\FBa.dll";
        /// <summary>
        /// 自动接口 下传批次商品
        /// </summary>
        /// <param name="chenhao">ComDlg.htm  选择串口</param>
        /// <param name="addr">地址</param>
        /// <param name="FileName">文件名</param>
        /// <param name="ComStyle">通信方式Tcp/Com 0 TCP,1 COM</param>
        /// <param name="Flag">分割符</param> 
        /// <param name="sm">
        /// 设备类型标记 
        /// 0（表示下传秤的类型为带电子标签的秤和打印秤） 
        /// 1（表示下传秤的类型为非带电子标签的秤和非打印秤)
        /// </param>
        /// <param name="iFB">分包大小</param>
        /// <returns></returns>
        [DllImport(DllPath, CallingConvention = CallingConvention.StdCall)]
        public static extern int DownAllPLU(IntPtr apphandle, int chenhao, string addr,
             string FileName, Int32 ComStyle,
             char Flag, Int32 sm, Int32 iFB);

        /// <summary>
        /// 下传短文本
        /// </summary>
        /// <param name="chenhao">ComDlg.htm  选择串口</param>
        /// <param name="addr">地址</param>
        /// <param name="FileName">文件名</param>
        /// <param name="ComStyle">通信方式Tcp/Com 0 TCP,1 COM</param>
        /// <param name="Flag">分割符</param> 
        /// <param name="sm">
        /// 设备类型标记 
        /// 0（表示下传秤的类型为带电子标签的秤和打印秤） 
        /// 1（表示下传秤的类型为非带电子标签的秤和非打印秤)
        /// </param>
        /// <param name="iFB">分包大小</param>
        /// <returns></returns>
        [DllImport(DllPath, CallingConvention = CallingConvention.StdCall)]
        public static extern int DownShort(IntPtr apphandle, int chenhao, string addr, string FileName, Int32 ComStyle, char Flag, Int32 sm, Int32 iFB);



        #region 私有方法
        /// <summary>
        /// Maps the negative codes returned by the native calls to messages; any other value, -4
        /// included, gives the unknown-error text.
        /// </summary>
        private string Error(int Code)
        {
            string Msg = "";
            switch (Code)
            {
                case -1:
                    Msg = "网络不通";
                    break;
                case -2:
                    Msg = "socket错误";
                    break;
                case -3:
                    Msg = "socket联接成功，发送数据错误";
                    break;
                case -5:
                    Msg = "文件不存在";
                    break;
                case -6:
                    Msg = "秤没有此功能项";
                    break;
                default:
                    Msg = "未知错误";
                    break;
            }
            return Msg;
        }

        #endregion



        /// <summary>
        /// Reports success without contacting the scale; ip and port are not read.
        /// </summary>
        public bool ClearPLU(string ip, int port)
        {
            return true;
        }

        /// <summary>
        /// Writes one "key,plu" line per hotkey to Temp\{Uid}HotKey.txt and sends the file with
        /// DownShort. An empty hotkey list still sends an empty file.
        /// </summary>
        public bool DownloadHotkey(ScaleDeviceSetting device, ScaleDeviceHotkeySetting hotKeySetting, IEnumerable<HotkeyItem> hotkeys, out string msg)
        {
            msg = "";
            if (!DeviceSDKHelper.HasFile(DllPath))
            {
                msg = "未配置条码秤SDK";
                return false;
            }
            else
            {
                try
                {
                    // All lines are built before any file work, so a failing item reaches the
                    // catch block before the old file is deleted.
                    List<string> pluInfoList = new List<string>();
                    foreach (HotkeyItem product in hotkeys)
                    {
                        string plu = product.PluCode;
                        // Only the last six characters are kept: "12345678" becomes "345678", and
                        // shorter codes pass unchanged. A null PluCode throws and ends in the
                        // catch block.
                        if (plu.Length > 6)
                            plu = plu.Substring(plu.Length - 6);
                        //添加至列表
                        pluInfoList.Add($"{ product.Key},{plu}");
                    }
                    //得到字符串
                    string stringLines = "";
                    if (pluInfoList != null && pluInfoList.Count > 0)
                    {
                        foreach (string pluInfo in pluInfoList)
                        {
                            // Every line, the last included, ends with a newline.
                            stringLines = $"{stringLines}{pluInfo}{Environment.NewLine}";
                        }
                    }

                    //创建文本临时文件夹
                    if (!Directory.Exists(Application.StartupPath + "\\Temp"))
                    {
                        Directory.CreateDirectory(Application.StartupPath + "\\Temp");
                    }
                    // Named after the device Uid, so each scale has its own file and a rerun
                    // replaces it.
                    string FilePath = Path.Combine(Application.StartupPath, string.Format("Temp\\{0}HotKey.txt", device.Uid));
                    //判断文本是否已经存在
                    if (File.Exists(FilePath))
                        File.Delete(FilePath);

                    //创建文件流
                    FileStream FilePath_File = new FileStream(FilePath, FileMode.Create, FileAccess.Write);
                    //保存文件设置为Normal类型防止没有写入权限
                    File.SetAttributes(FilePath, FileAttributes.Normal);

                    //创建文件Writer
                    var fileWriter = new StreamWriter(FilePath_File);
                    // Written with StreamWriter's default UTF-8 encoding, unlike DownloadPLU,
                    // which writes code page 936.
                    fileWriter.Write(stringLines);
                    // The writer is closed before the native call so the text is flushed to disk
                    // and the DLL reads the whole file.
                    fileWriter.Close();
                    FilePath_File.Close();
                    // Arguments per the parameter docs: chenhao 1, ComStyle 0 for TCP, ',' as
                    // separator, sm 0, packet size 2.
                    int count = DownShort(device.Apphandle, 1, device.Ip, FilePath, 0, ',', 0, 2);

                    // Zero or a positive value counts as success; negative values go through
                    // Error.
                    if (count >= 0)
                    {
                        return true;
                    }
                    else
                    {
                        msg = Error(count);
                        return false;
                    }
                }
                catch (Exception ex)
                {
                    msg = $"下传热键失败！{ex.Message}";
                    return false;
                }
            }
        }

        /// <summary>
        /// Pings the scale and builds one comma-separated line per product. It then writes the
        /// lines to Temp\{Uid}.txt in code page 936 and sends the file with DownAllPLU.
        /// </summary>
        public bool DownloadPLU(ScaleDeviceSetting device, IEnumerable<ProductForBarcodeScaleDto> products, out string msg, bool clearOld = false)
        {
            msg = "";
            if (!DeviceSDKHelper.HasFile(DllPath))
            {
                msg = "未配置条码秤SDK";
                return false;
            }
            else
            {
                try
                {
                    //先去判断IP是否连接
                    Ping p1 = new Ping();

                    // Any reply other than Success stops before a file is written; a null IP makes
                    // Send throw, and the catch reports it.
                    PingReply reply = p1.Send(device.Ip);
                    if (reply.Status != IPStatus.Success)
                    {
                        msg = "连接条码秤失败！";
                        return false;
                    }

                    //构建文本内容
                    List<string> pluInfoList = new List<string>();
                    //格式内容
                    StringBuilder pluInfo;
                    foreach (ProductForBarcodeScaleDto product in products)
                    {
                        string plu = product.PluCode;
                        // Same six-character trim as the hotkey codes: "12345678" becomes
                        // "345678".
                        if (plu.Length > 6)
                            plu = plu.Substring(plu.Length - 6);
                        pluInfo = new StringBuilder();
                        // PadRight only widens: "345678" becomes ten characters with four trailing
                        // spaces, and a longer value is kept whole.
                        pluInfo.Append(plu.PadRight(10, ' ')); //编号
                        pluInfo.Append(",");//
                        pluInfo.Append(product.barcode);// 条码
                        pluInfo.Append(",");
                        pluInfo.Append(product.name);//品名
                        pluInfo.Append(",");
                        // "F2" with the invariant culture writes no group separator and a '.'
                        // decimal point, so a price of 1234.5 becomes "1234.50".
                        pluInfo.Append(product.sellPrice.ToString("F2", System.Globalization.CultureInfo.InvariantCulture).PadRight(7, ' ')); //单价
                        pluInfo.Append(",");
                        pluInfo.Append("0         "); // 重量
                        pluInfo.Append(",");
                        pluInfo.Append("4         "); //字符串编号
                        pluInfo.Append(",");
                        // Shelf life is padded to ten characters, like the fixed-value fields
                        // around it.
                        pluInfo.Append((product.shelfLife).ToString().PadRight(10, ' ')); //保质期
                        pluInfo.Append(",");
                        // Only isCounting equal to 1 writes "1"; any other value writes "0".
                        pluInfo.Append(product.isCounting == 1 ? "1         " : "0         "); //标识 点数
                        pluInfo.Append(",");
                        pluInfo.Append("0         "); //风味
                        pluInfo.Append(",");
                        pluInfo.Append("0         "); //商品营养素编号
                        pluInfo.Append(",");
                        pluInfo.Append("0         "); //扣率值
                        pluInfo.Append(",");
                        pluInfo.Append("0         "); //最低价
                        pluInfo.Append(",");
                        pluInfo.Append("0         "); //毛重
                        pluInfo.Append(",");
                        pluInfo.Append("0         "); //传感器
                        pluInfo.Append(",");
                        pluInfo.Append("0         "); //强制标签模板
                        pluInfo.Append(",");
                        // The device's barcode layout string is mapped to the scale's code by
                        // GetBarcodeType.
                        pluInfo.Append(GetBarcodeType(device.BarcodeType)); //价格签条码类型
                        pluInfo.Append(",");
                        pluInfo.Append("1"); //打印份数
                        pluInfo.Append(",");
                        pluInfo.Append("0         "); //自定义剩余保质期1
                        pluInfo.Append(",");
                        pluInfo.Append("0         "); //自定义剩余保质期2
                        //添加至列表
                        pluInfoList.Add(pluInfo.ToString());
                    }
                    //创建文本临时文件夹
                    if (!Directory.Exists(Application.StartupPath + "\\Temp"))
                    {
                        Directory.CreateDirectory(Application.StartupPath + "\\Temp");
                    }
                    // Uses the same per-Uid naming as the hotkey file, without the HotKey suffix,
                    // so the product and hotkey files for one scale stay separate.
                    string FilePath = Path.Combine(Application.StartupPath, string.Format("Temp\\{0}.txt", device.Uid));
                    //判断文本是否已经存在
                    if (File.Exists(FilePath))
                        File.Delete(FilePath);
                    //得到字符串
                    string stringLines = "";
                    // Lines are joined with a newline after each one, as in DownloadHotkey.
                    if (pluInfoList != null && pluInfoList.Count > 0)
                    {
                        foreach (string pluInfo1 in pluInfoList)
                        {
                            stringLines = $"{stringLines}{pluInfo1}{Environment.NewLine}";
                        }
                    }
                    // Code page 936 is the Simplified Chinese GBK encoding; false means any
                    // existing file is overwritten.
                    var fileWriter = new System.IO.StreamWriter(FilePath, false, Encoding.GetEncoding(936));
                    fileWriter.Write(stringLines);
                    fileWriter.Close();

                    // Same arguments as the hotkey download: chenhao 1, TCP, ',' separator, sm 0,
                    // packet size 2.
                    var count = DownAllPLU(device.Apphandle, 1, device.Ip, FilePath, 0, ',', 0, 2);
                    // Zero or more means success; negative values become a message through Error.
                    if (count >= 0)
                    {
                        return true;
                    }
                    else
                    {
                        msg = Error(count);
                        return false;
                    }
                }
                catch (Exception ex)
                {
                    // Unlike DownloadHotkey, this returns the full exception text, stack trace
                    // included.
                    msg = ex.ToString();
                    return false;
                }
            }
        }

        /// <summary>
        /// Maps four exact layout strings to scale codes; any other value, null included, gives
        /// "0".
        /// </summary>
        private string GetBarcodeType(string barcodeTypeString)
        {
            string barcodeType = "0";
            switch (barcodeTypeString)
            {
                case "FFWWWWWEEEEEC":
                    barcodeType = "1";
                    break;
                case "FFWWWWWNNNNNC":
                    barcodeType = "2";
                    break;
                case "FFWWWWWEEEEENNNNNC":
                    barcodeType = "9";
                    break;
                case "FFWWWWWNNNNNEEEEEC":
                    barcodeType = "7";
                    break;
                default:
                    barcodeType = "0";
                    break;
            }
            return barcodeType;
        }


    }
}
