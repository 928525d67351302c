/*
 * Wraps the label printer's native driver library through P/Invoke and implements the RFID printer
 * operations on top of it. InitLabelHeader clears the driver buffer and sets direction and width;
 * the text, barcode, image and RFID calls then add commands; PrintLabel issues the print. Layout
 * rectangles are treated as millimetres and turned into printer dots with a fixed factor. Barcodes
 * are not sent as native barcode commands: they are rendered into a bitmap locally and handed to
 * the driver as JPEG bytes, the same path images take. Nonzero statuses from these methods go to
 * LogErrorInfo, which fetches the driver's own message text and logs it.
 */
using PeltaLin.Infrastructure.Barcode;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.GDI;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Cells;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer
{
    internal partial class PosketPrintSDK : IRFIDPrinterSDK
    {
        /// <summary>
        /// A bare file name, so the loader finds the native library through the normal DLL search
        /// order; GetDllPath hands the same name to callers.
        /// </summary>
        public const string DllPath = "CDFPSK.dll";
        /// <summary>
        /// Printer resolution in dots per inch; only PrintBarcode uses it, to size the barcode
        /// bitmap from millimetres, e.g. a 30 mm wide rectangle gives (int)(30 / 25.4 * 203) = 239
        /// pixels.
        /// </summary>
        private int dpi = 203;//203dpi 八个分辨率表示点（Dot）

        /// <summary>
        /// Millimetre-to-dot factor applied to every coordinate and size sent to the driver; 8 is
        /// 203 / 25.4 ≈ 7.99 rounded up, so 40 mm becomes 320 dots here but 319 through the dpi
        /// path.
        /// </summary>
        private double conversion = 8;

        /// <summary>
        /// The wrappers below return the driver's int status; the methods in this class treat 0 as
        /// success and pass any other value to LogErrorInfo as an error code.
        /// </summary>
        [DllImport(DllPath, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        private static extern int PTK_OpenUSBPort(uint port);

        /// <summary>
        /// Fills errorInfo with up to infoSize bytes of driver text for the given status;
        /// LogErrorInfo decodes that buffer as GBK.
        /// </summary>
        [DllImport(DllPath, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int PTK_GetErrorInfo(int error_n, byte[] errorInfo, uint infoSize);

        [DllImport(DllPath, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int PTK_CloseUSBPort();


        /// <summary>
        /// Called first by InitLabelHeader; its status decides whether the rest of the label setup
        /// is sent.
        /// </summary>
        [DllImport(DllPath, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int PTK_ClearBuffer();

        /// <summary>
        /// PrintLabel calls this with both counts fixed at 1.
        /// </summary>
        [DllImport(DllPath, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int PTK_PrintLabel(uint number, uint cpnumber);
        /// <param name="px">打印的x坐标点</param>
        /// <param name="py">打印的y坐标点</param>
        /// <param name="pcxname">打印的图形保存的暂时保存在打印机的名字</param>
        /// <param name="imageType">所提供图片的格式：0 buffer中为bmp格式（不支持）；1buffer中为pcx格式（不支持）；2buffer中为jpeg格式 3buffer中为png格式</param>
        /// <param name="imageSize">所提供图片的buffer的大小</param>
        /// <param name="ratio">所提供图片的压缩比例（0-1）（放大用1/）</param>
        /// <param name="width">所打印的图片的宽度(dot)</param>
        /// <param name="height">所打印的图片的高度(dot)</param>
        /// <param name="iDire">所打印的图片旋转角度（0,90,180,270）</param>
        /// <param name="imageBuffer">上传图片的内存数组名</param>
        [DllImport(DllPath, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int PTK_AnyGraphicsPrintFromMemory(int px, int py, string pcxname, uint imageType, uint imageSize, float ratio, uint width, uint height, uint iDire, Byte[] imageBuffer);
        /// <param name="direct">打印方向</param>
        [DllImport(DllPath, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int PTK_SetDirection(Char direct);
        [DllImport(DllPath, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int PTK_SetLabelHeight(uint lheight, uint gapH, int gapOffset, bool bFlag);
        /// <summary>
        /// InitLabelHeader calls this with the label width already converted to dots.
        /// </summary>
        [DllImport(DllPath, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int PTK_SetLabelWidth(uint lwidth);
        /// <param name="x">水平方向上目标点的位置坐标（在水 平方向开始打印的位置,左上角为基点）</param>
        /// <param name="y">垂直方向上目标点的位置坐标（在垂 直方向开始打印的位置,左上角为基点）</param>
        /// <param name="FHeight">文字块的高度（1到128点）</param>
        /// <param name="FWidth">文字块的宽度,EZPL 指令的文字 块的宽 度参数根据字种大小选择,采用指定倍率的 方式（1到10倍）。该参数废弃，始终控制为0</param>
        /// <param name="FType">黑体 = “simhei.ttf" 仿宋_GB2312 = “simfang.ttf" 宋体 = "simsun.ttc" 楷体 = "simkai.ttf" 支持2个自定义字体 支持的字体文件，请参照 附件列表</param>
        /// <param name="Fspin">文字打印0,90,180,270</param>
        /// <param name="FWeight">1-400</param>
        /// <param name="data">打印内容</param>
        [DllImport(DllPath, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int PTK_DrawText_TrueType(uint x, uint y, uint FHeight, uint FWidth, string FType, uint Fspin, uint FWeight, bool FItalic, bool FUnline, bool FStrikeOut, string data);

        [DllImport(DllPath, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int PTK_DrawText_TrueTypeEx(uint x, uint y, uint FHeight, uint FWidth, string FType, uint Fspin, uint FWeight, bool FItalic, bool FUnline, bool FStrikeOut, uint lineMaxWidth, uint lineMaxNum, int lineGapH, bool middleSwitch, string data);

        /// <param name="px">相对原x坐标偏移量</param>
        /// <param name="py">相对原y坐标偏移量</param>
        [DllImport(DllPath, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int PTK_SetCoordinateOrigin(uint px, uint py);

        /// <param name="px">水平方向上目标点的位置坐标。在水平方向开始打印条形码的位置左上角做基点</param>
        /// <param name="py">垂直方向上目标点的位置坐标在垂直方向开始打印的位置左上角做基点</param>
        /// <param name="pdirec">条形码打印旋转角度0-90-180-270</param>
        /// <param name="pCode">条码的代码</param>
        /// <param name="NarrowWidth">条纹密度参数（比较窄的条形码） 每一条宽（mm）值>2是（mm）值<=2是（dot）</param>
        /// <param name="pHorizontal">条码的宽度范围为1到32767（>=1 && <= 32767）</param>
        /// <param name="pVertical">条码高度范围为1到32767</param>
        /// <param name="ptext">是否打印条码印刷：假（F）：不打印条码字符，只打印条码 真（T）：条码字符打印在条码下面,与条码等宽打印,与EZPL的B指令一致 上（A）：条码字符打印在条码上面,与条码等宽打印,与EZPL的b指令一致</param>
        /// <param name="pstr">上传条码数据以0为结束符</param>
        [DllImport(DllPath, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int PTK_DrawBarcode(uint px, uint py, uint pdirec, string pCode, uint NarrowWidth, uint pHorizontal, uint pVertical, char ptext, string pstr);

        /// <summary>
        /// Binds to the same native entry point as the string overload above; the byte[] form lets
        /// a caller pass data it has already encoded, which is marshalled as a pointer to those
        /// bytes instead of being converted from a string.
        /// </summary>
        [DllImport(DllPath, EntryPoint = "PTK_DrawBarcode", CallingConvention = CallingConvention.StdCall)]
        public static extern int PTK_DrawBarcode(uint px, uint py, uint pdirec, string pCode, uint NarrowWidth, uint pHorizontal, uint pVertical, char ptext, byte[] pstr);

        /// <summary>
        /// Extended barcode call, again in a byte[] and a string form bound to one entry point.
        /// </summary>
        [DllImport(DllPath, EntryPoint = "PTK_DrawBarcodeEx", CallingConvention = CallingConvention.StdCall)]
        public static extern int PTK_DrawBarcodeEx(uint px, uint py, uint pdirec, string pCode, uint NarrowWidth, uint pHorizontal, uint pVertical, char ptext, byte[] pstr,bool Varible);

        [DllImport(DllPath, EntryPoint = "PTK_DrawBarcodeEx", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int PTK_DrawBarcodeEx(uint px, uint py, uint pdirec, string pCode, uint NarrowWidth, uint pHorizontal, uint pVertical, char ptext, string pstr, bool Varible);

        /// <summary>
        /// PrintRFIDText is the caller in this class, passing the tag data as a string together
        /// with a count equal to half its length.
        /// </summary>
        [DllImport(DllPath, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int PTK_RWRFIDLabel(uint nRWMode, uint nWForm, uint nStartBlock, uint nWDataNum, uint nWArea, string pstr);


        [DllImport(DllPath, CallingConvention = CallingConvention.StdCall)]
        public static extern int PTK_AnyGraphicsPrint(uint px, uint py, string pcxname, string filePath, float ratio, uint width, uint height, uint iDire);

        /// <param name="data">以下 [ 17 2] 为 正式数据简洁模式  SEND\t 可用来做测试.，前者数据少</param>
        [DllImport(DllPath, CallingConvention = CallingConvention.StdCall)]
        public static extern int PTK_SendCmd(string data, uint datalen);

        [DllImport(DllPath, CallingConvention = CallingConvention.StdCall)]
        public static extern int PTK_OpenSerialPort(uint port, uint bRate);

        [DllImport(DllPath, CallingConvention = CallingConvention.StdCall)]
        public static extern int PTK_CloseSerialPort();

        [DllImport(DllPath, CallingConvention = CallingConvention.StdCall)]
        public static extern int PTK_Connect_Timer(string IPAddr, uint netPort, uint time_sec);

        [DllImport(DllPath, CallingConvention = CallingConvention.StdCall)]
        public static extern int PTK_CloseConnect();

        [DllImport(DllPath, CallingConvention = CallingConvention.StdCall)]
        public static extern int PTK_PrintConfiguration();

        [DllImport(DllPath, CallingConvention = CallingConvention.StdCall)]
        public static extern int PTK_SetPrintSpeed(uint speed);

        [DllImport(DllPath, CallingConvention = CallingConvention.StdCall)]
        public static extern int PTK_SetDarkness(uint dark);

        [DllImport(DllPath, CallingConvention = CallingConvention.StdCall)]
        public static extern int PTK_MediaDetect();

        [DllImport(DllPath, CallingConvention = CallingConvention.StdCall)]
        public static extern int PTK_DrawText(uint px, uint py, uint pdirec, uint pFont, uint pHorizontal, uint pVertical, char pColor, string pstr);

        [DllImport(DllPath, CallingConvention = CallingConvention.StdCall)]
        public static extern int PTK_DrawTextEx(uint px, uint py, uint pdirec, uint pFont, uint pHorizontal, uint pVertical, char pColor, string pstr, bool Varible);

        [DllImport(DllPath, CallingConvention = CallingConvention.StdCall)]
        public static extern int PTK_RenameDownloadFont(uint StoreType, char Fontname, string DownloadFontName);

        [DllImport(DllPath, CallingConvention = CallingConvention.StdCall)]
        public static extern int PTK_DrawBinGraphics(uint px, uint py, uint pbyte, uint pH, Byte[] Gdata);

        [DllImport(DllPath, CallingConvention = CallingConvention.StdCall)]

        public static extern int PTK_DrawRectangle(uint px, uint py, uint thickness, uint pEx, uint pEy);

        [DllImport(DllPath, CallingConvention = CallingConvention.StdCall)]
        public static extern int PTK_DrawLineXor(uint px, uint py, uint pL, uint pH);

        [DllImport(DllPath, CallingConvention = CallingConvention.StdCall)]
        public static extern int PTK_DrawLineOr(uint px, uint py, uint pL, uint pH);

        [DllImport(DllPath, CallingConvention = CallingConvention.StdCall)]
        public static extern int PTK_DrawDiagonal(uint px, uint py, uint thickness, uint pEx, uint pEy);

        [DllImport(DllPath, CallingConvention = CallingConvention.StdCall)]
        public static extern int PTK_DrawWhiteLine(uint px, uint py, uint pL, uint pH);

        [DllImport(DllPath, CallingConvention = CallingConvention.StdCall)]
        public static extern int PTK_DrawBar2D_QR(uint x, uint y, uint w, uint v, uint o, uint r, uint m, uint g, uint s, string pstr);

        /// <summary>
        /// Each two-dimensional code below has a string and a byte[] overload on one entry point,
        /// in the same way as the barcode calls.
        /// </summary>
        [DllImport(DllPath, EntryPoint = "PTK_DrawBar2D_QR", CallingConvention = CallingConvention.StdCall)]
        public static extern int PTK_DrawBar2D_QR(uint x, uint y, uint w, uint v, uint o, uint r, uint m, uint g, uint s, byte[] pstr);

        [DllImport(DllPath, CallingConvention = CallingConvention.StdCall)]
        public static extern int PTK_DrawBar2D_HANXIN(uint x, uint y, uint w, uint v, uint o, uint r, uint m, uint g, uint s, string pstr);

        [DllImport(DllPath, EntryPoint = "PTK_DrawBar2D_HANXIN", CallingConvention = CallingConvention.StdCall)]
        public static extern int PTK_DrawBar2D_HANXIN(uint x, uint y, uint w, uint v, uint o, uint r, uint m, uint g, uint s, byte[] pstr);

        [DllImport(DllPath, CallingConvention = CallingConvention.StdCall)]
        public static extern int PTK_DrawBar2D_Pdf417(uint x, uint y, uint w, uint v, uint s, uint c, uint px, uint py, uint r, uint l, uint t, uint o, string pstr);

        [DllImport(DllPath, EntryPoint = "PTK_DrawBar2D_Pdf417", CallingConvention = CallingConvention.StdCall)]
        public static extern int PTK_DrawBar2D_Pdf417(uint x, uint y, uint w, uint v, uint s, uint c, uint px, uint py, uint r, uint l, uint t, uint o, byte[] pstr);

        [DllImport(DllPath, CallingConvention = CallingConvention.StdCall)]
        public static extern int PTK_DrawBar2D_MaxiCode(uint x, uint y, uint m, uint u, string pstr);

        [DllImport(DllPath, EntryPoint = "PTK_DrawBar2D_MaxiCode", CallingConvention = CallingConvention.StdCall)]
        public static extern int PTK_DrawBar2D_MaxiCode(uint x, uint y, uint m, uint u, byte[] pstr);

        [DllImport(DllPath, CallingConvention = CallingConvention.StdCall)]
        public static extern int PTK_DrawBar2D_DATAMATRIX(uint x, uint y, uint w, uint v, uint o, uint m, string pstr);
        [DllImport(DllPath, EntryPoint = "PTK_DrawBar2D_DATAMATRIX", CallingConvention = CallingConvention.StdCall)]
        public static extern int PTK_DrawBar2D_DATAMATRIX(uint x, uint y, uint w, uint v, uint o, uint m, byte[] pstr);


        [DllImport(DllPath, CallingConvention = CallingConvention.StdCall)]
        public static extern int PTK_RFIDCalibrate();

        [DllImport(DllPath, CallingConvention = CallingConvention.StdCall)]
        public static extern int PTK_SetRFID(uint nReservationParameters, uint nReadWriteLocation, uint ReadWriteArea, uint nMaxErrNum, uint nErrProcessingMethod);

        [DllImport(DllPath, CallingConvention = CallingConvention.StdCall)]
        public static extern int PTK_ReadRFIDLabelData(uint nDataBlock, uint nRFPower, uint bFeed, byte[] data, uint dataSize);

        [DllImport(DllPath, CallingConvention = CallingConvention.StdCall)]
        public static extern int PTK_SetHFRFID(Char pWForm, uint nProtocolType, uint nMaxErrNumd);

        [DllImport(DllPath, CallingConvention = CallingConvention.StdCall)]
        // Varible 如果你测试的时候，如果写入不等，切换为每一种试一，直到写入相等的字符为止
        // ture 写入设定值（可用T做区分）
        // false 用字符的字节（可用!做区分）
        public static extern int PTK_RWHFLabel(Char nRWMode, uint nStartBlock, uint nBlockNum, string pstr, bool Varible);

        [DllImport(DllPath, CallingConvention = CallingConvention.StdCall)]
        public static extern int PTK_ReadHFLabelData(uint nStartBlock, uint nBlockNum, Char pFeed, byte[] data, uint dataSize);

        [DllImport(DllPath, CallingConvention = CallingConvention.StdCall)]
        public static extern int PTK_ReadHFLabeUID(Char pFeed, byte[] data, uint dataSize);

        [DllImport(DllPath, CallingConvention = CallingConvention.StdCall)]
        public static extern int PTK_GetUtilityInfo(uint infoNum, byte[] data, uint dataSize);

        [DllImport(DllPath, CallingConvention = CallingConvention.StdCall)]
        public static extern int PTK_SetUtilityInfoProc(byte[] _G1Info, uint infoNum, string info);

        [DllImport(DllPath, CallingConvention = CallingConvention.StdCall)]
        public static extern int PTK_SetUtilityInfo(byte[] _G1Info);

        #region 模板
        [DllImport(DllPath, CallingConvention = CallingConvention.StdCall)]
        public static extern int PTK_EnableFLASH();
        [DllImport(DllPath, CallingConvention = CallingConvention.StdCall)]
        public static extern int PTK_DisableFLASH();

        [DllImport(DllPath, CallingConvention = CallingConvention.StdCall)]
        public static extern int PTK_FormDel(string pid);
        [DllImport(DllPath, CallingConvention = CallingConvention.StdCall)]
        public static extern int PTK_FormDownload(string pid);
        [DllImport(DllPath, CallingConvention = CallingConvention.StdCall)]
        public static extern int PTK_FormEnd();
        [DllImport(DllPath, CallingConvention = CallingConvention.StdCall)]
        public static extern int PTK_ExecForm(string pid);

        #region 可变数据

        /// <summary>
        /// 可变数据宏指令中的变量定义指令
        /// </summary>
        /// <param name="id">签按序递增。以 1 开始，最大定义个数 由printInf.variablemaxNum 限制，</param>
        /// <param name="maxNum">缓冲区的最大长度。最大可定义长度限制为 1000 个 dot。</param>
        /// <param name="ptext"> F 缺省值或表示可放在位图宏区域外面</param>
        /// <param name="hintMsg">提示信息</param>
        [DllImport(DllPath, CallingConvention = CallingConvention.StdCall)]
        public static extern int PTK_DefineVariable(uint id, uint maxNum, char ptext, string hintMsg);
        [DllImport(DllPath, CallingConvention = CallingConvention.StdCall)]
        public static extern int PTK_DefineCounter(uint id, uint maxNum, char ptext, string prule, string hintMsg);
        [DllImport(DllPath, CallingConvention = CallingConvention.StdCall)]
        public static extern int PTK_Download();
        [DllImport(DllPath, CallingConvention = CallingConvention.StdCall)]
        public static extern int PTK_DownloadInitVar(string pstr);

        #endregion
        #endregion
        #region 接口方法 RFID打印machine


        /// <summary>
        /// 查找打印机
        /// </summary>
        public bool ConnectionToDevice()
        {

            // Status 0 means the port opened; any other code is logged with the driver's text and
            // the method returns false.
            var errCode = PTK_OpenUSBPort(255);//连接打印机，连接之前请确保没有其它点阵打印机软件连接
            if (errCode != 0)
                LogErrorInfo("Rfid连接失败！", errCode);
            return errCode == 0;
        }

        /// <summary>
        /// 关闭打印机
        /// </summary>
        public bool CloseToDevice()
        {
            // Same status handling as the open call: a nonzero code is logged and reported as
            // false.
            var errCode = PTK_CloseUSBPort();
            if (errCode != 0)
                LogErrorInfo("Rfid关闭连接失败！", errCode);
            return errCode == 0;

        }

        /// <summary>
        /// If clearing the buffer fails, nothing else is sent and that code is logged and returned
        /// as failure.
        /// </summary>
        public bool InitLabelHeader(float height, float width)
        {
            var errCode = PTK_ClearBuffer();
            if (errCode == 0)
            {
                // 'T' is the direction value sent for every label.
                errCode = PTK_SetDirection('T');//方向可选无偏移
                // Width in millimetres times conversion, e.g. 50 mm gives 400 dots; the cast
                // truncates any fraction, so 50.1 mm (400.8) also gives 400.
                errCode = PTK_SetLabelWidth((uint)(width * conversion));//设置标签宽度
                if (errCode != 0)
                    LogErrorInfo("Rfid打印头初始化失败！", errCode);
            }
            else
                LogErrorInfo("Rfid清空缓存区失败！", errCode);
            // True only when both the buffer clear and the width call returned 0.
            return errCode == 0;
        }

        /// <summary>
        /// Maps the font's style flags onto the driver's TrueType text options and draws content at
        /// the rectangle's top-left corner, with the rectangle height used as the text height.
        /// </summary>
        public void PrintText(string content, Font font, RecF recf, CellAlign align, string colorString, int deg)
        {
            // Weight starts at 400 and becomes 700 for Bold; i, u and s are the italic, underline
            // and strikeout flags passed straight to the driver.
            var w = 400u;
            var i = false;
            var u = false;
            var s = false;
            // ToString on a combined FontStyle yields comma-separated names, e.g. Bold|Underline
            // gives "Bold, Underline", so each name is parsed back on its own; that example ends
            // with w = 700, u = true and i = s = false.
            var fontStyles = font.Style.ToString().Split(',').ToList<string>();
            if (fontStyles != null && fontStyles.Count > 0)
            {
                FontStyle fontStyle;
                foreach (var style in fontStyles)
                {
                    if (Enum.TryParse<FontStyle>(style, out fontStyle))
                    {
                        switch (fontStyle)
                        {
                            case System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic:
                                continue;
                            case System.Drawing.FontStyle.Bold:
                                w = 700;
                                continue;
                            case System.Drawing.FontStyle.Italic:
                                i = true;
                                continue;
                            case System.Drawing.FontStyle.Underline:
                                u = true;
                                continue;
                            case System.Drawing.FontStyle.Strikeout:
                                s = true;
                                continue;
                            case System.Drawing.FontStyle.Regular:
                                continue;
                        }
                    }
                }
            }

            // x, y and height go through conversion, e.g. a 4 mm tall rectangle asks for 32-dot
            // text. FWidth is 0, as the parameter notes require; the font family name is sent as
            // the font argument, and the rotation argument is deg + 1.
            var errCode = PTK_DrawText_TrueType((uint)(recf.x * conversion), (uint)(recf.y * conversion), (uint)(recf.height * conversion), 0, font.FontFamily.Name, (uint)deg + 1, w, i, u, s, content);
            if (errCode != 0)
                LogErrorInfo("Rfid绘制Text失败！", errCode);
        }

        /// <summary>
        /// The rectangle is sized in pixels at dpi, and the barcode is rendered into a bitmap in
        /// the requested colour on white. The JPEG bytes of that bitmap are then placed on the
        /// label at the rectangle's position.
        /// </summary>
        public void PrintBarcode(string content, Font font, RecF recf, CellAlign align, string colorString, int deg)
        {
            var stringFormat = GDIImageRenderer.GetStringFormat(align);
            // A null or empty colour string falls back to black; anything else is read as an HTML
            // colour.
            Color color = string.IsNullOrEmpty(colorString) ? Color.Black : ColorTranslator.FromHtml(colorString);
            int pWidth = (int)((recf.width / 25.4) * dpi);
            int pHeight = (int)((recf.height / 25.4) * dpi);

            // font.Size is scaled as millimetres into a pixel size at dpi, e.g. size 3 becomes 3 *
            // 203 / 25.4 ≈ 23.98 px, so any text under the bars matches the bitmap's scale.
            font = new Font(font.FontFamily, (float)((font.Size * dpi) / 25.4), font.Style, GraphicsUnit.Pixel);

            // The bitmap is pWidth by pHeight pixels, both derived from the same rectangle.
            Bitmap bmp = BarCodeProvider.Intance.CreateBarCodeImage(null, content, font, Color.White, color, pWidth, pHeight, stringFormat);

            uint nFileLen = 0;
            byte[] imgBuffer;
            using (MemoryStream stream = new MemoryStream())
            {
                // Encoded as JPEG because the driver call below is given imageType 2, which the
                // parameter notes list as JPEG.
                bmp.Save(stream, ImageFormat.Jpeg);

                var buffer = new byte[stream.Length];
                // Save leaves the stream position at the end, so it is rewound before the bytes
                // are copied out; without this Read would return nothing.
                stream.Seek(0, SeekOrigin.Begin);
                stream.Read(buffer, 0, Convert.ToInt32(stream.Length));
                imgBuffer = buffer;
                nFileLen = (uint)stream.Length;
            }
            // Position and printed width and height are the rectangle in dots via conversion,
            // while the bitmap was sized via dpi; the stored name "img", ratio 0 and rotation 0
            // are fixed.
            var errCode = PTK_AnyGraphicsPrintFromMemory((int)(recf.x * conversion), (int)(recf.y * conversion), "img", 2, nFileLen, 0, (uint)(recf.width * conversion), (uint)(recf.height * conversion), 0, imgBuffer);
            if (errCode != 0)
                LogErrorInfo("Rfid绘制Barcode失败！", errCode);
        }


        public void PrintRFIDText(RFIDCell rfidCell)
        {
            // The count is half the text length by integer division, e.g. a 24-character string
            // gives 12 and a 25-character one also gives 12.
            var errCode = PTK_RWRFIDLabel(1, 0, 0, (uint)(rfidCell.Text.Length / 2), 1, rfidCell.Text);
            if (errCode != 0)
                LogErrorInfo("Rfid发送Rfid失败！", errCode);
        }

        /// <summary>
        /// Same JPEG-from-memory path as PrintBarcode, for a bitmap the caller supplies; the driver
        /// receives the fixed name "img".
        /// </summary>
        public void PrintImage(Bitmap bmp, string imgFileName, RecF recf)
        {
            uint nFileLen = 0;
            byte[] imgBuffer;
            using (MemoryStream stream = new MemoryStream())
            {
                // The bitmap is re-encoded as JPEG whatever its source format, to match imageType
                // 2 below.
                bmp.Save(stream, ImageFormat.Jpeg);
                var buffer = new byte[stream.Length];
                stream.Seek(0, SeekOrigin.Begin);
                stream.Read(buffer, 0, Convert.ToInt32(stream.Length));
                imgBuffer = buffer;
                nFileLen = (uint)stream.Length;
            }
            var errCode = PTK_AnyGraphicsPrintFromMemory((int)(recf.x * conversion), (int)(recf.y * conversion), "img", 2, nFileLen, 0, (uint)(recf.width * conversion), (uint)(recf.height * conversion), 0, imgBuffer);

            if (errCode != 0)
                LogErrorInfo("Rfid绘制Image失败！", errCode);
        }

        public bool PrintLabel()
        {
            // Both count arguments are fixed at 1, and status 0 is the only result reported as
            // success.
            var errCode = PTK_PrintLabel(1, 1);
            if (errCode != 0)
                LogErrorInfo("Rfid调用打印！", errCode);
            return errCode == 0;
        }

        #endregion

        public string GetDllPath()
        {
            // The same constant the DllImport attributes bind to.
            return DllPath;
        }

        /// <summary>
        /// 输出打印机驱动日志信息
        /// </summary>
        public static void LogErrorInfo(string headMessage, int errCode)
        {
            // The driver writes its message for errCode into this fixed 1024-byte buffer; the
            // whole buffer is then decoded as GBK and appended to headMessage.
            var errInfo = new byte[1024];
            PTK_GetErrorInfo(errCode, errInfo, 1024);
            string msg = Encoding.GetEncoding("gbk").GetString(errInfo);//获取驱动输出信息
            LoggerFactory.GetLogger().ErrorAsync(headMessage +msg);
        }
    }
}
