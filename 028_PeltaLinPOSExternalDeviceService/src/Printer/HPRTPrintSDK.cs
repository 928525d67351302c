/*
 * Drives a label printer with an RFID encoder through a native ZPL library, turning template
 * measurements in millimetres into printer dots. ConnectionToDevice creates the printer handle,
 * opens the USB port and reads the head resolution, from which it derives the dots-per-millimetre
 * factor every drawing method multiplies by. A label is built by InitLabelHeader opening a format,
 * the Print methods adding text, barcode, image and RFID commands, and PrintLabel ending the
 * format; CloseToDevice closes the port. Barcodes and scaled images are rendered to files beside
 * the executable and reused by name, and native failures are logged rather than thrown.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.IO;
using System.Windows.Forms;
using System.Windows;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Cells;
using System.Drawing;
using PeltaLin.Infrastructure.Barcode;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.GDI;
using PeltaLin.Infrastructure.Data.Log;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer
{
    /// <summary>
    /// Keeps the native handle, the parsed dpi and the conversion factor as instance state; until
    /// ConnectionToDevice succeeds all three are 0, so every scaled coordinate and size would come
    /// out 0.
    /// </summary>
    public class HPRTPrintSDK : IRFIDPrinterSDK
    {
        #region 声明
        /// <summary>
        /// 动态链接库文件位置
        /// </summary>
        public const string DllPath = "ZPL_SDK.dll";

        /// <summary>
        /// 打印机标识
        /// </summary>
        private int printer;

        /// <summary>
        /// 打印头分辨率
        /// </summary>
        private int dpi;

        /// <summary>
        /// 打印纸分辨率转换
        /// </summary>
        private double conversion;
        #endregion

        #region 汉印DLL

        /// <summary>
        /// 创建打印机对象，获取对象实例
        /// </summary>
        /// <param name="printer">打印机实例</param>
        /// <param name="model">打印机型号</param>
        /// <returns>
        /// 成功返回0
        /// 失败返回其余错误码
        /// </returns>
        [DllImport(DllPath, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int PrinterCreator(ref int printer, string model);

        /// <summary>
        /// 使用端口进行连接
        /// </summary>
        /// <param name="printer">打印机实例</param>
        /// <param name="portSetting">端口，USB、COM1</param>
        /// <returns>端口开启成功返回 0，其余值均为操作失败</returns>
        [DllImport(DllPath, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int PortOpen(int printer, string portSetting);

        /// <summary>
        /// 关闭端口，用于程序自己开启端口，但是不使用的情况，如果设置为自动连接，需要及时关闭。
        /// </summary>
        /// <param name="printer">打印机实例</param>
        /// <returns>
        /// 成功返回0
        /// 失败返回其余错误码
        /// </returns>
        [DllImport(DllPath, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int PortClose(int printer);

        /// <summary>
        ///  开始打印
        /// </summary>
        /// <param name="printer">打印机实例</param>
        /// <returns>
        /// 成功返回0
        /// 失败返回其余错误码
        /// </returns>
        [DllImport(DllPath, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int ZPL_StartFormat(int printer);

        /// <summary>
        /// 完成打印
        /// </summary>
        /// <param name="printer">打印机实例</param>
        /// <returns>
        /// 成功返回0
        /// 失败返回其余错误码
        /// </returns>
        [DllImport(DllPath, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int ZPL_EndFormat(int printer);

        /// <summary>
        /// 打印头分辨率(Dpi)
        /// </summary>
        /// <param name="printer">打印机实例</param>
        /// <param name="dpi">接收分辨率字符串的缓冲区</param>
        /// <returns>
        /// 成功返回0
        /// 失败返回其余错误码
        /// </returns>
        [DllImport(DllPath, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int ZPL_GetPrinterDpi(int printer, byte[] dpi);

        /// <summary>
        /// 设置打印浓度
        /// </summary>
        /// <param name="printer">打印机实例</param>
        /// <param name="darkness">打印浓度</param>
        /// <returns>
        /// 成功返回0
        /// 失败返回其余错误码
        /// </returns>
        [DllImport(DllPath, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int ZPL_SetPrintDarkness(int printer, int darkness);

        /// <summary>
        /// 设置标签纸宽度
        /// </summary>
        /// <param name="printer">打印机实例</param>
        /// <param name="width">标签系宽度</param>
        /// <returns>
        /// 成功返回0
        /// 失败返回其余错误码
        /// </returns>
        [DllImport(DllPath, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int ZPL_SetPrintWidth(int printer, int width);

        /// <summary>
        /// 让制定的字体编号改变ASCII编码
        /// </summary>
        /// <param name="printer">打印机实例</param>
        /// <param name="encodeType">编码</param>
        [DllImport(DllPath, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int ZPL_SetChangeFontEncoding(int printer, int encodeType);

        /// <summary>
        /// 画文本
        /// </summary>
        /// <param name="printer">打印机实例</param>
        [DllImport(DllPath, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int ZPL_Text(int printer, int xPos, int yPos, int fontNum, int orientation, int fontWidth, int fontHeight, string text);

        /// <summary>
        /// 画条码
        /// </summary>
        [DllImport(DllPath, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int ZPL_BarCode128(int printer, int xPos, int yPos, int orientation, int moduleWidth, int codeHeight, char line, char lineAboveCode, char checkDigit, char mode, string text);

        /// <summary>
        /// 打印图像
        /// </summary>
        [DllImport(DllPath, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int ZPL_PrintImage(int printer, int xPos, int yPosb, string imgName);

        /// <summary>
        /// 设置打印方向
        /// </summary>
        [DllImport(DllPath, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int ZPL_SetPrintOrientation(int printer, int orientation); 

        /// <summary>
        /// 写RFID
        /// </summary>
        /// <param name="printer">打印机实例</param>
        /// <param name="format">格式串（默认为'H'，16进制字符串）</param>
        /// <param name="begin">写RFID开始偏移的块数（从0开始）</param>
        /// <param name="size">写入字符串长度（字节数）</param>
        /// <param name="memoryBlock">RFID存储区域</param>
        /// <param name="text">写入字符串</param>
        /// <returns>是否成功</returns>
        [DllImport(DllPath, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int ZPL_RfidWrite(int printer, char format, int begin, int size, int memoryBlock, string text);
        #endregion

        /// <summary>
        /// 连接
        /// </summary>
        public bool ConnectionToDevice()
        {
            int result;
            // PrinterCreator fills the printer field through ref, and every later native call
            // passes that value back as the handle.
            result = PrinterCreator(ref printer, "HT300");
            // Each step returns on its first non-zero code, so a false result can leave the object
            // partly set up, for example with a handle created but no port open.
            if (result != 0)
            {
                LoggerFactory.GetLogger().ErrorFormatAsync("Rfid创建汉印打印机失败，返回错误码{0}", result);
                return false;
            }

            result = PortOpen(printer, "USB");
            if (result != 0)
            {
                LoggerFactory.GetLogger().ErrorFormatAsync("Rfid连接失败！，返回错误码{0}", result);
                return false;
            }

            // The DLL writes the resolution as ASCII digits into this caller-owned 10-byte buffer;
            // a byte array is pinned when passed, so the written bytes land directly in ds3.
            byte[] ds3 = new byte[10];
            result = ZPL_GetPrinterDpi(printer, ds3);
            if (result != 0)
            {
                LoggerFactory.GetLogger().ErrorFormatAsync("Rfid获取分辨率失败，返回错误码{0}", result);
                return false;
            }

            // Unused bytes stay 0, so the decoded string carries trailing NULs; cutting at the
            // first one leaves only the digits, e.g. "203" followed by NULs becomes "203".
            string s1 = System.Text.Encoding.ASCII.GetString(ds3);
            int i = s1.IndexOf("\0");
            if (i >= 0)
                s1 = s1.Substring(0, i);
            // conversion is dots per millimetre, 25.4 mm to the inch: 203 dpi gives about 7.99, so
            // a 50 mm width becomes 399 dots once the int cast truncates.
            if (int.TryParse(s1, out dpi))
                conversion = dpi / 25.4;
            else
            {
                // When the text does not parse, TryParse has set dpi to 0 and conversion keeps its
                // earlier value; the method then reports failure.
                result = -99999;
                LoggerFactory.GetLogger().ErrorAsync("Rfid获取分辨率失败，分辨率无法解析");
                return false;
            }
            return true;

        }

        /// <summary>
        /// 关闭连接
        /// </summary>
        public bool CloseToDevice()
        {
            // Only the port is closed; the next ConnectionToDevice call overwrites printer with
            // whatever PrinterCreator returns.
            int result = PortClose(printer);
            if (result != 0)
            {
                LoggerFactory.GetLogger().ErrorFormatAsync("Rfid关闭连接失败，返回错误码{0}", result);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 开始打印
        /// </summary>
        /// <param name="height"></param>
        /// <param name="width"></param>
        public bool InitLabelHeader(float height, float width)
        {
            // Opens a ZPL format that stays open until PrintLabel ends it, so every Print call in
            // between lands on the same label. Each call overwrites result, so the check below
            // sees the encoding call and the return value is that of SetPrintWidth.
            int result = ZPL_StartFormat(printer);
            result = ZPL_SetPrintDarkness(printer, 20);
            result = ZPL_SetChangeFontEncoding(printer, 0x0E);   //编码改为UTF-8

            if (result != 0)
            {
                LoggerFactory.GetLogger().ErrorFormatAsync("Rfid打印头初始化失败，返回错误码{0}", result);
            }
            result = ZPL_SetPrintOrientation(printer, 0);
            // width is in millimetres and becomes dots through conversion, e.g. 60 mm at 7.99
            // dots/mm is 479.
            result = ZPL_SetPrintWidth(printer, (int)(width * conversion));
            return result == 0;
        }

        /// <summary>
        /// 绘制文本
        /// </summary>
        /// <param name="content"></param>
        /// <param name="font"></param>
        /// <param name="recf"></param>
        /// <param name="align"></param>
        /// <param name="colorString"></param>
        /// <param name="deg"></param>
        public void PrintText(string content, Font font, RecF recf, TemplateAnalyzer.CellAlign align, string colorString, int deg)
        {
            // Position is scaled from millimetres to dots, and font.Size is taken as millimetres
            // for both character width and height, e.g. a size of 3 at 7.99 dots/mm gives 23-dot
            // glyphs; deg goes through unchanged as the orientation.
            int result = ZPL_Text(printer, (int)(recf.x * conversion), (int)(recf.y * conversion), 16, deg, (int)(font.Size * conversion), (int)(font.Size * conversion), content);
            if (result != 0)
            {
                LoggerFactory.GetLogger().ErrorFormatAsync("Rfid绘制Text失败，返回错误码{0}", result);
            }
        }

        /// <summary>
        /// 绘制条形码
        /// </summary>
        /// <param name="content"></param>
        /// <param name="font"></param>
        /// <param name="recf"></param>
        /// <param name="align"></param>
        /// <param name="colorString"></param>
        /// <param name="deg"></param>
        public void PrintBarcode(string content, Font font, RecF recf, TemplateAnalyzer.CellAlign align, string colorString, int deg)
        {
            int result = 0;
            // Cached barcode bitmaps live in printerImage\PrintBarcode under the executable's
            // folder, which is created on first use.
            string imgDirectory = Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath) + "\\printerImage\\PrintBarcode";
            if (!Directory.Exists(imgDirectory))
            {
                Directory.CreateDirectory(imgDirectory);
            }
            StringFormat format = GDIImageRenderer.GetStringFormat(align);
            System.Drawing.Color color = System.Drawing.Color.Black;
            // A null or empty color string keeps black; otherwise it is parsed as an HTML color
            // such as "#FF0000" or a color name.
            if (!string.IsNullOrEmpty(colorString))
            {
                color = System.Drawing.ColorTranslator.FromHtml(colorString);
            }
            // Millimetres to pixels, the same as multiplying by conversion: 40 mm by 10 mm at 203
            // dpi gives 319 by 79.
            var w = (int)(recf.width / 25.4 * dpi);
            var h = (int)(recf.height / 25.4 * dpi);
            // The cache key is content plus the pixel size, so the same barcode at the same size
            // is drawn only once. Characters not allowed in a file name, and the escape character
            // itself, are written as their hex code.
            imgDirectory = imgDirectory + "\\" + ToFileNamePart(content) + "-" + w + "-" + h + ".bmp";
            // Font, color and alignment are not part of the key, so an existing file is printed as
            // it is without being redrawn.
            if (!File.Exists(imgDirectory))
            {
                // The font size is converted from millimetres to a pixel font at the printer's
                // dpi, so the bitmap's text matches the printed scale.
                font = new System.Drawing.Font(font.FontFamily, (float)(font.Size * dpi / 25.4), font.Style, GraphicsUnit.Pixel);
                BarCodeProvider barCodeProvider = BarCodeProvider.Intance;
                Bitmap barcodeBmp = barCodeProvider.CreateBarCodeImage(null, content, font, Color.White, color, w, h, format);
                // Saved as BMP under the cache name, so later calls with the same content and size
                // skip rendering.
                barcodeBmp.Save(imgDirectory, System.Drawing.Imaging.ImageFormat.Bmp);
            }
            // The image reaches the DLL by file path; if no file exists, nothing is sent and
            // result stays 0.
            if (File.Exists(imgDirectory))
            {
                result = ZPL_PrintImage(printer, (int)(recf.x * conversion), (int)(recf.y * conversion), imgDirectory);
            }
            if (result != 0)
            {
                LoggerFactory.GetLogger().ErrorFormatAsync("Rfid绘制Barcode失败，返回错误码{0}", result);
            }
        }

        /// <summary>
        /// Builds the file-name part of the cache key, and null content yields an empty string.
        /// Escaping the underscore keeps the mapping one-to-one: "a/" becomes "a_002F", while the
        /// literal text "a_002F" becomes "a_005F002F", so the two never share a file.
        /// </summary>
        private static string ToFileNamePart(string content)
        {
            char[] invalid = Path.GetInvalidFileNameChars();
            var sb = new StringBuilder();
            foreach (char c in content ?? string.Empty)
            {
                // X4 writes exactly four hex digits for any UTF-16 char, so every escape is five
                // characters long.
                if (c == '_' || Array.IndexOf(invalid, c) >= 0)
                    sb.Append('_').Append(((int)c).ToString("X4"));
                else
                    sb.Append(c);
            }
            return sb.ToString();
        }

        /// <summary>
        /// 绘制RFID文本
        /// </summary>
        /// <param name="rfidCell"></param>
        public void PrintRFIDText(RFIDCell rfidCell)
        {
            // The 'H' format means rfidCell.Text is hex, two characters per byte, so Length / 2 is
            // the byte count: "3034A1B2" writes 4 bytes, and an odd length is rounded down. The
            // start block and memory area are fixed values.
            int result = ZPL_RfidWrite(printer, 'H', 2, rfidCell.Text.Length / 2, 1, rfidCell.Text);
            if (result != 0)
            {
                LoggerFactory.GetLogger().ErrorFormatAsync("Rfid发送Rfid失败，返回错误码{0}", result);
            }
        }
        /// <summary>
        /// 绘制图片
        /// </summary>
        /// <param name="bmp"></param>
        /// <param name="imagePath"></param>
        /// <param name="recf"></param>
        public void PrintImage(Bitmap bmp, string imagePath, RecF recf)
        {
            // result stays 0 unless ZPL_PrintImage runs, so an empty imagePath or a missing source
            // file ends without printing anything.
            int result = 0;
            if (!string.IsNullOrEmpty(imagePath))
            {
                // imagePath is relative to the executable's folder; that file only has to exist
                // and supplies the cached name, while the pixels come from bmp.
                string fileDirectory = Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath) + "\\" + imagePath;
                string picFilePath = "";
                if (File.Exists(fileDirectory))
                {
                    string IndexFileName = Path.GetFileNameWithoutExtension(fileDirectory);
                    int w = (int)(recf.width / 25.4 * dpi);
                    int h = (int)(recf.height / 25.4 * dpi);
                    // Inserts "N" and the pixel size after the file name, e.g. img\logo.png at 400
                    // by 200 becomes img\logoN400-200.png.
                    picFilePath = fileDirectory.Replace(IndexFileName, IndexFileName + "N" + w + "-" + h);
                    if (!File.Exists(picFilePath))
                    {
                        // bmp is stretched to fill w by h over a white background with
                        // high-quality interpolation, then saved as JPEG data whatever the file
                        // extension says.
                        Bitmap bitmap = new Bitmap(w, h);
                        Graphics graphics = Graphics.FromImage(bitmap);
                        graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.High;
                        graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                        graphics.Clear(System.Drawing.Color.White);
                        graphics.DrawImage(bmp, 0, 0, w, h);
                        bitmap.Save(picFilePath, System.Drawing.Imaging.ImageFormat.Jpeg);
                    }
                }
                // picFilePath is still empty when the source file was missing, and File.Exists
                // returns false for an empty path.
                if (File.Exists(picFilePath))
                {
                    result = ZPL_PrintImage(printer, (int)(recf.x * conversion), (int)(recf.y * conversion), picFilePath);
                }
            }
            if (result != 0)
            {
                LoggerFactory.GetLogger().ErrorFormatAsync("Rfid绘制Image失败，返回错误码{0}", result);
            }
        }

        /// <summary>
        /// 调用打印
        /// </summary>
        public bool PrintLabel()
        {
            // Ends the format opened by InitLabelHeader, sending the label built from the
            // preceding Print calls; true means the DLL returned 0.
            int result = ZPL_EndFormat(printer);
            if (result != 0)
            {
                LoggerFactory.GetLogger().ErrorFormatAsync("Rfid调用打印，返回错误码{0}", result);
            }
            return result == 0;
        }

        


    }
}
