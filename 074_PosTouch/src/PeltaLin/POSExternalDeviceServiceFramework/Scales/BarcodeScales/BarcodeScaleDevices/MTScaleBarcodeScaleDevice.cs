/*
 * Pushes hotkey layouts and PLU product lists to a barcode scale through the native MTScaleAPI
 * library, which works from XML files on disk. DownloadHotkey and DownloadPLU each render their
 * items to a data XML with a private builder. They then write a chain of per-device files into
 * App_Data: an "ex" file pointing at the data file, a setting file with the scale's TCP address
 * pointing at the ex file, and a task file pointing at the setting file. Both hand the task file
 * to ExecuteTask, which starts the native task and polls it until it reports finished or error.
 * Every file name is prefixed with the device Uid, so different devices use separate files, while
 * a second run for the same device overwrites them.
 */
using Newtonsoft.Json;
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace PeltaLin.POSExternalDeviceServiceFramework.Scales.BarcodeScales.BarcodeScaleDevices
{
    public class MTScaleBarcodeScaleDevice : IBarcodeScaleDevice
    {
        /// <summary>
        /// The native library is loaded from this fixed path. Both download methods check that the
        /// file exists here before doing anything else, and the same constant is the lock object in
        /// ExecuteTask.
        /// </summary>
        internal const string dllPath = @"C:\MTScaleAPI\MTScaleAPI.dll";

        /// <summary>
        /// Starts the task named by szTaskID from the task file. ExecuteTask passes false for
        /// bSynch and then waits on QueryTask instead of on this call.
        /// </summary>
        [DllImport(dllPath, EntryPoint = "ExecuteTaskInFile", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern bool ExecuteTaskInFile(string szTaskID, string szInputFile, string szOutputFile, bool bSynch);

        /// <summary>
        /// Returns a pointer to an ANSI XML status string for the task named in szInput. The caller
        /// must copy the string and then release the pointer with Free.
        /// </summary>
        [DllImport(dllPath, EntryPoint = "QueryTask", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr QueryTask(string szInput);

        [DllImport(dllPath, EntryPoint = "Free", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern void Free(IntPtr p);

        /// <summary>
        /// Returns true only when the native library reports the task as finished. Returns false
        /// when the task cannot be started or when the library reports an error.
        /// </summary>
        public static bool ExecuteTask(string path, string taskFile, string taskType, string taskId)
        {
            // Because dllPath is a compile-time constant string, it is interned, so every caller
            // locks the same object. At most one native task runs through this method at a time in
            // the process.
            lock (dllPath)
            {
                // Removes the folder and the .out result file left by an earlier run of the same
                // task id before starting, so results from that run cannot be picked up.
                string taskDirectory = System.IO.Path.Combine(path, taskId);
                if (System.IO.Directory.Exists(taskDirectory))
                {
                    System.IO.Directory.Delete(taskDirectory, true);
                }

                string outFile = System.IO.Path.Combine(path, taskId + ".out");

                if (System.IO.File.Exists(outFile))
                {
                    System.IO.File.Delete(outFile);
                }

                // The output file is path/taskId.out, the same name deleted above. The task file
                // name is resolved against path, e.g. App_Data/UIDtask.xml.
                if (!ExecuteTaskInFile(taskId, System.IO.Path.Combine(path, taskFile), System.IO.Path.Combine(path, taskId + ".out"), false))
                {
                    return false;
                }

                // The status query names only the task id. It is built once and reused on every
                // poll.
                string queryXml = @"<?xml version='1.0' encoding='utf-8'?>
<Body>
  <Head><TaskID>" + taskId + @"</TaskID></Head>
</Body>";

                // Polls back to back. Any State other than finished or error, or a reply lacking
                // Body or State, just repeats the query.
                while (true)
                {
                    IntPtr xr = QueryTask(queryXml);
                    // The string must be copied before Free releases the native buffer, so these
                    // two lines cannot be swapped.
                    string strResult = Marshal.PtrToStringAnsi(xr);
                    Free(xr);

                    XmlDocument xmldoc = new XmlDocument();
                    // With no resolver, LoadXml does not fetch external DTDs or entities
                    // referenced by the reply.
                    xmldoc.XmlResolver = null;
                    xmldoc.LoadXml(strResult);

                    if (xmldoc.SelectSingleNode("Body") != null)
                    {
                        if (xmldoc.SelectSingleNode("Body").SelectSingleNode("State") != null)
                        {
                            // The comparison ignores case, so "Finished" or "FINISHED" also count.
                            if (xmldoc.SelectSingleNode("Body").SelectSingleNode("State").InnerText.Equals("finished", StringComparison.OrdinalIgnoreCase))
                            {
                                return true;
                            }
                            if (xmldoc.SelectSingleNode("Body").SelectSingleNode("State").InnerText.Equals("error", StringComparison.OrdinalIgnoreCase))
                            {
                                break;
                            }
                        }
                    }
                }
                // Reached only after the error state.
                return false;
            }
        }

        /// <summary>
        /// Builds the Products XML for hotkeys. An Ids element holding the number of key locations
        /// from pageSettings is written once, before the first product, so an empty hotkey list
        /// yields only an empty Products element.
        /// </summary>
        private string GetMTHotkey(IEnumerable<HotkeyItem> hotkeys, ScaleDeviceHotkeySetting pageSettings)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(@"<?xml version=""1.0"" encoding=""utf-8"" ?> ");
            sb.Append(@"<Products>");
            int count = 0;
            foreach (var item in hotkeys)
            {
                if (count == 0)
                {
                    count++;
                    sb.Append(string.Format(@"<Ids value=""{0}"" area=""0""></Ids>", pageSettings.GetKeysLocation().Count()));
                }
                // Keys are numbered from 1 and laid out row by row. With ColumnCount 4, key 6
                // gives row (5/4)+1 = 2 and column (5%4)+1 = 2. A ColumnCount of zero throws
                // DivideByZeroException.
                int row = (item.Key - 1) / pageSettings.ColumnCount + 1;
                int column = ((item.Key - 1) % pageSettings.ColumnCount) + 1;
                // Page is the zero-based ButtonPageIndex plus one, and Loca is always 0. The
                // product name is escaped so characters such as & or < keep the XML well formed.
                sb.Append(string.Format(@"<Product>
                            <Id value=""{0}"" />
                            <Rowk value=""{1}"" />
                            <Colu value=""{2}"" />
                            <Page value=""{3}"" />
                            <Loca value=""{4}"" />
                            <Code value=""{5}"" />
                            <Name value=""{6}"" />
                        </Product>", item.Key, row, column, item.ButtonPageIndex + 1, 0, item.PluCode, System.Security.SecurityElement.Escape(item.ProductName)));
            }
            sb.Append(@"</Products>");
            return sb.ToString();
        }

        /// <summary>
        /// Returns false with msg set when the DLL is missing, when the task does not finish, or
        /// when any exception is thrown. On success msg is empty.
        /// </summary>
        public bool DownloadHotkey(ScaleDeviceSetting device, ScaleDeviceHotkeySetting hotKeySetting, IEnumerable<HotkeyItem> hotkeys, out string msg)
        {
            if (!System.IO.File.Exists(dllPath))
            {
                msg = Resources.PosResources.KeyCode_MTScaleApi_Dll_Not_Found;
                return false;
            }
            try
            {
                msg = "";
                string uid = device.Uid;
                // App_Data must already exist here. If it does not, WriteAllText throws and the
                // catch below reports the failure.
                string path = System.IO.Path.Combine(Application.StartupPath, "App_Data");

                string hotKey = device.Uid + "hotkey.xml";
                string hotKeyFile = System.IO.Path.Combine(path, hotKey);
                string text = GetMTHotkey(hotkeys, hotKeySetting);
                System.IO.File.WriteAllText(hotKeyFile, text, Encoding.UTF8);


                // The ex file names the hotkey data file as its input and asks for generation into
                // Uid.txt. Despite its .out extension, this file is an input that the setting file
                // reads through FileIn.
                string outFile = device.Uid + "hotkey_out.out";
                System.IO.File.WriteAllText(System.IO.Path.Combine(path, outFile), @"<File use=""ex""> 
    <FileGen name=""./App_Data/" + uid + @".txt"" format=""TXT""> 
        <TypeGens> 
            <TypeGen> 
                <Category>Ex</Category> 
                <!--Products产品-Product单件-->
                <Type>Products</Type> 
                <ExSettings> 
                    <path>./App_Data/" + hotKey + @"</path> 
                </ExSettings> 
            </TypeGen> 
        </TypeGens> 
    </FileGen> 
</File> ", Encoding.UTF8);


                // IP and Port are inserted as plain text, and deviceName is the description of
                // DeviceType from EnumExtensions. Hotkey downloads always use the Clear file
                // format.
                string setting = device.Uid + "setting.xml";
                string settingFile = System.IO.Path.Combine(path, setting);
                string deviceName = EnumExtensions.GetDescription(device.DeviceType);
                System.IO.File.WriteAllText(settingFile, @"<File use=""set"">
    <DeviceInfo name=""" + deviceName + @""" type=""TCP"">
        <TCP> 
            <IP>" + device.Ip + @"</IP> 
            <Port>" + device.Port.ToString() + @"</Port> 
        </TCP> 
        <FileIn name=""./App_Data/" + outFile + @""" format=""TXT""> 
        </FileIn>
    </DeviceInfo> 
    <!--Clear清空，Hold保留-->
    <FileFormat type=""Clear"">
    </FileFormat>
</File>", Encoding.UTF8);


                // The task file ties the task id, which is the Uid, to the setting file.
                // ExecuteTask is given its name relative to App_Data.
                string taskPath = device.Uid + "task.xml";
                System.IO.File.WriteAllText(System.IO.Path.Combine(path, taskPath), @"<File use=""task"">
    <TaskID>" + uid + @"</TaskID>
    <Device>
        <DeviceInfo path=""./App_Data/" + setting + @""" type=""XML""/>
    </Device>
</File>", Encoding.UTF8);
                var result = ExecuteTask(path, taskPath, "Ex", uid);
                if (!result)
                {
                    msg = Resources.PosResources.KeyCode_MTScaleApi_Not_Success;
                }
                return result;
            }
            catch (Exception ex)
            {
                // Any failure while writing files or calling the library ends here, with the
                // exception message formatted into msg.
                msg = string.Format(Resources.PosResources.KeyCode_Upload_Fail_Info, ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Builds the Products XML for a PLU download, with one Product element per item in
        /// enumeration order. Kind and Disc are fixed at 0.
        /// </summary>
        private string GetMTPLU(IEnumerable<ProductForBarcodeScaleDto> lstProduct)
        {
            StringBuilder sb = null;
            sb = new StringBuilder();
            sb.AppendLine(@"<?xml version=""1.0"" encoding=""utf-8"" ?> ");
            sb.Append(@"<Products>");
            ProductForBarcodeScaleDto item = null;
            int count = lstProduct.Count();
            for (int i = 0; i < count; i++)
            {
                item = lstProduct.ElementAt(i);
                // Unit names are lowercased and then mapped to the scale's unit codes. Weight
                // names map to kg, g or 500g, a few names pass through unchanged, and anything
                // else, including a null name, falls to the default.
                string scaleUnt = "";
                // Every product gets this same Pday value.
                var packageDays = "20真空包装";
                var baseUnitName = item.baseUnitName?.ToLower();
                switch (baseUnitName)
                {
                    case "千克":
                        scaleUnt = "kg";
                        break;
                    case "kg":
                        scaleUnt = "kg";
                        break;
                    case "克":
                        scaleUnt = "g";
                        break;
                    case "g":
                        scaleUnt = "g";
                        break;
                    case "公斤":
                        scaleUnt = "kg";
                        break;
                    case "斤":
                        scaleUnt = "500g";
                        break;
                    case "个":
                        scaleUnt = "个";
                        break;
                    case "箱":
                        scaleUnt = "箱";
                        break;
                    case "包":
                        scaleUnt = "包";
                        break;
                    case "件":
                        scaleUnt = "件";
                        break;
                    default:
                        scaleUnt = "件";
                        break;
                } 
                // Price is formatted with two decimals, so 12.5 becomes 12.50. DateP is
                // productionDate, or today when it is null, written as yyyy-MM-dd.
                string str = string.Format(@"    <Product>
                                    <Code value=""{0}"" />
                                    <Kind value=""{1}""/> 
                                    <Bar value=""{2}"" /> 
                                    <Name value=""{3}"" /> 
                                    <Unit value=""{4}"" /> 
                                    <Price value=""{5}"" /> 
                                    <Disc value=""0"" /> 
                                    <Pday value=""{6}"" /> 
                                    <DateP value=""{7}"" /> 
                                </Product> ", item.PluCode, 0, item.barcode, System.Security.SecurityElement.Escape(item.name), scaleUnt,
                                item.sellPrice.ToString("F2"), packageDays,
                                (item.productionDate ?? DateTime.Now).ToString("yyyy-MM-dd")
                                );
                sb.Append(str);
            }
            sb.Append(@"</Products>");
            return sb.ToString();
        }

        /// <summary>
        /// Uses the same file chain and error handling as DownloadHotkey, but with the PLU data
        /// file and a file format chosen by the caller.
        /// </summary>
        public bool DownloadPLU(ScaleDeviceSetting device, IEnumerable<ProductForBarcodeScaleDto> products, out string msg, bool clearOld = false)
        {
            if (!System.IO.File.Exists(dllPath))
            {
                msg = Resources.PosResources.KeyCode_MTScaleApi_Dll_Not_Found;
                return false;
            }
            try
            {
                msg = "";
                // Creates App_Data if it is absent, before any file is written into it.
                if (!System.IO.Directory.Exists(Application.StartupPath + @"/App_Data"))
                {
                    System.IO.Directory.CreateDirectory(Application.StartupPath + @"/App_Data");
                }

                string path = System.IO.Path.Combine(Application.StartupPath, "App_Data");
                string uid = device.Uid;
                string pluFile = device.Uid + "plu_upload.xml";
                string pluPath = System.IO.Path.Combine(path, pluFile);
                string text = GetMTPLU(products);
                System.IO.File.WriteAllText(pluPath, text, Encoding.UTF8);

                string outFile = device.Uid + "plu_upload.out";
                System.IO.File.WriteAllText(System.IO.Path.Combine(path, outFile), @"<File use=""ex""> 
    <FileGen name=""./App_Data/" + uid + @".txt"" format=""TXT""> 
        <TypeGens> 
            <TypeGen> 
                <Category>Ex</Category> 
                <!--Products产品-Product单件--> 
                <Type>Products</Type> 
                <ExSettings> 
                    <path>./App_Data/" + pluFile + @"</path> 
                </ExSettings> 
            </TypeGen> 
        </TypeGens> 
    </FileGen> 
</File> ", Encoding.UTF8);


                string setting = device.Uid + "setting.xml";
                string settingFile = System.IO.Path.Combine(path, setting);
                string deviceName = EnumExtensions.GetDescription(device.DeviceType);
                // The FileFormat type is Clear when clearOld is true and Hold otherwise.
                System.IO.File.WriteAllText(settingFile, @"<File use=""set"">
    <DeviceInfo name=""" + deviceName + @""" type=""TCP"">
        <TCP> 
            <IP>" + device.Ip + @"</IP> 
            <Port>" + device.Port.ToString() + @"</Port> 
        </TCP> 
        <FileIn name=""./App_Data/" + outFile + @""" format=""TXT""> 
        </FileIn>
    </DeviceInfo> 
    <!--Clear清空，Hold保留-->
    <FileFormat type=""" + (clearOld ? "Clear" : "Hold") + @""">
    </FileFormat>
</File>", Encoding.UTF8);


                string taskPath = device.Uid + "task.xml";
                System.IO.File.WriteAllText(System.IO.Path.Combine(path, taskPath), @"<File use=""task"">
    <TaskID>" + device.Uid + @"</TaskID>
    <Device>
        <DeviceInfo path=""./App_Data/" + setting + @""" type=""XML""/>
    </Device>
</File>", Encoding.UTF8);
                // The task id is the device Uid, so the task folder and Uid.out that ExecuteTask
                // deletes belong to this device only.
                var result = ExecuteTask(path, taskPath, "Ex", device.Uid);
                if (!result)
                {
                    msg = Resources.PosResources.KeyCode_MTScaleApi_Not_Success;
                }
                return result;
            }
            catch (Exception ex)
            {
                msg = string.Format(Resources.PosResources.KeyCode_Upload_Fail_Info, ex.Message);
                return false;
            }
        }

        public bool ClearPLU(string ip, int port)
        {
            return true;
        }
    }
}
