/*
 * Carries a list of hang order ids and an optional table id, with no logic of its own.
 */
using PosTouch.Helper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Runtime.InteropServices;
using System.Management;

namespace PosTouch.P
{
    /// <summary>
    /// USB 快印 打印机
    /// </summary>
    internal class TsplUSBTagPrinter : TagPrinter, IPrinter
    {
        /// <summary>
        /// EnableCall checks this relative name with File.Exists, which resolves it against the
        /// current working directory; the DllImport attributes name the same file on their own.
        /// </summary>
        internal const string DLLFILEPATH = "TSPL_SDK.dll";
        /// <summary>
        /// Stores its arguments in the DeviceName, Content and IsOpenBox properties, which are not
        /// declared here. DeviceName is later matched as a substring of a PNP device id, and its
        /// lower-case form is checked for the tokens "lpq80" and "d31".
        /// </summary>
        internal TsplUSBTagPrinter(string deviceId, string content, bool isOpenBox)
        {
            DeviceName = deviceId;
            Content = content;
            IsOpenBox = isOpenBox;
        }


        /// <summary>
        /// Returns true once a matching device has been opened and DoPrint has returned, including
        /// when DoPrint stops early because of the printer status. Returns false if DeviceName is
        /// empty, if no hub entry matches, or if the open yields a -1 handle. Exceptions from
        /// DoPrint propagate after the handle is closed.
        /// </summary>
        public bool Print(SubmitAction logWrite = null)
        {
            bool rtn = false;
            if (!string.IsNullOrEmpty(DeviceName))
            {
                // Enumerates every Win32_USBHub instance; the loop breaks after the first entry
                // that matches.
                ManagementObjectSearcher mos = new ManagementObjectSearcher(new SelectQuery("Win32_USBHub"));
                foreach (ManagementObject mo in mos.Get())
                {
                    string testTha = mo["PNPDeviceID"].ToString(); // 在此获取USB集线器中已连接的设备的信息 
                    // The match is an ordinal, case-sensitive substring test, so a short
                    // DeviceName can match several ids; only the first one found is used.
                    if (testTha.Contains(DeviceName))
                    {
                        // Builds a device path from the PNP id. Example: "USB\VID_1\ABC" becomes
                        // "\\.\USB#VID_1#ABC#{A5DCBF10-...}", with every backslash in the id
                        // turned into '#'.
                        testTha = @"\\.\" + testTha.Replace('\\', '#') + @"#{A5DCBF10-6530-11D2-901F-00C04FB951ED}";
                        IntPtr iHandle = TagPrinter.CreateFile(testTha, 3u, 0u, 0u, 3u, 0u, 0);
                        // A handle of -1 counts as a failed open. The loop stops and Print returns
                        // false.
                        if (iHandle.ToInt32() == -1)
                            break;

                        try
                        {
                            DoPrint(iHandle, Content);
                        }
                        finally
                        {
                            // Sits in finally so the device handle is released even when DoPrint
                            // throws, for example on a malformed TEXT field.
                            CloseDeviceHandle(iHandle);
                        }
                        rtn = true;
                        break;
                    }
                }
            }
            return rtn;
        }


        public void OpenBox()
        {

        }

        /// <summary>
        /// Binds to kernel32 CloseHandle with SetLastError, so Marshal.GetLastWin32Error can report
        /// why a close failed.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "CloseHandle", SetLastError = true)]
        private static extern bool CloseDeviceHandle(IntPtr handle);
        #region Print Methon

        /// <summary>
        /// True only if the DLL file exists under the current directory. Checking it first avoids a
        /// DllNotFoundException on the first tspl_dll call.
        /// </summary>
        public static bool EnableCall
        {

            get
            {
                return File.Exists(DLLFILEPATH);
            }
        }



        /// <summary>
        /// Runs the SDK sequence create, open port, status check, clear, setup, draw, print, close,
        /// destroy. The layout comes from Content; the contents argument is not read.
        /// </summary>
        private void DoPrint(IntPtr iHandle, string contents)
        {
            // prt starts as the device handle. PrinterCreator overwrites it through ref with the
            // new printer object.
            IntPtr prt = iHandle;
            TsplUSBTagPrinter.tspl_dll rs = new TsplUSBTagPrinter.tspl_dll();
            // rs.printer is set only when PrinterCreator returns 0. Otherwise it stays IntPtr.Zero
            // and the port-open block below is skipped, so nothing is printed.
            if (TsplUSBTagPrinter.tspl_dll.PrinterCreator(ref prt, "R42") == 0)
            {
                rs.printer = prt;
            }
            string lpq80 = string.Empty;
            // Example: a DeviceName containing "LPQ80" in any case gives the port setting
            // "USB,lpq80"; any other name gives "USB".
            if (this.DeviceName.ToLower().Contains("lpq80"))
            {
                lpq80 = ",lpq80";
            }

            if (rs.printer != IntPtr.Zero && TsplUSBTagPrinter.tspl_dll.PortOpen(rs.printer, "USB" + lpq80) == 0)
            {
                int num = 0;
                // The call's own return value is ignored. num keeps 0 if the SDK does not write
                // it, and 0 passes all three checks below.
                TsplUSBTagPrinter.tspl_dll.TSPL_GetPrinterStatus(rs.printer, ref num);
                if (4 == num)
                {
                    // On these status values the port is closed and the printer object destroyed
                    // before the method returns without printing.
                    TsplUSBTagPrinter.tspl_dll.PortClose(rs.printer);
                    TsplUSBTagPrinter.tspl_dll.PrinterDestroy(rs.printer);
                    return;
                }
                if (65 == num)
                {
                    TsplUSBTagPrinter.tspl_dll.PortClose(rs.printer);
                    TsplUSBTagPrinter.tspl_dll.PrinterDestroy(rs.printer);
                    return;
                }
                if (69 == num)
                {
                    TsplUSBTagPrinter.tspl_dll.PortClose(rs.printer);
                    TsplUSBTagPrinter.tspl_dll.PrinterDestroy(rs.printer);
                    return;
                }
                // Clears the printer buffer before the new label is set up and drawn.
                TsplUSBTagPrinter.tspl_dll.TSPL_ClearBuffer(rs.printer);
                // These defaults apply when Content has no SIZE, SPEED or DENSITY line.
                int width = 40;
                int height = 30;
                int speed = 5;
                int density = 15;
                List<PrintObject> prints = new List<PrintObject>();
                List<PrintBarCodeObject> barcode_prints = new List<PrintBarCodeObject>();
                string StrTemp = "";
                // Splitting on '\n' leaves a trailing '\r' on CRLF lines. Each branch below trims
                // its token, which removes it.
                string[] array = Content.Split('\n');
                if (array != null && array.Length > 0)
                {
                    foreach (string str in array)
                    {
                        // Branches are tried in order TEXT, BARCODE, SIZE, SPEED, DENSITY with
                        // Contains. A TEXT line whose data contains "SIZE" is still parsed as
                        // text, and lines matching none of the words are ignored.
                        if (str.Contains("TEXT"))
                        {
                            // Example: TEXT 10,20,"TSS24.BF2",0,1,1,"Hi" becomes "10,20,0,1,1,Hi",
                            // which gives x 10, y 20, rotation 0, x and y multiplication 1 and
                            // data "Hi". Text lines in another font keep the font name as field 2.
                            StrTemp = str.Replace("TEXT", "").Replace("\"TSS24.BF2\",", "").Replace("\"", "").Trim();
                            PrintObject printObject = new PrintObject();
                            // Lines with fewer than six fields are skipped. Data that contains
                            // commas is cut at the sixth comma. A non-numeric field makes
                            // Convert.ToInt32 throw FormatException.
                            if (StrTemp.Contains(",") && StrTemp.Split(new char[] { ',' }).Length > 5)
                            {
                                printObject.xPos = Convert.ToInt32(StrTemp.Split(new char[] { ',' })[0]);
                                printObject.yPos = Convert.ToInt32(StrTemp.Split(new char[] { ',' })[1]);
                                printObject.rotation = Convert.ToInt32(StrTemp.Split(new char[] { ',' })[2]);
                                printObject.xMultiplication = Convert.ToInt32(StrTemp.Split(new char[] { ',' })[3]);
                                printObject.yMultiplication = Convert.ToInt32(StrTemp.Split(new char[] { ',' })[4]);
                                printObject.data = StrTemp.Split(new char[] { ',' })[5];
                                prints.Add(printObject);
                            }
                        }
                        else if (str.Contains("BARCODE"))
                        {
                            PrintBarCodeObject barCodeObject = new PrintBarCodeObject();
                            // The field count is taken on the raw line. Removing quotes later does
                            // not change the number of commas.
                            if (str.Contains(",") && str.Split(new char[] { ',' }).Length > 8)
                            {
                                // Example: BARCODE 10,50,"128",48,1,0,2,2,"123" gives x 10, y 50,
                                // height 48, readable 1, rotation 0, narrow 2, wide 2 and data
                                // "123".
                                StrTemp = str.Replace("BARCODE", "").Replace("\"", "").Trim();
                                barCodeObject.xPos = Convert.ToInt32(StrTemp.Split(new char[] { ',' })[0]);
                                barCodeObject.yPos = Convert.ToInt32(StrTemp.Split(new char[] { ',' })[1]);
                                // Field 2, the type written in the command, is not read. Every
                                // barcode is sent with code type 0.
                                barCodeObject.codeType = 0;
                                barCodeObject.height = Convert.ToInt32(StrTemp.Split(new char[] { ',' })[3]);
                                barCodeObject.readable = Convert.ToInt32(StrTemp.Split(new char[] { ',' })[4]);
                                barCodeObject.rotation = Convert.ToInt32(StrTemp.Split(new char[] { ',' })[5]);
                                barCodeObject.narrow = Convert.ToInt32(StrTemp.Split(new char[] { ',' })[6]);
                                barCodeObject.wide = Convert.ToInt32(StrTemp.Split(new char[] { ',' })[7]);
                                barCodeObject.data = StrTemp.Split(new char[] { ',' })[8];
                                barcode_prints.Add(barCodeObject);
                            }
                        }
                        else if (str.Contains("SIZE"))
                        {
                            // Example: "SIZE 40 mm, 30 mm" becomes "40 , 30". int.TryParse accepts
                            // the surrounding spaces, which yields width 40 and height 30.
                            StrTemp = str.Replace("SIZE", "").Replace("mm", "").Trim();
                            if (StrTemp.Contains(","))
                            {
                                // A failed TryParse writes 0 into width or height, not the
                                // default. A line with a comma always splits into at least two
                                // parts, so index 1 exists.
                                int.TryParse(StrTemp.Split(',')[0], out width);
                                int.TryParse(StrTemp.Split(',')[1], out height);
                            }
                        }
                        else if (str.Contains("SPEED"))
                        {
                            StrTemp = str.Replace("SPEED", "").Trim();
                            // As with SIZE, an unparsable value sets speed to 0. Only the part
                            // before any comma is read.
                            int.TryParse(StrTemp.Split(',')[0], out speed);
                        }
                        else if (str.Contains("DENSITY"))
                        {
                            StrTemp = str.Replace("DENSITY", "").Trim();
                            int.TryParse(StrTemp.Split(',')[0], out density);
                        }
                    }
                }
                // For device names containing "d31", density is forced to 0 after parsing,
                // overriding any DENSITY line.
                if (this.DeviceName.ToLower().Contains("d31"))
                {
                    density = 0;
                }
                // The last three arguments fill the type, gap and offset parameters of TSPL_Setup
                // with fixed values.
                TsplUSBTagPrinter.tspl_dll.TSPL_Setup(rs.printer, width, height, speed, density, 1, 1, 0);
                // Text is sent as GBK bytes, so Chinese characters reach the printer in that code
                // page.
                Encoding encoding = Encoding.GetEncoding("GBK");
                foreach (PrintObject oPrint in prints)
                {
                    // The font argument is fixed at 9; PrintObject.font is never set or read.
                    TsplUSBTagPrinter.tspl_dll.TSPL_Text(rs.printer, oPrint.xPos, oPrint.yPos, 9, oPrint.rotation, oPrint.xMultiplication, oPrint.yMultiplication, encoding.GetBytes(oPrint.data));
                }

                // All barcodes are drawn after all texts, whatever their order in Content. Barcode
                // data goes as a marshalled string, not as encoded bytes.
                foreach (PrintBarCodeObject oPrint in barcode_prints)
                {
                    TsplUSBTagPrinter.tspl_dll.TSPL_BarCode(rs.printer, oPrint.xPos, oPrint.yPos, oPrint.codeType, oPrint.height, oPrint.readable, oPrint.rotation, oPrint.narrow, oPrint.wide, oPrint.data);
                }

                // Prints one set with one copy; the port is then closed and the printer object
                // destroyed.
                TsplUSBTagPrinter.tspl_dll.TSPL_Print(rs.printer, 1, 1);
                TsplUSBTagPrinter.tspl_dll.PortClose(rs.printer);
                TsplUSBTagPrinter.tspl_dll.PrinterDestroy(rs.printer);
            }
        }

        /// <summary>
        /// Groups the StdCall entry points of TSPL_SDK.dll. An instance serves only to carry the
        /// printer object pointer between calls.
        /// </summary>
        public class tspl_dll
        {
            #region TSPL_API

            [DllImport("TSPL_SDK.dll", EntryPoint = "FormatError", CallingConvention = CallingConvention.StdCall)]
            public static extern int FormatError(int error_no, int langid, byte[] buf, int pos, int bufSize);

            [DllImport("TSPL_SDK.dll", EntryPoint = "PrinterCreator", CallingConvention = CallingConvention.StdCall)]
            public static extern int PrinterCreator(ref IntPtr printer, string model);

            [DllImport("TSPL_SDK.dll", EntryPoint = "PrinterCreatorS", CallingConvention = CallingConvention.StdCall)]
            public static extern IntPtr PrinterCreatorS(string model);

            [DllImport("TSPL_SDK.dll", EntryPoint = "PortOpen", CallingConvention = CallingConvention.StdCall)]
            public static extern int PortOpen(IntPtr printer, string portSetting);

            [DllImport("TSPL_SDK.dll", EntryPoint = "PortClose", CallingConvention = CallingConvention.StdCall)]
            public static extern int PortClose(IntPtr printer);

            [DllImport("TSPL_SDK.dll", EntryPoint = "PrinterDestroy", CallingConvention = CallingConvention.StdCall)]
            public static extern int PrinterDestroy(IntPtr printer);

            [DllImport("TSPL_SDK.dll", EntryPoint = "DirectIO", CallingConvention = CallingConvention.StdCall)]
            public static extern int DirectIO(IntPtr printer, byte[] writeData, int writenum, byte[] readData, int readNum, ref int readedNum);

            [DllImport("TSPL_SDK.dll", EntryPoint = "TSPL_SelfTest", CallingConvention = CallingConvention.StdCall)]
            public static extern int TSPL_SelfTest(IntPtr printer);

            [DllImport("TSPL_SDK.dll", EntryPoint = "TSPL_BitMap", CallingConvention = CallingConvention.StdCall)]
            public static extern int TSPL_BitMap(IntPtr printer, int xPos, int yPos, int mode, string fileName);

            [DllImport("TSPL_SDK.dll", EntryPoint = "TSPL_Setup", CallingConvention = CallingConvention.StdCall)]
            public static extern int TSPL_Setup(IntPtr printer, int labelWidth, int labelHeight, int speed, int density, int type, int gap, int offset);

            [DllImport("TSPL_SDK.dll", EntryPoint = "TSPL_ClearBuffer", CallingConvention = CallingConvention.StdCall)]
            public static extern int TSPL_ClearBuffer(IntPtr printer);

            [DllImport("TSPL_SDK.dll", EntryPoint = "TSPL_BarCode", CallingConvention = CallingConvention.StdCall)]
            public static extern int TSPL_BarCode(IntPtr printer, int xPos, int yPos, int codeType, int height, int readable, int rotation, int narrow, int wide, string data);

            [DllImport("TSPL_SDK.dll", EntryPoint = "TSPL_QrCode", CallingConvention = CallingConvention.StdCall)]
            public static extern int TSPL_QrCode(IntPtr printer, int xPos, int yPos, int eccLevel, int width, int mode, int rotation, int model, int mask, string data);

            [DllImport("TSPL_SDK.dll", EntryPoint = "TSPL_Text", CallingConvention = CallingConvention.StdCall)]
            public static extern int TSPL_Text(IntPtr printer, int xPos, int yPos, int font, int rotation, int xMultiplication, int yMultiplication, byte[] data);

            [DllImport("TSPL_SDK.dll", EntryPoint = "TSPL_FormFeed", CallingConvention = CallingConvention.StdCall)]
            public static extern int TSPL_FormFeed(IntPtr printer);

            [DllImport("TSPL_SDK.dll", EntryPoint = "TSPL_Box", CallingConvention = CallingConvention.StdCall)]
            public static extern int TSPL_Box(IntPtr printer, int x_start, int y_start, int x_end, int y_end, int thinckness);

            [DllImport("TSPL_SDK.dll", EntryPoint = "TSPL_SetTear", CallingConvention = CallingConvention.StdCall)]
            public static extern int TSPL_SetTear(IntPtr printer, int on);

            [DllImport("TSPL_SDK.dll", EntryPoint = "TSPL_SetRibbon", CallingConvention = CallingConvention.StdCall)]
            public static extern int TSPL_SetRibbon(IntPtr printer, int ribbon);

            [DllImport("TSPL_SDK.dll", EntryPoint = "TSPL_Offset", CallingConvention = CallingConvention.StdCall)]
            public static extern int TSPL_Offset(IntPtr printer, int distance);

            [DllImport("TSPL_SDK.dll", EntryPoint = "TSPL_Direction", CallingConvention = CallingConvention.StdCall)]
            public static extern int TSPL_Direction(IntPtr printer, int direction);

            [DllImport("TSPL_SDK.dll", EntryPoint = "TSPL_Feed", CallingConvention = CallingConvention.StdCall)]
            public static extern int TSPL_Feed(IntPtr printer, int len, int xPos, int yPos);

            [DllImport("TSPL_SDK.dll", EntryPoint = "TSPL_Home", CallingConvention = CallingConvention.StdCall)]
            public static extern int TSPL_Home(IntPtr printer);

            [DllImport("TSPL_SDK.dll", EntryPoint = "TSPL_Print", CallingConvention = CallingConvention.StdCall)]
            public static extern int TSPL_Print(IntPtr printer, int num, int copies);

            [DllImport("TSPL_SDK.dll", EntryPoint = "TSPL_GetPrinterStatus", CallingConvention = CallingConvention.StdCall)]
            public static extern int TSPL_GetPrinterStatus(IntPtr printer, ref int status);

            [DllImport("TSPL_SDK.dll", EntryPoint = "TSPL_SetCodePage", CallingConvention = CallingConvention.StdCall)]
            public static extern int TSPL_SetCodePage(IntPtr printer, int codepage);

            #endregion
            /// <summary>
            /// Holds the SDK printer object. It stays IntPtr.Zero until PrinterCreator succeeds,
            /// and DoPrint tests it before opening the port.
            /// </summary>
            public IntPtr printer;
        }
        /// <summary>
        /// Holds the position, rotation, multiplication and data of one TEXT line for TSPL_Text.
        /// </summary>
        private class PrintObject
        {
            public int xPos
            {
                get;
                set;
            }

            public int yPos
            {
                get;
                set;
            }

            public int font
            {
                get;
                set;
            }

            public int rotation
            {
                get;
                set;
            }

            public int xMultiplication
            {
                get;
                set;
            }

            public int yMultiplication
            {
                get;
                set;
            }

            public string data
            {
                get;
                set;
            }
        }

        /// <summary>
        /// Holds the fields of one BARCODE line in the argument order TSPL_BarCode expects.
        /// </summary>
        private class PrintBarCodeObject
        {
            public int xPos
            {
                get;
                set;
            }

            public int yPos
            {
                get;
                set;
            }

            public int codeType
            {
                get;
                set;
            }

            public int height
            {
                get;
                set;
            }

            public int readable
            {
                get;
                set;
            }

            public int rotation
            {
                get;
                set;
            }

            public int narrow
            {
                get;
                set;
            }

            public int wide
            {
                get;
                set;
            }

            public string data
            {
                get;
                set;
            }
        }
        #endregion
    }
}
