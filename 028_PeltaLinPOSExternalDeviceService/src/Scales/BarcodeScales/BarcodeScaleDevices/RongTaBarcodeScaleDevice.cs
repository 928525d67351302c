/*
 * Drives a networked barcode scale through a native driver library. Each download first checks
 * that the driver file exists, connects by IP with rtscaleConnectEx, sends its data and then
 * disconnects with rtscaleDisConnectEx. DownloadPLU maps each product into the packed PLU struct,
 * using GetUnit and GetBarcodeType for the coded fields, and sends the entries in small batches.
 * DownloadHotkey sends PLU numbers in tables of 84. Both downloads then write a record of what was
 * sent to the Temp folder beside the executable, keyed by the device Uid. A failed connection
 * returns false with a message, while exceptions are logged and rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Newtonsoft.Json;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;

namespace PeltaLin.POSExternalDeviceServiceFramework.Scales.BarcodeScales.BarcodeScaleDevices
{
    public class RongTaBarcodeScaleDevice : IBarcodeScaleDevice
    {
        /// <summary>
        /// The DeviceSDKHelper.HasFile checks use this constant. Each DllImport below repeats the
        /// path as its own literal, so editing this value alone does not change which library the
        /// externs load.
        /// </summary>
        internal const string DllPath = @"BarcodeScaleDevice\rtscaledrv.dll";

        /// <summary>
        /// 备份方式连接
        /// </summary>
        [System.Runtime.InteropServices.DllImport("BarcodeScaleDevice\\rtscaledrv.dll")]
        public static extern int rtscaleConnectEx(string RefLFZKFileName, string RefCFGFileName, string IPAddr);
        /// <summary>
        /// 备份方式断开
        /// </summary>
        [System.Runtime.InteropServices.DllImport("BarcodeScaleDevice\\rtscaledrv.dll")]
        public static extern int rtscaleDisConnectEx(string IPAddr);
        /// <summary>
        /// 传秤连接
        /// </summary>
        [System.Runtime.InteropServices.DllImport("BarcodeScaleDevice\\rtscaledrv.dll")]
        public static extern int rtscaleConnect(string RefLFZKFileName, string RefCFGFileName, int SerialNO, string CommName, int BaudRate);
        /// <summary>
        /// 传秤断开
        /// </summary>
        [System.Runtime.InteropServices.DllImport("BarcodeScaleDevice\\rtscaledrv.dll")]
        public static extern int rtscaleDisConnect(int SerialNO);
        /// <summary>
        /// 传秤群发标价商品
        /// </summary>
        [System.Runtime.InteropServices.DllImport("BarcodeScaleDevice\\rtscaledrv.dll")]
        public static extern int rtscaleTransferPLUCluster(PLU[] plu);
        /// <summary>
        /// 清除所有标价商品
        /// </summary>
        [System.Runtime.InteropServices.DllImport("BarcodeScaleDevice\\rtscaledrv.dll")]
        public static extern int rtscaleClearPLUData();
        /// <summary>
        /// 传送留言信息
        /// </summary>
        [System.Runtime.InteropServices.DllImport("BarcodeScaleDevice\\rtscaledrv.dll")]
        public static extern int rtscaleTransferMessage(int id, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)] String PMessage, int DataLen);
        /// <summary>
        /// 获取当前秤重数
        /// </summary>
        [System.Runtime.InteropServices.DllImport("BarcodeScaleDevice\\rtscaledrv.dll")]
        public static extern int rtscaleGetPluWeight(ref double dWeight);
        /// <summary>
        /// 下传快捷键表
        /// </summary>
        [System.Runtime.InteropServices.DllImport("BarcodeScaleDevice\\rtscaledrv.dll")]
        public static extern int rtscaleTransferHotkey(int[] HotkeyTable, int TableIndex);
        /// <summary>
        /// 标价商品转换字符串
        /// </summary>
        [System.Runtime.InteropServices.DllImport("BarcodeScaleDevice\\rtscaledrv.dll")]
        public static extern int rtscalePLUToStr(PLU[] LPPLU, StringBuilder ptr);
        /// <summary>
        /// 从秤回读销售信息
        /// </summary>
        [System.Runtime.InteropServices.DllImport("BarcodeScaleDevice\\rtscaledrv.dll")]
        public static extern int rtscaleUploadSaleData(System.Boolean AIsClear, UploadSaleCallback uploadSaleCallback);

        [System.Runtime.InteropServices.DllImport("BarcodeScaleDevice\\rtscaledrv.dll")]
        public static extern int testdll(System.Boolean AIsClear, Testcallback testcallback);

        /// <summary>
        /// Field order, field types and Pack = 1 fix the byte layout the driver reads for each
        /// entry. Adding, removing, reordering or retyping a field shifts what every later field
        /// maps to on the native side.
        /// </summary>
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
        public struct PLU
        {
            //名称
            public string Name;
            //LF码
            public int LFCode;
            //代码
            public string Code;
            //码制 
            public int BarCode;
            //单价
            public int UnitPrice;
            //计价单位
            public int WeightUnit;
            //商品类别
            public int Deptment;
            //皮重
            public double Tare;
            //保质期
            public int ShlefTime;
            //包装类型
            public int PackageType;
            //包装重量
            public double PackageWeight;
            //误差范围
            public int Tolerance;

            public int Message1; //留言1/分割
            public byte Reserved; //保留1
            public Int16 Reserved1; //保留2
            public byte Message2; //留言2/生量/保质期单位
            public byte Reserved2; //保留3
            public byte MultiLabel; //多码
            public byte Rebate; //返佣
            public int Account; //折扣方式
        }
        /// <summary>
        /// Per-sale record handed to UploadSaleCallback when rtscaleUploadSaleData reads sales back
        /// from the scale. It has no StructLayout attribute, so it uses the default sequential
        /// layout for C# structs.
        /// </summary>
        public struct ScaleAccount
        {
            public int UserID;
            public string Name;
            public int LFCode;
            public double UnitPrice;
            public int WeightUnit;
            public double TotalPrice;
            public double Weight;
            public double SaleTime;
            public int Rebate;
            public double OnlineTime;
            public int Quantity;
        }
        //回调用到的变量
        public delegate void Testcallback(int iPack);
        public delegate void UploadSaleCallback(ScaleAccount[] scaleAccount, int iPack, int ACount);


        /// <summary>
        /// Connects by IP using the same two relative configuration file names as the download
        /// methods, then calls the driver's clear. A negative connection result returns before the
        /// clear is attempted.
        /// </summary>
        public bool ClearPLU(string ip, int port)
        {
            bool rs= false;
            int serialNo;//传秤
            string file1 = @".\LFData.zk";
            string file2 = @".\system.cfg";
            string ipaddr = ip;

            //传秤
            serialNo = rtscaleConnectEx(file1, file2, ipaddr);
            if (serialNo < 0) { return rs; }
            if (rtscaleClearPLUData() == 0)
            {
                
            }
            return rs;
        }

        /// <summary>
        /// Sends hotkey assignments as tables of 84 PLU numbers, sorted by page index and then by
        /// key, so slot k of table i holds the (i*84+k)-th hotkey in that order. Returns false with
        /// a message when the driver file is missing or the connection fails. On success it also
        /// saves the sorted list as JSON.
        /// </summary>
        public bool DownloadHotkey(ScaleDeviceSetting device, ScaleDeviceHotkeySetting hotKeySetting, IEnumerable<HotkeyItem> hotkeys, out string msg)
        {
            if (!DeviceSDKHelper.HasFile(DllPath))
            {
                msg = "未配置条码秤SDK";
                return false;
            }
            try
            {
                bool rs = false;
                int serialNo;//传秤
                string file1 = @".\LFData.zk";
                string file2 = @".\system.cfg";
                string ipaddr = device.Ip;

                //传秤
                serialNo = rtscaleConnectEx(file1, file2, ipaddr);
                // A negative serial number means the connection failed, so nothing is sent and msg
                // carries the reason.
                if (serialNo < 0) {msg = "下发热键失败，请检查秤连接！"; return rs; }


                // The sort is a deferred query. Count, each Skip/Take and the JSON export all
                // enumerate it again, and each pass sees the same ordering.
                var ls = hotkeys.OrderBy(o => o.ButtonPageIndex).ThenBy(o => o.Key);
                int index = 0;
                int count = ls.Count();
                // Example: 170 hotkeys give tables 0 and 1 with 84 entries each and table 2 with
                // the last 2. The loop stops at index 3 because 3 * 84 = 252 is not below 170. An
                // empty list sends no table.
                while (index * 84 < count)
                {
                    var hotkey = ls.Skip(index * 84).Take(84).Select(o =>
                    {
                        // A PluCode that is null or not an integer becomes 0 in its slot instead
                        // of failing the transfer.
                        int t = 0;
                        int.TryParse(o.PluCode, out t);
                        return t;
                    }).ToArray();
                    rtscaleTransferHotkey(hotkey, index);
                    index++;
                }

                rtscaleDisConnectEx(device.Ip);


                if (!System.IO.Directory.Exists(Application.StartupPath + "\\Temp"))
                {
                    System.IO.Directory.CreateDirectory(Application.StartupPath + "\\Temp");
                }
                // One file per device Uid. Any earlier file is deleted and replaced by the JSON of
                // the sorted hotkeys, written as UTF-16 through Encoding.Unicode.
                string file = System.IO.Path.Combine(Application.StartupPath, string.Format(@"Temp\{0}.hotkey", device.Uid));
                if (System.IO.File.Exists(file))
                    System.IO.File.Delete(file);
                System.IO.File.WriteAllText(file, JsonHelper.ToJson(ls), Encoding.Unicode);
                msg = "";
                return true;
            }
            catch (Exception ex)
            {
                // The asynchronous logger call is not awaited, and the exception is rethrown, so
                // callers get the exception instead of a false result.
                LoggerFactory.GetLogger().ErrorAsync("下发容大电子秤失败：" + ex.ToString());
                throw ex;
            }
        }
        /// <summary>
        /// Maps the unit name, lower-cased first, to the driver's weight-unit code. Weighed goods
        /// get 0 to 8 by unit, and counted goods (isCounting == 1) get 9 to 12. Piece names such as
        /// 件 always give 10. An unknown or null name falls back to 4, or to 10 when counted.
        /// Example: 斤 gives 7 when weighed and 10 when counted.
        /// </summary>
        private int GetUnit(ProductForBarcodeScaleDto product)
        {
            int unitnum = 0;
            switch (product.baseUnitName?.ToLower())
            {
                case "50克":
                case "50g":
                    unitnum = product.isCounting == 1 ? 10 : 0; break;
                case "克":
                case "g":
                    unitnum = product.isCounting == 1 ? 09 : 1; break;
                case "10克":
                case "10g":
                    unitnum = product.isCounting == 1 ? 10 : 2; break;
                case "100克":
                case "100g":
                    unitnum = product.isCounting == 1 ? 10 : 3; break;
                case "千克":
                case "公斤":
                case "kg":
                    unitnum = product.isCounting == 1 ? 10 : 4; break;
                case "盎":
                case "oz":
                    unitnum = product.isCounting == 1 ? 11 : 5; break;
                case "磅":
                case "lb":
                    unitnum = product.isCounting == 1 ? 12 : 6; break;
                case "500克":
                case "斤":
                case "500g":
                    unitnum = product.isCounting == 1 ? 10 : 7; break;
                case "600克":
                case "600g":
                    unitnum = product.isCounting == 1 ? 10 : 8; break;
                case "计件(g)":
                case "计件(克)":
                case "pcs(g)":
                    unitnum = 9; break;
                case "pcs(kg)":
                case "计件(千克)":
                case "计件(kg)":
                case "件":
                case "个":
                case "盒":
                case "包":
                case "袋":
                case "瓶":
                case "箱":
                case "条":
                    unitnum = 10; break;
                case "计件(盎司)":
                case "计件(oz)":
                case "pcs(oz)":
                    unitnum = 11; break;
                case "计件(磅)":
                case "计件(lb)":
                case "pcs(lb)":
                    unitnum = 12; break;
                default:
                    unitnum = product.isCounting == 1 ? 10 : 4; break;
            }
            return unitnum;
        }
        /// <summary>
        /// Pushes products to the scale as PLU entries. It checks the driver file, connects,
        /// optionally clears old PLUs, converts each product and sends the entries in groups, then
        /// disconnects and writes a name and PluCode line per product to Temp\{Uid}.plu. A null
        /// barcode, or a non-numeric PluCode or prefix, throws inside the loop. The exception is
        /// logged and rethrown, possibly after some groups were already sent.
        /// </summary>
        public bool DownloadPLU(ScaleDeviceSetting device, IEnumerable<ProductForBarcodeScaleDto> products, out string msg, bool clearOld = false)
        {

            if (!DeviceSDKHelper.HasFile(DllPath))
            {
                msg = "未配置条码秤SDK";
                return false;
            }
            try
            {
                bool rs = false;
                int serialNo;//传秤
                string file1 = @".\LFData.zk";
                string file2 = @".\system.cfg";
                string ipaddr = device.Ip;
                if (products != null && products.Count() > 0)
                {
                    var t = products.ToList();
                    t.Add(t[0]);
                    products = t;
                }
                //传秤
                serialNo = rtscaleConnectEx(file1, file2, ipaddr);
                if (serialNo < 0) { msg = "下发Plu失败，请检查秤连接！"; return rs; }
                // ClearPLU opens its own connection to the same IP. The wipe therefore runs after
                // this method's connect check and before any entry is sent.
                if (clearOld) ClearPLU(device.Ip, device.Port);
                // Entries are written into slots 0 to 2 only. Each send passes the whole
                // four-element array, so slot 3 always goes out with default field values.
                PLU[] plu = new PLU[4];
                int[] hotkey = new int[84];
                int n = 0;
                int j = 0;
                int total = products == null ? 0 : products.Count();
                string temp = "";
                if (products != null && products.Any())
                {
                    foreach (var p in products)
                    {
                        // Example: barcode 2012345 splits into prefix 20, which is sent as
                        // Deptment, and code 12345. A barcode of exactly five characters is used
                        // whole. An empty or one-character barcode throws from Substring.
                        string code = p.barcode.Length == 5 ? p.barcode : p.barcode.Substring(2);
                        string prefix = p.barcode.Length == 5 ? "" : p.barcode.Substring(0, 2);
                        plu[j].Name = p.name;
                        plu[j].LFCode = Convert.ToInt32(p.PluCode);
                        plu[j].Code = code;
                        plu[j].BarCode = GetBarcodeType(device.BarcodeType);
                        // Price is sent in hundredths, rounded to the nearest integer: a sell
                        // price of 12.35 becomes 1235.
                        plu[j].UnitPrice = Convert.ToInt32(p.sellPrice * 100);
                        plu[j].WeightUnit = GetUnit(p);
                        // A 5-character barcode has no prefix, so its department stays 0.
                        plu[j].Deptment = string.IsNullOrEmpty(prefix) ? 0 : Convert.ToInt32(prefix);
                        plu[j].Tare = 0;
                        plu[j].ShlefTime = 15;
                        plu[j].PackageType = 0;
                        plu[j].PackageWeight = 0;
                        plu[j].Tolerance = 5;
                        plu[j].Message1 = 0;
                        plu[j].Reserved = 0;
                        plu[j].Reserved1 = 0;
                        plu[j].Message2 = 1;
                        plu[j].Reserved2 = 0;
                        plu[j].MultiLabel = 0;
                        plu[j].Rebate = 0;
                        plu[j].Account = 0;
                        // Builds one line per product, the name followed directly by PluCode,
                        // which becomes the contents of the .plu record file.
                        temp += p.name + p.PluCode + Environment.NewLine;
                        n++; j++;
                        // A batch is sent when three slots are filled, and a fresh array then
                        // starts. Otherwise the current array is sent once n reaches total - 1,
                        // without being reset. Trace with total 5 (four products plus the appended
                        // copy): entries 1-3 go when j hits 3, and entry 4 goes alone when n is 4.
                        // The copy then sits in slot 1 unsent as the loop ends.
                        if (j == 3)
                        {
                            var a = rtscaleTransferPLUCluster(plu);
                            j = 0;
                            plu = new PLU[4];
                        }
                        else if (n == total - 1)
                        {
                            rtscaleTransferPLUCluster(plu);
                        }
                    }
                }
                // The Temp directory is created below if it does not exist yet.
                rtscaleDisConnectEx(device.Ip);


                if (!System.IO.Directory.Exists(Application.StartupPath + "\\Temp"))
                {
                    System.IO.Directory.CreateDirectory(Application.StartupPath + "\\Temp");
                }
                // Keyed by device Uid. A previous file is removed and replaced with the
                // accumulated lines in UTF-16.
                string file = System.IO.Path.Combine(Application.StartupPath, string.Format(@"Temp\{0}.plu", device.Uid));
                if (System.IO.File.Exists(file))
                    System.IO.File.Delete(file);
                System.IO.File.WriteAllText(file, temp, Encoding.Unicode);
                msg = "";
                return true;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("下发容大电子秤失败：" + ex.ToString());
                throw ex;
            }
        }


        /// <summary>
        /// 数字秤条码类型转本地条码秤编码
        /// </summary>
        private int GetBarcodeType(string barcodeTypeString)
        {
            // The four recognised layout strings map to 2, 7, 94 and 87. Every other value, null
            // included, yields 99.
            int s = 99;
            switch (barcodeTypeString)
            {
                case "FFWWWWWEEEEEC":
                    s = 2;
                    break;
                case "FFWWWWWNNNNNC":
                    s = 7;
                    break;
                case "FFWWWWWEEEEENNNNNC":
                    s = 94;
                    break;
                case "FFWWWWWNNNNNEEEEEC":
                    s = 87;
                    break;
                default:
                    s = 99;
                    break;

            }
            return s;
        }
    }
}
