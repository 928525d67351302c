/*
 * Drives a barcode scale by running an external digicon.exe, looked up first under SiGSDK beside
 * the executable and then in the shared SDK folder. DownloadPLU and DownloadHotkey each build a
 * DataTable and write it with SaveCsv as a headerless CSV under Temp. They then run the tool with
 * the scale address suffixed by its model, a JSON template path and the CSV path. ClearPLU runs
 * the same tool with -d Plu. Every run waits for the process, and only exit code 0 counts as
 * success. SafeArgument strips quotes and whitespace from the address before it enters a command
 * line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using System.Data;
using System.IO;
using System.Diagnostics;
using System.Windows.Forms;
namespace PeltaLin.POSExternalDeviceServiceFramework.Scales.BarcodeScales.BarcodeScaleDevices
{
    public class SiGangBarcodeScaleDevice : IBarcodeScaleDevice
    {
        /// <summary>
        /// Both locations are resolved once, when the type is first used. Each method checks them
        /// in this order, so a copy under SiGSDK takes precedence over the shared SDK folder.
        /// </summary>
        internal static string dllPath1 = Path.Combine(Application.StartupPath, @"SiGSDK\digicon.exe");
        internal static string dllPath2 = Path.Combine(DeviceSDKHelper.BarcodeScaleDeviceSdkPath, "digicon.exe");
        /// <summary>
        /// Runs the tool with -s and the address, then -d Plu, and reports whether it exited with
        /// 0. A missing tool gives false without starting anything. DownloadPLU passes the address
        /// already carrying the model suffix, such as :sm120.
        /// </summary>
        public bool ClearPLU(string ip, int port)
        {
            string dllpath = null;
            if (File.Exists(dllPath1))
            {
                dllpath = dllPath1;
            }
            else if (File.Exists(dllPath2))
            {
                dllpath = dllPath2;
            }

            if (string.IsNullOrEmpty(dllpath))
            {
                return false;
            }
            string datatype = "Plu";
            //大秤 sm120
            ProcessStartInfo processStartInfo = new ProcessStartInfo(dllpath, "-s " + SafeArgument(ip) + " -d " + datatype);
            processStartInfo.UseShellExecute = false;
            processStartInfo.CreateNoWindow = true;
            processStartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            Process process = Process.Start(processStartInfo);
            // Blocks the calling thread until the tool exits, with no timeout.
            process.WaitForExit();
            bool success = process.ExitCode == 0;
            return success;
        }
        /// <summary>
        /// Writes one CSV row per hotkey (PluCode, Key, page number) and runs the tool with -K and
        /// kas_template.json. Returns true without running anything when there are no hotkeys.
        /// Returns false with a message when the tool is missing or exits non-zero.
        /// </summary>
        public bool DownloadHotkey(ScaleDeviceSetting device, ScaleDeviceHotkeySetting hotKeySetting,IEnumerable<HotkeyItem> hotkeys, out string msg)
        {
            try
            {
                string dllpath = null;
                if (File.Exists(dllPath1))
                {
                    dllpath = dllPath1;
                }
                else if (File.Exists(dllPath2))
                {
                    dllpath = dllPath2;
                }else
                {
                    msg = "未配置条码秤SDK!";
                    return false;
                }
                msg = "";
                //生成最终要下发的单位格式
                DataTable dt = new DataTable();
                DataColumn dc = new DataColumn("PluCode", Type.GetType("System.String"));
                DataColumn dcItemCode = new DataColumn("KasCode", Type.GetType("System.String"));
                DataColumn dcPageNo = new DataColumn("PageNo", Type.GetType("System.String"));

                dt.Columns.Add(dc);
                dt.Columns.Add(dcItemCode);
                dt.Columns.Add(dcPageNo);

                int count = hotkeys.Count();
                HotkeyItem hkitem = null;
                int n = 0;
                // Page numbers start at 0 and advance after each row whose Key is 56, so that row
                // closes its page. For example, rows with keys 1 to 56 land on page 0 and the row
                // after key 56 starts page 1. Rows keep the input order, since nothing is sorted
                // here.
                for (int i = 0; i < count; i++)
                {
                    DataRow drt = dt.NewRow();
                    hkitem = hotkeys.ElementAt(i);
                    drt["PluCode"] = hkitem.PluCode ;
                    drt["KasCode"] = hkitem.Key ;
                    drt["PageNo"] = n ;
                    dt.Rows.Add(drt);
                    if (hkitem.Key  == 56)
                    {
                        n++;
                    }
                }

                if (dt.Rows.Count > 0)
                {
                    // Keyed by device Port. An older file with that name is removed before
                    // writing.
                    string datafile = System.IO.Path.Combine(Application.StartupPath, string.Format(@"Temp\Hokey{0}.csv", device.Port));
                    if (File.Exists(datafile))
                        File.Delete(datafile);
                    // Temp is created here if missing. SaveCsv needs the directory to exist.
                    if (!System.IO.Directory.Exists(Application.StartupPath + "\\Temp"))
                    {
                        System.IO.Directory.CreateDirectory(Application.StartupPath + "\\Temp");
                    }
                    SaveCsv(dt, datafile);
                    string jsonpath2 = System.IO.Path.Combine(DeviceSDKHelper.BarcodeScaleDeviceSdkPath, "kas_template.json");
                    // The address handed to the tool is IP:model. sm110 is used for SiGsm110 and
                    // for any device type not listed, and sm110n and sm120 are used for their own
                    // types.
                    string ip = device.Ip + ":sm110";
                    if (device.DeviceType == BarcodeScaleDeviceType.SiGsm110)
                    {
                        ip = device.Ip + ":sm110";
                    }
                    else if (device.DeviceType == BarcodeScaleDeviceType.SiGsm110n)
                    {
                        ip = device.Ip + ":sm110n";
                    }
                    else if (device.DeviceType == BarcodeScaleDeviceType.SiGsm120)
                    {
                        ip = device.Ip + ":sm120";
                    }
                    // The template and CSV paths are quoted so spaces in the startup folder
                    // survive. Only the address goes through SafeArgument.
                    ProcessStartInfo processStartInfo = new ProcessStartInfo(dllpath, "-K -s " + SafeArgument(ip) + " -m \"" + jsonpath2 + "\" -i \"" + datafile + "\"");
                    processStartInfo.UseShellExecute = false;
                    processStartInfo.CreateNoWindow = true;
                    processStartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                    Process process = Process.Start(processStartInfo);
                    process.WaitForExit();
                    bool success = process.ExitCode == 0;
                    if (!success)
                    {
                        msg = "调用传秤失败，请查看网络配置！";
                    }
                    return success;
                }
                return true;
            }
            catch (Exception ex)
            {
                // Any exception, including a failure to start the tool, is logged and rethrown.
                // The messages in msg cover only a missing tool or a non-zero exit.
                LoggerFactory.GetLogger().ErrorAsync("下发寺冈电子秤失败：" + ex.ToString());
                throw ex;
            }
        }
        /// <summary>
        /// Converts products into PLU rows, optionally clears the scale first, writes
        /// Temp\{Port}.csv and runs the tool with -P and plu_template.json. It has no try/catch, so
        /// exceptions such as the ArgumentNullException from Count on a null products reach the
        /// caller unlogged. If every barcode is skipped, no row exists and it returns true without
        /// contacting the scale.
        /// </summary>
        public bool DownloadPLU(ScaleDeviceSetting device,
            IEnumerable<ProductForBarcodeScaleDto> products, out string msg, bool clearOld = false)
        {
            bool success = false;

            string dllpath = "";
            if (File.Exists(dllPath1))
            {
                dllpath = dllPath1;
            }
            else if (File.Exists(dllPath2))
            {
                dllpath = dllPath2;
            }else
            {
                msg = "未配置条码秤SDK!";
                return success;
            }
            msg = "";
           

            //生成最终要下发的单位格式
            DataTable dt = new DataTable();
            DataColumn dc = new DataColumn("PLUNo", Type.GetType("System.String"));
            DataColumn dcItemCode = new DataColumn("ItemCode", Type.GetType("System.String"));
            DataColumn dcCommodity1 = new DataColumn("Commodity1", Type.GetType("System.String"));
            DataColumn dcCommodity2 = new DataColumn("Commodity2", Type.GetType("System.String"));
            DataColumn dcCommodity3 = new DataColumn("Commodity3", Type.GetType("System.String"));
            DataColumn dcCommodity4 = new DataColumn("Commodity4", Type.GetType("System.String"));
            DataColumn dcUnitPrice = new DataColumn("UnitPrice", Type.GetType("System.String"));
            DataColumn dcWeightingFlag = new DataColumn("WeightingFlag", Type.GetType("System.String"));
            DataColumn dcBarcodeFlag = new DataColumn("BarcodeFlag", Type.GetType("System.String"));
            DataColumn dcBarcodeFormat = new DataColumn("BarcodeFormat", Type.GetType("System.String"));
            DataColumn dcUsedByDate = new DataColumn("UsedByDate", Type.GetType("System.String"));
            DataColumn dcSellByDate = new DataColumn("SellByDate", Type.GetType("System.String"));
            DataColumn dcPackedByDate = new DataColumn("PackedByDate", Type.GetType("System.String"));
            DataColumn dcLabelFormat1 = new DataColumn("LabelFormat1", Type.GetType("System.String"));
            DataColumn dcMGNo = new DataColumn("MGNo", Type.GetType("System.String"));
            DataColumn dcSpecialMessage1 = new DataColumn("SpecialMessage1", Type.GetType("System.String"));
            DataColumn dcSpecialMessage2 = new DataColumn("SpecialMessage2", Type.GetType("System.String"));
            DataColumn dcSpecialMessage3 = new DataColumn("SpecialMessage3", Type.GetType("System.String"));
            DataColumn dcSpecialMessage4 = new DataColumn("SpecialMessage4", Type.GetType("System.String"));
            DataColumn dcSpecialMessage5 = new DataColumn("SpecialMessage5", Type.GetType("System.String"));
            DataColumn dcIngredient1 = new DataColumn("Ingredient1", Type.GetType("System.String"));
            DataColumn dcIngredient2 = new DataColumn("Ingredient2", Type.GetType("System.String"));
            DataColumn dcIngredient3 = new DataColumn("Ingredient3", Type.GetType("System.String"));
            DataColumn dcIngredient4 = new DataColumn("Ingredient4", Type.GetType("System.String"));
            DataColumn dcIngredient5 = new DataColumn("Ingredient5", Type.GetType("System.String"));
            DataColumn dcMultibarcode2 = new DataColumn("Multibarcode2", Type.GetType("System.String"));
            DataColumn dcTraceabilityFlag = new DataColumn("TraceabilityFlag", Type.GetType("System.String"));
            DataColumn dcTraceabilityNo = new DataColumn("TraceabilityNo", Type.GetType("System.String"));
            DataColumn dcPriceOverride = new DataColumn("PriceOverride", Type.GetType("System.String"));
            DataColumn dcBarcodeType = new DataColumn("BarcodeType", Type.GetType("System.String"));

            // This column order is the field order in every CSV row, because SaveCsv writes values
            // by column index with no header. Columns that are never assigned stay DBNull and are
            // written as empty fields.
            dt.Columns.Add(dc);
            dt.Columns.Add(dcItemCode);
            dt.Columns.Add(dcCommodity1);
            dt.Columns.Add(dcCommodity2);
            dt.Columns.Add(dcCommodity3);
            dt.Columns.Add(dcCommodity4);
            dt.Columns.Add(dcUnitPrice);
            dt.Columns.Add(dcWeightingFlag);
            dt.Columns.Add(dcBarcodeFlag);
            dt.Columns.Add(dcBarcodeFormat);
            dt.Columns.Add(dcUsedByDate);
            dt.Columns.Add(dcSellByDate);
            dt.Columns.Add(dcPackedByDate);
            dt.Columns.Add(dcLabelFormat1);
            dt.Columns.Add(dcMGNo);
            dt.Columns.Add(dcSpecialMessage1);
            dt.Columns.Add(dcSpecialMessage2);
            dt.Columns.Add(dcSpecialMessage3);
            dt.Columns.Add(dcSpecialMessage4);
            dt.Columns.Add(dcSpecialMessage5);
            dt.Columns.Add(dcIngredient1);
            dt.Columns.Add(dcIngredient2);
            dt.Columns.Add(dcIngredient3);
            dt.Columns.Add(dcIngredient4);
            dt.Columns.Add(dcIngredient5);
            dt.Columns.Add(dcMultibarcode2);
            dt.Columns.Add(dcTraceabilityFlag);
            dt.Columns.Add(dcTraceabilityNo);
            dt.Columns.Add(dcPriceOverride);
            dt.Columns.Add(dcBarcodeType);


            int count = products.Count();
            ProductForBarcodeScaleDto product = null;
            // The loop counts from 1 but reads element i-1, so every product is visited once in
            // input order.
            for (int i = 1; i <= count; i++)
            {
                DataRow drt = dt.NewRow();
                product = products.ElementAt(i-1);
                // The barcode must be at least 7 characters. It is read as a 2-character prefix
                // followed by a 5-character item code, and a shorter or missing barcode is skipped.
                if (product.barcode == null || product.barcode.Length < 7)
                    continue;
                string pre = product.barcode.Substring(0, 2);

                // Example: barcode 201234567 gives prefix 20 for BarcodeFlag and item code 12345.
                // Characters after the seventh are dropped.
                string itemcode = product.barcode.Substring(2, 5);
                drt["PLUNo"] = product.PluCode;
                drt["ItemCode"] = itemcode;
                drt["Commodity1"] = product.name;
                // Price goes as text with two decimals, formatted with the current culture, so
                // 12.5 becomes 12.50.
                drt["UnitPrice"] = product.sellPrice.ToString("0.00");
                drt["WeightingFlag"] = GetUnit(product);
                drt["BarcodeFlag"] = pre;
                drt["BarcodeFormat"] = GetBarcodeType(device.BarcodeType) ;
                // Shelf life as text padded on the right to 10 characters: 15 becomes 15 followed
                // by eight spaces.
                drt["UsedByDate"] = product.shelfLife.ToString().PadRight(10,' ');
                drt["SellByDate"] = "0";
                drt["PackedByDate"] = "0";
                drt["LabelFormat1"] = "17";
                drt["MGNo"] = "997";
                drt["PriceOverride"] = "1";
                // EAN for the two 13-character layout strings. ITF for the two longer ones and for
                // any other value.
                drt["BarcodeType"] = (device.BarcodeType == "FFWWWWWEEEEEC" || device.BarcodeType == "FFWWWWWNNNNNC") ?"EAN":"ITF";
                dt.Rows.Add(drt);
            }
            if (dt.Rows.Count > 0)
            {
                // Same model suffix rule as DownloadHotkey: sm110 unless the type is SiGsm110n or
                // SiGsm120.
                string ip = device.Ip + ":sm110";
                if (device.DeviceType == BarcodeScaleDeviceType.SiGsm110)
                {
                    ip = device.Ip + ":sm110";
                }
                else if (device.DeviceType == BarcodeScaleDeviceType.SiGsm110n)
                {
                    ip = device.Ip + ":sm110n";
                }
                else if (device.DeviceType == BarcodeScaleDeviceType.SiGsm120)
                {
                    ip = device.Ip + ":sm120";
                }

                // Clearing is a separate tool run with the suffixed address, made before the new
                // CSV is written or sent.
                if (clearOld) ClearPLU(ip, device.Port);

                if (!System.IO.Directory.Exists(Application.StartupPath + "\\Temp"))
                {
                    System.IO.Directory.CreateDirectory(Application.StartupPath + "\\Temp");
                }
                // Keyed by device Port. Any earlier file with that name is deleted before writing.
                string datafile = System.IO.Path.Combine(Application.StartupPath, string.Format(@"Temp\{0}.csv", device.Port));

                if (File.Exists(datafile))
                    File.Delete(datafile);
                SaveCsv(dt, datafile);
                string jsonpath2 = System.IO.Path.Combine(DeviceSDKHelper.BarcodeScaleDeviceSdkPath, "plu_template.json");
                ProcessStartInfo processStartInfo = new ProcessStartInfo(dllpath, "-P -s " + SafeArgument(ip) + " -m \"" + jsonpath2 + "\" -i \"" + datafile+ "\" ");
                processStartInfo.UseShellExecute = false;
                processStartInfo.CreateNoWindow = true;
                processStartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                Process process = Process.Start(processStartInfo);
                process.WaitForExit();
                success =process.ExitCode == 0;
                if (!success)
                {
                    msg = "调用传秤失败，请查看网络配置！";
                }
                return success;
            }
            return true;
        }
        /// <summary>
        /// 去掉参数中的引号和空白，防止拼接出额外的命令行参数
        /// </summary>
        private static string SafeArgument(string value)
        {
            // Null or empty input comes back unchanged. For example, a b"c becomes abc.
            if (string.IsNullOrEmpty(value))
                return value;
            return new string(value.Where(c => c != '"' && !char.IsWhiteSpace(c)).ToArray());
        }
        /// <summary>
        /// 将数据集导入csv格式文件中的方法
        /// </summary>
        /// <param name="dt">参数1：数据集</param>
        /// <param name="filePath"> 参数2：路径名</param>
        public static void SaveCsv(DataTable dt, string filePath)
        {
            // Writes data rows only, with no header line, each row's fields joined by commas in
            // column order, using Encoding.Default.
            FileStream fs = null;
            StreamWriter sw = null;
            try
            {
                //创建筐架
                fs = new FileStream(filePath + dt.TableName, FileMode.Create, FileAccess.Write);
                sw = new StreamWriter(fs, Encoding.Default);
                string data = string.Empty;
                //表的内容行
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    data = string.Empty;
                    for (int j = 0; j < dt.Columns.Count; j++)
                    {
                        // A value holding a comma, quote or line break is quoted with its quotes
                        // doubled, so a comma inside a product name stays in its own column.
                        string value = dt.Rows[i][j].ToString();
                        data += value.IndexOfAny(new[] { ',', '"', '\r', '\n' }) < 0 ? value : "\"" + value.Replace("\"", "\"\"") + "\"";
                        if (j < dt.Columns.Count - 1)
                        {
                            data += ",";
                        }
                    }
                    sw.WriteLine(data);
                }
            }
            catch (IOException ex)
            {
                // An IOException is rethrown as a new IOException that carries the original as
                // InnerException. Other exception types pass through unchanged.
                throw new IOException(ex.Message, ex);
            }
            finally
            {
                // Closing the writer flushes the buffered rows, and the stream is closed after it.
                if (sw != null)
                    sw.Close();
                if (fs != null)
                    fs.Close();
            }
        }
        /// <summary>
        /// 数字秤条码类型转本地条码秤编码
        /// </summary>
        private string GetBarcodeType(string barcodeTypeString)
        {
            // Layout strings whose block after FFWWWWW is EEEEE map to 5, and those with NNNNN
            // there map to 25. Anything else, null included, maps to 33.
            string s = "33";
            switch (barcodeTypeString)
            {
                case "FFWWWWWEEEEEC":
                    s = "5";
                    break;
                case "FFWWWWWNNNNNC":
                    s = "25";
                    break;
                case "FFWWWWWEEEEENNNNNC":
                    s = "5";
                    break;
                case "FFWWWWWNNNNNEEEEEC":
                    s = "25";
                    break;
                default:
                    s = "33";
                    break;

            }
            return s;
        }
        /// <summary>
        /// Returns the tool's weighing flag as text. It gives 1 for any counted product (isCounting
        /// == 1) or piece unit name, and 0 for weight units and for any unknown or null name.
        /// </summary>
        public string GetUnit(ProductForBarcodeScaleDto p)
        {
            string k = "0";
            //0 公斤模式  1，件模式  2，盎斤模式  3，盎司模式  4，公斤磅模式  5 公斤盎司模式  6 磅模式  7 磅 10 公斤 11 盎斤 12 斤 13 件 14：公斤时数 15 磅时数
            if (p.isCounting == 1)
            {
                k = "1";
            }
            else
            {
                // Every weight-unit branch yields 0, the same as the default. Only the piece names
                // change the result for a product that is not counted.
                switch (p.baseUnitName?.ToLower())
                {
                    case "克":
                    case "g":
                        k = "0";
                        break;
                    case "10克":
                    case "10g":
                        k = "0";
                        break;
                    case "50克":
                    case "50g":
                        k = "0";
                        break;
                    case "100克":
                    case "100g":
                        k = "0";
                        break;
                    case "500克":
                    case "斤":
                    case "500g":
                        k = "0";
                        break;
                    case "600克":
                    case "600g":
                        k = "0";
                        break;
                    case "盎司":
                    case "oz":
                        k = "0";
                        break;
                    case "磅":
                    case "lb":
                        k = "0";
                        break;
                    case "千克":
                    case "公斤":
                    case "kg":
                        k = "0";
                        break;
                    case "计件(g)":
                    case "计件(克)":
                    case "pcs(g)":
                    case "pcs":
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
                    case "计件(盎司)":
                    case "计件(oz)":
                    case "pcs(oz)":
                    case "计件(磅)":
                    case "计件(lb)":
                    case "pcs(lb)":
                        k = "1";
                        break;
                    default:
                        break;
                }

            }
            return k;


        }
    }
}
