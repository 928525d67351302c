/*
 * Fetches printer images by name from PrinterImageService and exposes two static, publicly
 * settable string-keyed dictionaries for caching image bytes and bitmaps; nothing in this class
 * fills or reads them.
 */
using System.Collections.Generic;
using System.Drawing;
using PosTouch.DAL;
using PeltaLin.Domain.Objects;

namespace PosTouch
{
    class PrinterImageManager
    {
        static PrinterImageService _service = new PrinterImageService();
        /// <summary>
        /// 字节数据缓存
        /// </summary>
        public static Dictionary<string, byte[]> DictPImg { get; set; } = new Dictionary<string, byte[]>();

        /// <summary>
        /// 图像数据缓存
        /// </summary>
        public static Dictionary<string, Bitmap> DictPBitmap { get; set; } = new Dictionary<string, Bitmap>();

        public static PrinterImage GetPrinterImage(string imgName)
        {
            return _service.GetPrinterImage(imgName);
        }

    }
}
