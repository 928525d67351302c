/*
 * Drives a label printer with RFID writing through functions imported from a native SDK DLL,
 * keeping the handle from PrinterCreator in the Printer field for every later call. A label is
 * built by ConnectionToDevice, then InitLabelHeader, which calls ZPL_StartFormat, then PrintText,
 * PrintBarcode, PrintImage and PrintRFIDText calls, then PrintLabel, which calls ZPL_EndFormat,
 * and finally CloseToDevice. Positions and sizes from template cells are multiplied by conversion
 * and truncated to int before they reach the SDK. Barcodes and resized images are written as files
 * under the executable's directory, cached by content and size, and printed by file path. A native
 * status of 0 is treated as success and any other code is only logged.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using PeltaLin.Infrastructure.Barcode;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.GDI;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Cells;
using PeltaLin.Infrastructure.Data.Log;
using System.IO.Ports;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer
{
    public class HPRTPrintSDK:IRFIDPrinterSDK
    {

        public const string DllPath = "ZPL_SDK.dll";

        /// <summary>
        /// Native printer handle written by ConnectionToDevice; 0 means no handle was stored, which
        /// CloseToDevice treats as nothing to close.
        /// </summary>
        public int Printer = 0;
        private int bindViersion = 0;


        private string rfidProductUid;


        #region SDK Api
        /// <summary>
        /// Native imports; each takes the printer handle first and returns an int status checked
        /// against 0 by the methods below.
        /// </summary>
        [DllImport("ZPL_SDK.dll", EntryPoint = "PrinterCreator", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int PrinterCreator(ref int printer, string model);
        [DllImport("ZPL_SDK.dll", EntryPoint = "PortOpen", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int PortOpen(int printer, string portSetting);
        [DllImport("ZPL_SDK.dll", EntryPoint = "PortClose", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int PortClose(int printer);
        [DllImport("ZPL_SDK.dll", EntryPoint = "ZPL_StartFormat", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int ZPL_StartFormat(int printer);
        [DllImport("ZPL_SDK.dll", EntryPoint = "ZPL_EndFormat", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int ZPL_EndFormat(int printer);
        /// <summary>
        /// 获取打印机状态
        /// </summary>
        /// <param name="printer"></param>
        /// <param name="status"></param>
        /// <returns></returns>
        [DllImport("ZPL_SDK.dll", EntryPoint = "ZPL_GetPrinterStatus", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int ZPL_GetPrinterStatus(int printer, ref int status);
        [DllImport("ZPL_SDK.dll", EntryPoint = "ZPL_GetPrinterFirmwareVersion", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int ZPL_GetPrinterFirmwareVersion(int printer, byte[] version);
        [DllImport("ZPL_SDK.dll", EntryPoint = "ZPL_GetPrinterDpi", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int ZPL_GetPrinterDpi(int printer, byte[] dpi);
        /// <summary>
        /// 设置打印浓度
        /// </summary>
        /// <param name="printer"></param>
        /// <param name="darkness"></param>
        /// <returns></returns>
        [DllImport("ZPL_SDK.dll", EntryPoint = "ZPL_SetPrintDarkness", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int ZPL_SetPrintDarkness(int printer, int darkness);
        [DllImport("ZPL_SDK.dll", EntryPoint = "ZPL_SetPrintWidth", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int ZPL_SetPrintWidth(int printer, int width);
        [DllImport("ZPL_SDK.dll", EntryPoint = "ZPL_SetChangeFontEncoding", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int ZPL_SetChangeFontEncoding(int printer, int encodeType);
        [DllImport("ZPL_SDK.dll", EntryPoint = "ZPL_Text", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int ZPL_Text(int printer, int xPos, int yPos, int fontNum, int orientation, int fontWidth, int fontHeight, string text);
        [DllImport("ZPL_SDK.dll", EntryPoint = "ZPL_BarCode128", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int ZPL_BarCode128(int printer, int xPos, int yPos, int orientation, int moduleWidth, int codeHeight, char line, char lineAboveCode, char checkDigit, char mode, string text);
        [DllImport("ZPL_SDK.dll", EntryPoint = "ZPL_PrintImage", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int ZPL_PrintImage(int printer, int xPos, int yPosb, string imgName);
        [DllImport("ZPL_SDK.dll", EntryPoint = "ZPL_SetPrintOrientation", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int ZPL_SetPrintOrientation(int printer, int orientation);
        [DllImport("ZPL_SDK.dll", EntryPoint = "ZPL_RfidWrite", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int ZPL_RfidWrite(int printer, char format, int begin, int size, char memoryBlock, string text);
        #endregion


        #region Method
        /// <summary>
        /// dpi is used only to size the barcode font in PrintBarcode; conversion scales every
        /// position and size sent to the printer, for example 10 becomes (int)(10 * 11.8) = 118.
        /// </summary>
        int dpi = 300;
        double conversion = 11.8;
        public HPRTPrintSDK(int bindViersion)
        {
            this.bindViersion = bindViersion;
        }
        /// <summary>
        /// 与设备建立连接。
        /// </summary>
        /// <returns></returns>
        public bool ConnectionToDevice()
        {
            int printerv=0;
            // PrinterCreator writes the new handle into printerv; the port is opened only when
            // creation returned 0.
            int openState = PrinterCreator(ref printerv, "HT300");
            if (openState == 0)
            {
                openState = PortOpen(printerv, "USB");
                if (openState != 0)
                {
                    LoggerFactory.GetLogger().ErrorFormatAsync("汉印-Rfid连接失败！，返回错误码{0}", openState);
                }

            }
            else
            {
                LoggerFactory.GetLogger().ErrorFormatAsync("汉印-Rfid创建汉印打印机失败，返回错误码{0}", openState);
            }
            // Stored whatever the outcome; the method returns true only when both PrinterCreator
            // and PortOpen returned 0.
            this.Printer = printerv;


            return openState == 0;
        }
        /// <summary>
        /// 关闭与设备的连接。
        /// </summary>
        /// <returns></returns>
        public bool CloseToDevice()
        {
            // Returns true without a native call when no handle was ever stored; the field is not
            // reset after closing.
            if (this.Printer == 0) return true;
            int closeSate = PortClose(this.Printer);
            if (closeSate != 0)
            {
                LoggerFactory.GetLogger().ErrorFormatAsync("汉印-Rfid关闭连接失败，返回错误码{0}", closeSate);
            }
            return closeSate == 0;
        }



        /// <summary>
        /// 初始化打印头
        /// </summary>
        /// <param name="height">打印头高度</param>
        /// <param name="width">打印头宽度</param>
        /// <returns>打印头是否初始化成功</returns>
        public bool InitLabelHeader(float height, float width)
        {
            // Each call overwrites status, so only the font encoding result is checked for logging
            // and the return value reflects only ZPL_SetPrintWidth.
            int status = ZPL_StartFormat(this.Printer);
            status = ZPL_SetPrintDarkness(this.Printer, 20);
            status = ZPL_SetChangeFontEncoding(this.Printer, 14);
            if (status != 0)
            {
                LoggerFactory.GetLogger().ErrorFormatAsync("汉印-Rfid打印头初始化失败，返回错误码{0}", status);
            }
            status = ZPL_SetPrintOrientation(this.Printer, 0);
            // Only the width is sent, scaled by conversion: width 60 gives (int)(60 * 11.8) = 708.
            status = ZPL_SetPrintWidth(this.Printer, (int)(width * conversion));


            return status == 0;

        }


             


        /// <summary>
        /// 绘制Label文本
        /// </summary>
        /// <param name="content">打印内容</param>
        /// <param name="font">打印字体</param>
        /// <param name="recf">位置信息</param>
        /// <param name="align">文字作用点信息</param>
        /// <param name="colorString">文字颜色信息</param>
        /// <param name="deg">角度</param>
        public void PrintText(string content, Font font, TemplateAnalyzer.Cells.RecF recf,
            TemplateAnalyzer.CellAlign align, string colorString, int deg)
        {
            
            // Font number 16 is fixed and deg is passed as the orientation; the font size scaled
            // by conversion is used for both glyph width and height, so size 3 gives (int)35.4 =
            // 35.
            int status = ZPL_Text(this.Printer, (int)(recf.x * conversion), (int)(recf.y * conversion), 16, deg, (int)(font.Size * conversion), (int)(font.Size * conversion), content);
            if (status!=0)
            {
                LoggerFactory.GetLogger().ErrorFormatAsync("汉印-Rfid绘制Text失败，返回错误码{0}", status);
            }
        }

        /// <summary>
        /// 绘制Label条码
        /// </summary>
        /// <param name="barcodeCell">条码属性</param>
        /// <param name="font">字体</param>
        /// <param name="recf">位置信息</param>
        /// <param name="deg">角度</param>
        public void PrintBarcode(BarcodeCell barcodeCell, Font font, RecF recf, int deg)
        {
            int status = 0;
            // Cache folder under the executable's directory, created on first use so the Save
            // below has somewhere to write.
            string path = Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath) + "\\printerImage\\PrintBarcode";
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            StringFormat stringFormat = GDIImageRenderer.GetStringFormat(barcodeCell.Align);
            // An empty ColorString falls back to black; otherwise it is parsed as an HTML colour.
            Color foreColor = string.IsNullOrEmpty(barcodeCell.ColorString) ? Color.Black : System.Drawing.ColorTranslator.FromHtml(barcodeCell.ColorString);
            int width = (int)(recf.width * conversion);
            int height = (int)(recf.height * conversion);
            // The barcode content becomes part of the file name. Characters not allowed in a file
            // name, and the escape character itself, are written as their hex code.
            path = path + "\\" + ToFileNamePart(barcodeCell.Content) + "-" + width + "-" + height + ".bmp";
            // For content "A_1" in a cell 40 by 10 the file is A_005F1-472-118.bmp; an existing
            // file of that name is reused, so rendering happens only once per content and size.
            if (!File.Exists(path))
            {
                // The font is rebuilt in pixels as size * dpi / 25.4, so size 3 gives 3 * 300 /
                // 25.4 ≈ 35.4 pixels.
                font = new Font(font.FontFamily, (float)(font.Size * this.dpi / 25.4), font.Style, GraphicsUnit.Pixel);
                Image image = null;
                if (barcodeCell.BarcodeType == TemplateAnalyzer.BarcodeType.EAN13)
                {
                    image = EAN13.CreateImage(null, barcodeCell.Content, font, new System.Drawing.Size(width, height));
                }
                else
                {
                    image = BarCodeProvider.Intance.CreateBarCodeImage((Graphics)null, barcodeCell.Content, font, Color.White, foreColor, width, height, stringFormat);
                }
                image.Save(path, System.Drawing.Imaging.ImageFormat.Bmp);
            }
            if (File.Exists(path))
            {
                status = ZPL_PrintImage(this.Printer, (int)(recf.x * conversion), (int)(recf.y * conversion), path);
            }
            if (status != 0)
            {
                LoggerFactory.GetLogger().ErrorFormatAsync("汉印-Rfid绘制Barcode失败，返回错误码{0}", status);
            }
        }


        /// <summary>
        /// Each underscore or character from Path.GetInvalidFileNameChars becomes an underscore
        /// plus its four-digit upper-case hex code, so '/' becomes _002F. Because the underscore
        /// itself is escaped, every underscore in the result starts an escape and different
        /// contents never share a name. Null is treated as empty.
        /// </summary>
        internal static string ToFileNamePart(string content)
        {
            char[] invalid = Path.GetInvalidFileNameChars();
            var sb = new System.Text.StringBuilder();
            foreach (char c in content ?? string.Empty)
            {
                if (c == '_' || Array.IndexOf(invalid, c) >= 0)
                {
                    sb.Append('_').Append(((int)c).ToString("X4"));
                }
                else
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }


        /// <summary>
        /// 写入RFIDText
        /// </summary>
        /// <param name="rfidCell">RFID属性</param>
        public void PrintRFIDText(TemplateAnalyzer.Cells.RFIDCell rfidCell)
        {
            // The size sent is half the text length by integer division, so texts of 24 and 25
            // characters both give 12; Text must not be null.
            int status = ZPL_RfidWrite(this.Printer, 'H', 2, rfidCell.Text.Length/2, 'A', rfidCell.Text);
            if (status != 0)
            {

                LoggerFactory.GetLogger().ErrorFormatAsync("汉印-Rfid发送Rfid失败，返回错误码{0}", status);
            }
        }


        /// <summary>
        /// 打印Image
        /// </summary>
        /// <param name="bmp">图片</param>
        /// <param name="imagePath">图片相对路径</param>
        /// <param name="recf">位置信息</param>
        public void PrintImage(System.Drawing.Bitmap bmp, string imagePath, TemplateAnalyzer.Cells.RecF recf)
        {
            int status = 0;
            if (!string.IsNullOrEmpty(imagePath))
            {
                // imagePath is relative to the executable's directory; an empty path or a missing
                // file leaves status at 0, so nothing is printed or logged.
                string newPath = Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath) + "\\" + imagePath;
                string graphicPrint = "";
                if (File.Exists(newPath))
                {
                    string fileName = Path.GetFileNameWithoutExtension(newPath); //获取文本名
                    int width = (int)(recf.width * conversion);
                    int height = (int)(recf.height * conversion);
                    // The resized copy keeps the original extension with the target size added to
                    // the name: logo.png in a 20 by 10 cell becomes logoN236-118.png.
                    graphicPrint = newPath.Replace(fileName, fileName + "N" + width.ToString() + "-" + height.ToString());
                    if (!File.Exists(graphicPrint))
                    {
                        // Built only when no cached copy exists: bmp is drawn scaled onto a white
                        // canvas of the target size and saved as JPEG data under that name, so bmp
                        // matters only on the first call for a given size.
                        var newbmp = new Bitmap(width, height);
                        Graphics graphics = Graphics.FromImage(newbmp); //从一个继承自Image类的对象中创建Graphics对象
                        graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.High;
                        //指定高质量、低速度呈现。 
                        graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                        graphics.Clear(Color.White);
                        graphics.DrawImage(bmp, 0, 0, width, height);
                        newbmp.Save(graphicPrint, ImageFormat.Jpeg);
                    }
                }
                if (File.Exists(graphicPrint))
                {
                    status = ZPL_PrintImage(this.Printer, (int)(recf.x * conversion), (int)(recf.y * conversion), graphicPrint);
                }
            }
            if (status!=0)
            {
                LoggerFactory.GetLogger().ErrorFormatAsync("汉印-Rfid绘制Image失败，返回错误码{0}", status);
            }
        }
        /// <summary>
        /// 标签打印
        /// </summary>
        /// <returns></returns>
        public bool PrintLabel()
        {
            // Closes the format opened by InitLabelHeader; returns true only when the SDK reports
            // 0.
            int status = ZPL_EndFormat(this.Printer);
            if (status!=0)
            {
                LoggerFactory.GetLogger().ErrorFormatAsync("汉印-Rfid调用打印，返回错误码{0}", status);
            }
            return status==0; ;
        }

        #endregion





    }
}
