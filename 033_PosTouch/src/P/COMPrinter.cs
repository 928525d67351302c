/*
 * Prints receipt tickets through a native DLL, and whether that DLL file exists is checked before
 * any print or cash-drawer call is attempted. Print passes the stored title, content and copy
 * count to a locked routine. That routine opens the printer and may open the drawer once. For each
 * copy it then sends the logo, the title, mixed text and image content, an optional coupon block
 * and an optional extra image, with BeginPrint codes between them. Every image is written to a
 * temporary BMP, printed by path and deleted, and failures are logged and returned as false
 * instead of thrown.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Text;
using System.Runtime.InteropServices;
using System.IO;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PeltaLin.Infrastructure;
using System.Drawing;
using PeltaLin.Infrastructure.CodeEncoders;
using PeltaLin.Infrastructure.Barcode;
using System.Threading;
using PeltaLin.Infrastructure.Data.Log;

namespace PosTouch.P
{
    /// <summary>
    /// 代表一个小票打印机
    /// </summary>
    class COMPrinter:TicketPrinter,IPrinter
    {
        private const string METTLERTOLEDOElectronicScaleDLLFilePath = @"C:\iSmartSystem\pos_ad_dll.dll";
        /// <summary>
        /// Raw image bytes printed after the coupon block of every copy; when null, that step is
        /// skipped.
        /// </summary>
        byte[] _bmpData;
        /// <summary>
        /// Static, so all instances share one lock and only one print or drawer sequence talks to
        /// the native library at a time.
        /// </summary>
        private static object syncState = new object();

        /// <summary>
        /// Entry points of the native library at the path above; with StdCall and Ansi, strings
        /// cross the boundary as single-byte ANSI text.
        /// </summary>
        [DllImport(METTLERTOLEDOElectronicScaleDLLFilePath, EntryPoint = "OpenPrinter"
             , CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern int OpenPrinter(IntPtr p);

        [DllImport(METTLERTOLEDOElectronicScaleDLLFilePath, EntryPoint = "ClosePrinterEx"
             , CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern int ClosePrinterEx(IntPtr p);

        /// <summary>
        /// The print routine calls this with font size 35 for the title, 22 for body text and 25
        /// for coupon text, always with paper width 58.
        /// </summary>
        [DllImport(METTLERTOLEDOElectronicScaleDLLFilePath, EntryPoint = "PrintTextByPaperWidth"
            , CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern int PrintTextByPaperWidth(string str, int FontSize, int PaperWidth);

        /// <summary>
        /// Takes a file name rather than pixel data, which is why PrintBitmap first saves each
        /// image to a temporary BMP file.
        /// </summary>
        [DllImport(METTLERTOLEDOElectronicScaleDLLFilePath, EntryPoint = "PrintBitmapFile"
            ,CharSet = CharSet.Ansi,CallingConvention=CallingConvention.StdCall)]
        static extern int PrintBitmapFile(string BmpFileName, int LabelAngle);

        [DllImport(METTLERTOLEDOElectronicScaleDLLFilePath, EntryPoint = "BeginPrint"
            , CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern int BeginPrint(int PrintType);

        [DllImport(METTLERTOLEDOElectronicScaleDLLFilePath, EntryPoint = "OpenCashDrawerEx"
            , CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        static extern int OpenCashDrawerEx(IntPtr p);

        public COMPrinter()
        { }

        /// <summary>
        /// 初始化一个小票打印机对象
        /// </summary>
        /// <param name="title"></param>
        /// <param name="content"></param>
        /// <param name="number"></param>
        /// <param name="isOpenBox">打印完成是否开钱箱</param>
        public COMPrinter(string title, string content, int number, bool isOpenBox, string couponContent, string couponCode, bool isPrintLogo, byte[] bmpData, params string[] excludeDeviceIds)
        {
            // Only copies the arguments into the properties that Print reads later; no device is
            // touched until Print is called.
            this.Title = title;
            this.Content = content;
            this.Number = number;
            this.IsOpenBox = isOpenBox;
            this.CouponContent = couponContent;
            this.CouponCode = couponCode;
            IsPrintLogo = isPrintLogo;
            _bmpData = bmpData;
        }

        private static bool EnableOpenMETTLERTOLEDOElectronicScaleDll
        {
            get
            {
                // Evaluated again on every access, so adding or removing the DLL file takes effect
                // at the next call without a restart.
                return File.Exists(METTLERTOLEDOElectronicScaleDLLFilePath);
            }
        }

        //打印
        private bool PrintWithMETTLERTOLEDOElectronicScale(string title, string value, int num, bool isOpenBox, bool isOnlyOpenBox, SubmitAction logWrite = null)
        {
            // Held for the whole sequence so that the open, output and close calls from different
            // instances or threads never interleave.
            lock (syncState)
            {
                bool isPrinted = false;
                if (!EnableOpenMETTLERTOLEDOElectronicScaleDll)
                {
                    // Without the DLL, nothing is logged or sent and the result is false.
                    return isPrinted;
                }
                try
                {
                    if (logWrite != null)
                    {
                        logWrite("== 开始访问 COM 打印设备：FreshWay");
                    }
                    // Opened before any output, including on the drawer-only path; the matching
                    // ClosePrinterEx comes at the end of the try block.
                    OpenPrinter(IntPtr.Zero);
                    if (isOnlyOpenBox)
                    {
                        OpenBox();
                    }
                    else
                    {
                        // A do-while loop, so at least one copy is printed even when num is zero
                        // or negative; num = 3 runs with i = 1, 2, 3.
                        int i = 1;
                        do
                        {
                            // The drawer is opened only before the first copy, not once per copy.
                            if (i == 1 && isOpenBox)
                            {
                                OpenBox();
                            }
                            if (IsPrintLogo && GlobalProperty.TICKETLOGO != null)
                            {
                                // Cloned because PrintBitmap may pass the image to GetThumbnail,
                                // which disposes its source; cloning keeps the shared global logo
                                // usable for later copies and tickets.
                                PrintBitmap((GlobalProperty.TICKETLOGO.Clone() as Bitmap));
                            }
                            PrintTextByPaperWidth(title, 35, 58);
                            // Splits Content into an ordered list of text and image parts, which
                            // are printed in that order.
                            List<PrintContent> contents = TextAndImageFormat(Content);
                            // Tracks whether text has been sent since the last BeginPrint(0). For
                            // parts [text, image, image, text], the calls are: text,
                            // BeginPrint(0), image, image, text, then BeginPrint(0) after the
                            // loop.
                            bool needPrint = true;
                            foreach (var print in contents)
                            {
                                if (print.type == "text")
                                {

                                    // Removes the byte sequences in bigFontX, blodFontX and
                                    // normalFontX, decoded with the same encoding as the text, and
                                    // turns each "\n" into two spaces plus CRLF before sending.
                                    PrintTextByPaperWidth(GetEncoding().GetString(print.value).Replace(GetEncoding().GetString(bigFontX), "").Replace(GetEncoding().GetString(blodFontX), "").Replace(GetEncoding().GetString(normalFontX), "").Replace("\n", "  \r\n"), 22, 58);
                                    needPrint = true;
                                }
                                else
                                {
                                    // Only the first image after a text run triggers
                                    // BeginPrint(0); images that follow each other go straight
                                    // through.
                                    if (needPrint)
                                    {
                                        BeginPrint(0);
                                    }
                                    needPrint = false;
                                    PrintBitmap((print.image.Clone() as Bitmap));
                                }
                            }
                            // Flushes trailing text when the content ended with a text part or had
                            // no parts.
                            if (needPrint)
                            {
                                BeginPrint(0);
                            }
                            if (!string.IsNullOrEmpty(CouponCode))
                            {
                                // The coupon block opens with the same BeginPrint(4),
                                // BeginPrint(8) pair that ends each copy, then prints a heading
                                // centred to GlobalProperty.TicketPrintSize.
                                BeginPrint(4);
                                BeginPrint(8);
                                PrintTextByPaperWidth(StringHelper.PushCenter("优惠券", GlobalProperty.TicketPrintSize) + " \r\n \r\n", 25, 58);
                                string cContent = CouponContent;
                                needPrint = true;
                                // Type 1 is text, type 2 a 300×80 barcode, type 3 a 300×300 QR
                                // code. needPrint is not cleared after a code image, so once
                                // coupon text has been sent, every later code image is preceded by
                                // BeginPrint(0).
                                foreach (var content in PContent.GetCouponPContents(cContent, CouponCode, ExpireDate))
                                {
                                    if (content.type == 1)
                                    {
                                        PrintTextByPaperWidth(content.content + "  \r\n", 25, 58);
                                        needPrint = true;
                                    }
                                    else if (content.type == 2)
                                    {
                                        if (needPrint)
                                        {
                                            BeginPrint(0);
                                        }
                                        Bitmap bmp = BarCodeProvider.Intance.CreateBarCodeImage(content.content, 300, 80, false, false);
                                        PrintBitmap(bmp);
                                    }
                                    else if (content.type == 3)
                                    {
                                        if (needPrint)
                                        {
                                            BeginPrint(0);
                                        }
                                        Bitmap bmp = QRCodeEncoder.Current.CreateImage(content.content, 300, 300, true);
                                        PrintBitmap(bmp);
                                    }
                                }
                            }
                            // The extra image is framed by blank lines and BeginPrint(0) calls.
                            // needPrint is cleared so the check below does not issue another
                            // BeginPrint(0).
                            if (_bmpData != null)
                            {
                                PrintTextByPaperWidth("  \r\n", 25, 58);
                                BeginPrint(0);
                                PrintBitmap(_bmpData);
                                PrintTextByPaperWidth("  \r\n", 25, 58);
                                BeginPrint(0);
                                needPrint = false;
                            }
                            if (needPrint)
                            {
                                BeginPrint(0);
                            }
                            // Every copy ends with BeginPrint(4) and BeginPrint(8), then pauses
                            // 200 ms before the next copy starts.
                            BeginPrint(4);
                            BeginPrint(8);
                            Thread.Sleep(200);
                            i++;
                        } while (i <= num);
                    }
                    if (logWrite != null)
                    {
                        logWrite("== 成功发送数据到 USB 打印设备");
                    }
                    ClosePrinterEx(IntPtr.Zero);
                    isPrinted = true;
                }
                catch (Exception ex)
                {
                    // The prefix depends on isOnlyOpenBox, so a drawer-only failure is reported as
                    // a drawer error and anything else as a print error.
                    var error = "" + (isOnlyOpenBox ? "弹钱箱出错：" : "打印出错：") + ex.Message;
                    if (logWrite != null)
                    {
                        logWrite("== " + error);
                    }
                    // Always logged through LoggerFactory, and also echoed to logWrite when one is
                    // given; isPrinted stays false.
                    LoggerFactory.GetLogger().ErrorAsync(error);
                }
                return isPrinted;
            }
        }

        /// <summary>
        /// 判断电脑是否有com端口打印机
        /// </summary>
        /// <returns></returns>
        public static bool HasComPrinter()
        {
            // Only tests whether the DLL file exists; no port or device is queried.
            if (EnableOpenMETTLERTOLEDOElectronicScaleDll)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Can be called on its own; inside the print routine it runs while the lock is held and
        /// after OpenPrinter. Exceptions are logged and swallowed, so callers get no failure
        /// signal.
        /// </summary>
        public void OpenBox()
        {
            try
            {
                if (EnableOpenMETTLERTOLEDOElectronicScaleDll)
                {
                    OpenCashDrawerEx(IntPtr.Zero);
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("弹钱箱出错：" + ex.Message);
            }
        }

        /// <summary>
        /// Returns false at once without the DLL; otherwise runs the full print sequence (not
        /// drawer-only) with the values stored by the constructor.
        /// </summary>
        public bool Print(SubmitAction logWrite = null)
        {
            if (!EnableOpenMETTLERTOLEDOElectronicScaleDll)
            {
                return false;
            }
            return PrintWithMETTLERTOLEDOElectronicScale(Title, Content, Number, IsOpenBox, false, logWrite);

        }

        /// <summary>
        /// 保存到位图文件
        /// </summary>
        /// <param name="bmp"></param>
        /// <returns></returns>
        private string SaveToBitmapFile(Bitmap bmp)
        {
            // A GUID in "N" format (32 hex digits, no hyphens) gives each image its own file name
            // in APPTEMPPATH.
            string path = Path.Combine(SysHelperBase.APPTEMPPATH, Guid.NewGuid().ToString("N") + ".bmp");
            bmp.Save(path, ImageFormat.Bmp);
            return path;
        }

        /// <summary>
        /// 打印位图
        /// </summary>
        /// <param name="buffer"></param>
        private void PrintBitmap(byte[] buffer)
        {
            // Decodes the bytes to a Bitmap and then follows the same resize, save, print and
            // delete path as any other image.
            Bitmap image = CreateBitmap(buffer);
            PrintBitmap(image);
        }

        private void PrintBitmap(Bitmap bmp)
        {
            // Arguments map to destHeight 300 and destWidth 200, so an image wider than 300 pixels
            // is fitted into a 200-wide, 300-high canvas.
            if (bmp.Width > 300)
            {
                bmp = GetThumbnail(bmp, 300, 200);
            }
            string path = SaveToBitmapFile(bmp);
            if (!File.Exists(path))
            {
                for (int i = 0; i < 1000; i++)
                {

                }
            }
            // The image is printed from the saved file, followed by BeginPrint(7), and the file is
            // deleted after both calls return.
            PrintBitmapFile(path, 0);
            BeginPrint(7);
            File.Delete(path);
        }

        private Bitmap CreateBitmap(byte[] buffer)
        {
            // The stream is not disposed because a GDI+ Bitmap built from a stream needs that
            // stream for as long as the bitmap lives.
            MemoryStream image = new MemoryStream();
            image.Write(buffer, 0, buffer.Length);
            image.Position = 0;
            return new Bitmap(image);
        }


        /// <summary>
        /// Scales b to fit inside destWidth × destHeight, keeps its aspect ratio, centres it and
        /// disposes b. For a 400×100 source with (300, 200): 400·300 &gt; 100·200, so the image is
        /// drawn at 200×50 at offset (0, 125) on a 200×300 canvas.
        /// </summary>
        private Bitmap GetThumbnail(Bitmap b, int destHeight, int destWidth)
        {
            System.Drawing.Image imgSource = b;
            ImageFormat thisFormat = imgSource.RawFormat;
            int sW = 0, sH = 0;
            // 按比例缩放           
            int sWidth = imgSource.Width;
            int sHeight = imgSource.Height;

            // A source that already fits is drawn at its own size, centred, and is not enlarged.
            if (sHeight > destHeight || sWidth > destWidth)
            {

                // Compares aspect ratios by cross-multiplying instead of dividing; the relatively
                // wider side is the one clamped to the target.
                if ((sWidth * destHeight) > (sHeight * destWidth))
                {
                    sW = destWidth;
                    sH = (destWidth * sHeight) / sWidth;

                }
                else
                {
                    sH = destHeight;
                    sW = (sWidth * destHeight) / sHeight;
                }
            }
            else
            {
                sW = sWidth;
                sH = sHeight;
            }
            // The canvas is always the full target size; it is cleared to transparent so any area
            // around the image stays empty.
            Bitmap outBmp = new Bitmap(destWidth, destHeight);

            Graphics g = Graphics.FromImage(outBmp);
            g.Clear(Color.Transparent);

            // 设置画布的描绘质量

            g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;

            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;

            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;

            // Halving the leftover width and height centres the scaled image on the canvas.
            g.DrawImage(imgSource, new Rectangle((destWidth - sW) / 2, (destHeight - sH) / 2, sW, sH), 0, 0, imgSource.Width, imgSource.Height, GraphicsUnit.Pixel);

            g.Dispose();

            // 以下代码为保存图片时，设置压缩质量

            EncoderParameters encoderParams = new EncoderParameters();

            long[] quality = new long[1];

            quality[0] = 100;

            EncoderParameter encoderParam = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, quality);

            encoderParams.Param[0] = encoderParam;
            // Disposes the caller's bitmap, so callers must pass one they no longer need;
            // PrintBitmap passes clones or freshly created images.
            imgSource.Dispose();
            return outBmp;

        }
    }
}
